/*
 * One key column of an index, with its ordinal and sort direction.
 */
namespace SQLDataDictionary.Containers
{
    public class IndexColumn
    {
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsDescending { get; set; }
    }
}
