/*
 * A table column extended with a description, primary key and identity flags, and a default value.
 */
namespace SQLDataDictionary.Containers
{
    public class TableColumn : Column
    {
        public string Description { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsIdentity { get; set; }
        public string DefaultValue { get; set; }
    }
}
