/*
 * Shared value types: a product OS enum and a time range with a start and an end.
 */
using System;

namespace Seldevel.Common
{
    public enum ProductOS
    {
        NotSpecified,
    }

    public struct DateTimeRange
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
