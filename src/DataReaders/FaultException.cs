/*
 * Declares a memberless exception type whose constructors pass any message and inner exception
 * straight to System.Exception.
 */
namespace DataReaders
{
    public class FaultException : System.Exception
    {
        public FaultException() { }
        public FaultException(string message) : base(message) { }
        public FaultException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
