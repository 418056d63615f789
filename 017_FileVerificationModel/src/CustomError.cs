/*
 * Defines an exception type with no added members, so code can throw and catch its own errors
 * apart from other exceptions.
 */
using System;

namespace FileVerification.Model
{
    public class CustomError : Exception
    {
        public CustomError() : base() { }
        public CustomError(string message) : base(message) { }
        public CustomError(string message, Exception innerException) : base(message, innerException) { }
        protected CustomError(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
