/*
 * Describes a stored procedure with its ids, names, parameters, result sets and dependencies in
 * both directions. Each parameter is serialized as a Parameter element even though the items are
 * ProcedureParameter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SQLDataDictionary.Containers
{
    public class Procedure
    {
        public int SchemaID { get; set; }
        public string Schema { get; set; }
        public int ObjectID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        // Array item element name when used in XmlArrayitem attribute
        [XmlArrayItem(ElementName = "Parameter", IsNullable = false)]
        public List<ProcedureParameter> Parameters { get; set; }

        public List<Result> Results { get; set; }
        public List<Usage> UsedBy { get; set; }
        public List<Usage> Uses { get; set; }
    }
}
