/*
 * Declares an exception type whose constructors pass an optional message and inner exception to
 * Exception.
 */
using System;

namespace ENGPv2_Handling
{
    public class CITimeoutException : Exception
    {
        public CITimeoutException() { }
        public CITimeoutException(string message) : base(message) { }
        /// <summary>
        /// Keeps the causing exception available through InnerException.
        /// </summary>
        public CITimeoutException(string message, Exception innerException) : base(message, innerException) { }
    }
}
