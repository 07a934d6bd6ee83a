/*
 * Holds query settings; ExcludedNames hands out its one list, which callers fill in place.
 */
using System.Collections.Generic;

namespace DataReaders
{
    public class QueryOptions
    {
        private readonly List<string> _fields = new List<string>();

        public List<string> ExcludedNames => _fields;

        public string FilterName { get; set; }

        public bool IsActive { get; set; }
    }
}
