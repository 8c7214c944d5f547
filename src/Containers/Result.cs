/*
 * One result set of a routine, given by its ordinal and its columns.
 */
using System.Collections.Generic;

namespace SQLDataDictionary.Containers
{
    public class Result
    {
        public int Position { get; set; }
        public List<Column> Columns { get; set; }
    }
}
