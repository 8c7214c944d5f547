/*
 * A routine parameter: name, description, type, ordinal and default value, which
 * ProcedureParameter extends with an output flag.
 */
namespace SQLDataDictionary.Containers
{
    public class Parameter
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public int Position { get; set; }
        public string DefaultValue { get; set; }
    }
}
