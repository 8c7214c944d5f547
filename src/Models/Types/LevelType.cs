namespace SQLDataDictionary.Models.Types
{
    /// <summary>
    /// The values are the level type names as SQL Server writes them for extended properties, so
    /// each string must keep its exact spelling, spaces and case; TableType alone uses an
    /// underscore.
    /// </summary>
    public static class LevelType
    {
        /// <summary>
        /// Level0 names start here; comparisons against these strings match only the exact text.
        /// </summary>
        public const string Assembly = "ASSEMBLY";
        public const string Contract = "CONTRACT";
        public const string EventNotification = "EVENT NOTIFICATION";
        public const string Filegroup = "FILEGROUP";
        public const string MessageType = "MESSAGE TYPE";
        public const string PartitionFunction = "PARTITION FUNCTION";
        public const string PartitionScheme = "PARTITION SCHEME";
        public const string RemoteServiceBinding = "REMOTE SERVICE BINDING";
        public const string Route = "ROUTE";
        public const string Schema = "SCHEMA";
        public const string Service = "SERVICE";
        public const string User = "USER";

        // ok for v2.3
        public const string Trigger = "TRIGGER";
        /// <summary>
        /// Type and Trigger sit with the level0 names, though triggers also hang under tables.
        /// </summary>
        public const string Type = "TYPE";

        // new for v2.3
        public const string PlanGuide = "PLAN GUIDE";

        /// <summary>
        /// only level2 types have edit-able descriptions
        /// </summary>
        public const string Aggregate = "AGGREGATE";
        public const string Default = "DEFAULT";
        public const string Function = "FUNCTION";
        public const string LogicalFileName = "LOGICAL FILE NAME";
        public const string Procedure = "PROCEDURE";
        public const string Queue = "QUEUE";
        public const string Rule = "RULE";
        public const string Synonym = "SYNONYM";
        public const string Table = "TABLE";
        /// <summary>
        /// An underscore rather than a space, unlike the other multiword names; changing it breaks
        /// any match against it.
        /// </summary>
        public const string TableType = "TABLE_TYPE";
        public const string View = "VIEW";
        public const string XmlSchemaCollection = "XML SCHEMA COLLECTION";

        /// <summary>
        /// column level
        /// note - level2 constraints / indexes are strangely left out
        /// because they can't have descriptions (they are level2) but they
        /// are registered as level3 in the database
        /// </summary>
        public const string Column = "COLUMN";
        /// <summary>
        /// Constraint and Index are grouped with Column as children of a table-level object.
        /// </summary>
        public const string Constraint = "CONSTRAINT";
        public const string Index = "INDEX";
        // Parameter is not fully supported as a level1 or 2 type so could
        // be error prone
        public const string Parameter = "PARAMETER";
    }
}
