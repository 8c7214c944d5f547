namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// Which optional parts DatabaseBuilder puts into the model.
    /// </summary>
    public class DatabaseBuilderSettings
    {
        public bool IncludeIndexes { get; set; }
        public bool IncludeRowCounts { get; set; }
        public bool IncludeUsedColumns { get; set; }
        public bool IncludeReferencedBy { get; set; }
    }
}
