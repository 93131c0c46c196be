/*
 * Adds a distinct subtype with no new members, so callers can catch it alone while handlers of the
 * base type still catch it.
 */
using System;

namespace UnifyUtility.Exceptions
{
    [Serializable]
    public class ZipUnzipException : RalnozaWorkflowException
    {
        public ZipUnzipException()
        { }

        public ZipUnzipException(string message)
            : base(message)
        { }

        public ZipUnzipException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
