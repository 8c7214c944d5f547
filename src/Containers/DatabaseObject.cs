/*
 * Identifies an object by its name and the schema it belongs to.
 */
namespace SQLDataDictionary.Containers
{
    public class DatabaseObject
    {
        public string Name { get; set; }
        public string Schema { get; set; }
    }
}
