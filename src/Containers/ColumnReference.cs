/*
 * Pairs a column with the column it references in the other table.
 */
namespace SQLDataDictionary.Containers
{
    public class ColumnReference
    {
        public string Column { get; set; }
        public string ReferencedColumn { get; set; }
    }
}
