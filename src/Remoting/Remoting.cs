/*
 * Remoting marker types: an enum, a class attribute whose argument is not stored, an abstract
 * service base and a fault exception.
 */
using System;

namespace Remoting
{
    public enum ConstructType
    {
        Structure,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ConstructClassAttribute : Attribute
    {
        public ConstructClassAttribute(ConstructType type) { }
    }

    public abstract class RemotableService { }

    public class ServiceFaultException : Exception { }
}
