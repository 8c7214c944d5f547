/*
 * Describes a view: its ids and names, columns, the objects it uses and those that use it, and its
 * triggers. Columns serialize as Column elements although each item is a ViewColumn.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SQLDataDictionary.Containers
{
    public class View
    {
        public int SchemaID { get; set; }
        public string Schema { get; set; }
        public int ObjectID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Column", IsNullable = false)]
        public List<ViewColumn> Columns { get; set; }
        public List<Usage> UsedBy { get; set; }
        public List<Usage> Uses { get; set; }
        public List<Trigger> Triggers { get; set; }
    }
}
