/*
 * A dependency entry naming an object by schema, name, parent and type, with the columns involved.
 * The container types keep these entries in their Uses and UsedBy lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SQLDataDictionary.Containers
{
    public class Usage
    {
        public string Name { get; set; }
        public string Schema { get; set; }
        public string ParentName { get; set; }
        public string Type { get; set; }

        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Column", IsNullable = false)]
        public List<string> Columns { get; set; } 
    }
}
