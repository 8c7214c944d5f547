using System.Collections.Generic;
using System.Xml.Serialization;

namespace SQLDataDictionary.Containers
{
    /// <summary>
    /// Table index with key columns, included columns and type flags.
    /// </summary>
    public class Index
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsUnique { get; set; }
        public bool IsClustered { get; set; }
        public bool IsXML { get; set; }
        public bool IsColumnstore { get; set; }
        
        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Column", IsNullable = false)]
        public List<IndexColumn> Columns { get; set; }
        
        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Column", IsNullable = false)]
        public List<string> IncludedColumns { get; set; }

        /// <summary>
        /// Null when no selectivity value was obtained.
        /// </summary>
        public double? Selectivity { get; set; }
    }
}
