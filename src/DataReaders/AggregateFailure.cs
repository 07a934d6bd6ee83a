/*
 * Exception that keeps the caller's own list object, not a copy, in a private field.
 */
using System;
using System.Collections.Generic;

namespace DataReaders
{
    public class AggregateFailure : Exception
    {
        readonly List<Exception> failures;
        public AggregateFailure(List<Exception> exceptions)
        {
            failures = exceptions;
        }
    }
}
