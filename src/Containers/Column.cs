/*
 * Column shape shared by table and view columns: name, data type, nullability and ordinal.
 */
namespace SQLDataDictionary.Containers
{
    public class Column
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public bool IsNullable { get; set; }
        public int Position { get; set; }
    }
}
