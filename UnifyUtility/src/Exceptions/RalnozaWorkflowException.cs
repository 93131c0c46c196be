/*
 * Base exception for workflow errors, offering the standard constructors and marked serializable
 * so instances can cross serialization boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace UnifyUtility.Exceptions
{
    [Serializable]
    public class RalnozaWorkflowException : Exception
    {
        public RalnozaWorkflowException()
        {}

        public RalnozaWorkflowException(string message)
            :base(message)
        { }

        public RalnozaWorkflowException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected RalnozaWorkflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {}
    }
}
