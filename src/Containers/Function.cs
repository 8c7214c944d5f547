/*
 * Describes a function: its schema and object ids and names, parameters, result sets, dependencies
 * in both directions, and whether it is table-valued or inline table-valued.
 */
using System.Collections.Generic;

namespace SQLDataDictionary.Containers
{
    public class Function
    {
        public int SchemaID { get; set; }
        public string Schema { get; set; }
        public int ObjectID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<Parameter> Parameters { get; set; }
        public List<Result> Results { get; set; }
        public List<Usage> UsedBy { get; set; }
        public List<Usage> Uses { get; set; }
        public bool IsTableValued { get; set; }
        public bool IsInlineTableValued { get; set; }
    }
}
