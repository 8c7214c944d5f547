/*
 * Supplies the SELECT text for each table of Descriptions, one TableAdapter subclass per table,
 * through the SelectCommandText override. Each query left-joins sys.extended_properties on the
 * name MS_Description, so an object without a description still gets a row, with a null
 * Description. The sql_variant value is cast to nvarchar(4000), so it arrives as a string. Column
 * aliases match the column names of the Descriptions tables. Only objects with is_ms_shipped = 0
 * are read, and every query but the database one sorts by schema name, then object name.
 */
namespace SQLDataDictionary.Models.DescriptionsTableAdapters
{
    /// <summary>
    /// The current database and its MS_Description (a database always has the dbo schema, so
    /// the one row comes from it).
    /// </summary>
    public class databasesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Class 0 with major_id and minor_id 0 is where a database-level property lives.
                // The LEFT JOIN keeps the single row when the database has no description.
                return @"SELECT DB_NAME() AS [Database], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[schemas] AS [s]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 0 AND [ep].[major_id] = 0 AND [ep].[minor_id] = 0 AND [ep].[name] = N'MS_Description'
WHERE [s].[schema_id] = 1";
            }
        }
    }

    /// <summary>
    /// User tables and their MS_Description.
    /// </summary>
    public class tablesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Class 1 covers objects and their columns; minor_id 0 picks the property of the
                // table itself rather than of one of its columns.
                return @"SELECT [s].[name] AS [Schema], [t].[name] AS [Table], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[tables] AS [t]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [t].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [t].[object_id] AND [ep].[minor_id] = 0 AND [ep].[name] = N'MS_Description'
WHERE [t].[is_ms_shipped] = 0
ORDER BY [s].[name], [t].[name]";
            }
        }
    }

    /// <summary>
    /// The columns of user tables and their MS_Description.
    /// </summary>
    public class columnsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Matching minor_id to column_id picks each column's own property. Ordering by
                // column_id keeps columns in their defined order rather than by name.
                return @"SELECT [s].[name] AS [Schema], [t].[name] AS [Table], [c].[name] AS [Column], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[columns] AS [c]
INNER JOIN [sys].[tables] AS [t] ON [t].[object_id] = [c].[object_id]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [t].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [c].[object_id] AND [ep].[minor_id] = [c].[column_id] AND [ep].[name] = N'MS_Description'
WHERE [t].[is_ms_shipped] = 0
ORDER BY [s].[name], [t].[name], [c].[column_id]";
            }
        }
    }

    /// <summary>
    /// The indexes of user tables (not heaps) and their MS_Description, which for a primary key
    /// is its constraint's.
    /// </summary>
    public class indexesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // index_id 0 is the heap entry, which has no name, so it is dropped. A primary
                // key's description is read from its constraint, found in sys.objects by the same
                // name and parent table. Other indexes use class 7 with minor_id as the index_id.
                // The OR in the join applies one of the two rules to each row.
                return @"SELECT [s].[name] AS [Schema], [t].[name] AS [Table], [i].[name] AS [Index], [i].[is_primary_key], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[indexes] AS [i]
INNER JOIN [sys].[tables] AS [t] ON [t].[object_id] = [i].[object_id]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [t].[schema_id]
LEFT JOIN [sys].[objects] AS [k] ON [i].[is_primary_key] = 1 AND [k].[parent_object_id] = [i].[object_id] AND [k].[name] = [i].[name]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[name] = N'MS_Description'
    AND ([i].[is_primary_key] = 1 AND [ep].[class] = 1 AND [ep].[major_id] = [k].[object_id] AND [ep].[minor_id] = 0
        OR [i].[is_primary_key] = 0 AND [ep].[class] = 7 AND [ep].[major_id] = [i].[object_id] AND [ep].[minor_id] = [i].[index_id])
WHERE [t].[is_ms_shipped] = 0 AND [i].[index_id] <> 0
ORDER BY [s].[name], [t].[name], [i].[index_id]";
            }
        }
    }

    /// <summary>
    /// User procedures and their MS_Description.
    /// </summary>
    public class proceduresTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Only sys.procedures is read here; functions come from the objects query instead.
                return @"SELECT [s].[name] AS [Schema], [p].[name] AS [Procedure], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[procedures] AS [p]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [p].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [p].[object_id] AND [ep].[minor_id] = 0 AND [ep].[name] = N'MS_Description'
WHERE [p].[is_ms_shipped] = 0
ORDER BY [s].[name], [p].[name]";
            }
        }
    }

    /// <summary>
    /// User views and their MS_Description.
    /// </summary>
    public class viewsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Views follow the tables pattern: class 1 with minor_id 0 for the view itself.
                return @"SELECT [s].[name] AS [Schema], [v].[name] AS [View], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[views] AS [v]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [v].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [v].[object_id] AND [ep].[minor_id] = 0 AND [ep].[name] = N'MS_Description'
WHERE [v].[is_ms_shipped] = 0
ORDER BY [s].[name], [v].[name]";
            }
        }
    }

    /// <summary>
    /// The columns of user views and their MS_Description.
    /// </summary>
    public class view_columnsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // Like the table columns query, but joined to sys.views, so only view columns come
                // back, in column_id order.
                return @"SELECT [s].[name] AS [Schema], [v].[name] AS [View], [c].[name] AS [Column], CAST([ep].[value] AS nvarchar(4000)) AS [Description]
FROM [sys].[columns] AS [c]
INNER JOIN [sys].[views] AS [v] ON [v].[object_id] = [c].[object_id]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [v].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [c].[object_id] AND [ep].[minor_id] = [c].[column_id] AND [ep].[name] = N'MS_Description'
WHERE [v].[is_ms_shipped] = 0
ORDER BY [s].[name], [v].[name], [c].[column_id]";
            }
        }
    }

    /// <summary>
    /// Every user object with its type code and MS_Description.
    /// </summary>
    public class objectsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                // The only query that returns object_id and type, which Descriptions keeps as an
                // int and a string so rows can be told apart by type.
                return @"SELECT [o].[object_id], [s].[name] AS [Schema], [o].[name], CAST([ep].[value] AS nvarchar(4000)) AS [Description], [o].[type]
FROM [sys].[objects] AS [o]
INNER JOIN [sys].[schemas] AS [s] ON [s].[schema_id] = [o].[schema_id]
LEFT JOIN [sys].[extended_properties] AS [ep] ON [ep].[class] = 1 AND [ep].[major_id] = [o].[object_id] AND [ep].[minor_id] = 0 AND [ep].[name] = N'MS_Description'
WHERE [o].[is_ms_shipped] = 0
ORDER BY [s].[name], [o].[name]";
            }
        }
    }
}
