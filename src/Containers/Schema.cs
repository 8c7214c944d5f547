/*
 * A schema's numeric id, name and description.
 */
namespace SQLDataDictionary.Containers
{
    public class Schema
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
