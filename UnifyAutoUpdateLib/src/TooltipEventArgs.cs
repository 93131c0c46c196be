using System;

namespace UnifyAutoUpdateLib
{
    /// <summary>
    /// EventArgs for showing a tool tip.
    /// </summary>
    public class TooltipEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TooltipEventArgs" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TooltipEventArgs(string message)
        {
            // Stored as given, with no null check; Message has no setter, so it is fixed after
            // construction.
            Message = message;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; }
    }
}
