using System;
using System.Reflection;

namespace Seldevel.Controller
{
    /// <summary>
    /// This exception is thrown when the controller is told to start,
    /// but detects it probably needs an import to be loaded.
    /// </summary>
    [Obfuscation(ApplyToMembers = true)]
    public class RequiresImportToStartException : Exception
    {
        /// <summary>
        /// Takes its message from ErrorMessages, so the wording is kept in one place.
        /// </summary>
        public RequiresImportToStartException() : base(ErrorMessages.RequiresImportToStartException()) { }

        /// <summary>
        /// Use this overload to keep the original failure as the inner exception.
        /// </summary>
        public RequiresImportToStartException(string msg, Exception inner)
            : base(msg, inner) { }
    }
}
