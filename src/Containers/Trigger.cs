/*
 * A trigger's name and description, which of delete, insert and update fire it, and whether it is
 * INSTEAD OF.
 */
namespace SQLDataDictionary.Containers
{
    public class Trigger
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDelete { get; set; }
        public bool IsInsert { get; set; }
        public bool IsUpdate { get; set; }
        public bool IsInsteadOf { get; set; }
    }
}
