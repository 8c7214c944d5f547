using SQLDataDictionary.Containers;

namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// What ObjectsBuilder reads from the database: the connection, the optional sections and
    /// which objects to keep or leave out.
    /// </summary>
    public class ObjectsBuilderSettings
    {
        public string ConnectionString { get; set; }
        public bool IncludeTriggers { get; set; }
        public bool IncludeIndexSelectivity { get; set; }
        public bool IncludeReferences { get; set; }
        public bool IncludeUsedBy { get; set; }
        public bool IncludeViews { get; set; }
        public bool IncludeProcedures { get; set; }
        public bool IncludeFunctions { get; set; }
        public DatabaseObject[] OnlyObjects { get; set; }
        public DatabaseObject[] ExcludeObjects { get; set; }
    }
}
