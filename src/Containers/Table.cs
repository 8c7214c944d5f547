/*
 * Describes a table: its ids and names, columns, indexes, outgoing and incoming foreign keys, the
 * objects that use it, its triggers and a row count that may be null. Columns serialize as Column
 * elements even though each item is a TableColumn.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SQLDataDictionary.Containers
{
    public class Table
    {
        public int SchemaID { get; set; }

        public string Schema { get; set; }
        public int ObjectID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Column", IsNullable = false)]
        public List<TableColumn> Columns { get; set; }

        public List<Index> Indexes { get; set; }
        public List<Reference> References { get; set; }
        public List<Reference> ReferencedBy { get; set; }
        public List<Usage> UsedBy { get; set; }
        public long? RowCount { get; set; }
        public List<Trigger> Triggers { get; set; }
    }
}
