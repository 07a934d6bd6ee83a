/*
 * Declares a memberless exception type whose constructors forward message and inner exception
 * unchanged to the System.Exception base.
 */
namespace Failures
{
    public class FailureException : System.Exception
    {
        public FailureException() { }
        public FailureException(string message) : base(message) { }
        public FailureException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
