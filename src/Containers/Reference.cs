/*
 * A foreign key from Schema.Table to ReferencedSchema.ReferencedTable, with the column pairs it
 * links. Table keeps these in both References and ReferencedBy.
 */
using System.Collections.Generic;

namespace SQLDataDictionary.Containers
{
    public class Reference
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string Table { get; set; }
        public string ReferencedSchema { get; set; }
        public string ReferencedTable { get; set; }
        public List<ColumnReference> Columns { get; set; }
    }
}
