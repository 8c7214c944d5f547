namespace SQLDataDictionary.Models.ObjectsTableAdapters
{
    /// <summary>
    /// Reads the current database's name into Objects.current_database.
    /// </summary>
    public class current_databaseTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT DB_NAME() AS [name]";
            }
        }
    }

    /// <summary>
    /// Reads every schema into Objects.schemas.
    /// </summary>
    public class schemasTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT s.[schema_id], s.[name]
FROM sys.schemas s";
            }
        }
    }

    /// <summary>
    /// Reads the user objects into Objects.objects.
    /// </summary>
    public class objectsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT o.[object_id], o.[name], o.[schema_id], o.[parent_object_id], o.[type]
FROM sys.objects o
WHERE o.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the user tables with their row counts (heap or clustered index partitions) into
    /// Objects.tables.
    /// </summary>
    public class tablesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT t.[object_id], t.[name], t.[schema_id], SUM(p.[rows]) AS [rows]
FROM sys.tables t
	LEFT JOIN sys.partitions p ON p.[object_id] = t.[object_id] AND p.index_id IN (0, 1)
WHERE t.is_ms_shipped = 0
GROUP BY t.[object_id], t.[name], t.[schema_id]";
            }
        }
    }

    /// <summary>
    /// Reads the user views into Objects.views.
    /// </summary>
    public class viewsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT v.[object_id], v.[name], v.[schema_id]
FROM sys.views v
WHERE v.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads every data type, built-in and user-defined into Objects.types.
    /// </summary>
    public class typesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT t.[name], t.[system_type_id], t.[user_type_id]
FROM sys.types t";
            }
        }
    }

    /// <summary>
    /// Reads the columns of the user objects into Objects.columns.
    /// </summary>
    public class columnsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT c.[object_id], c.[column_id], c.[name], c.[system_type_id], c.[user_type_id], c.[max_length],
	c.[precision], c.[scale], c.[is_nullable], c.[is_identity], c.[default_object_id]
FROM sys.columns c
	INNER JOIN sys.objects o ON o.[object_id] = c.[object_id]
WHERE o.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the column defaults of the user tables into Objects.default_constraints.
    /// </summary>
    public class default_constraintsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT d.[object_id], d.[name], d.[parent_object_id], d.[parent_column_id], d.[definition]
FROM sys.default_constraints d
WHERE d.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the MS_Description properties, their values as text into Objects.extended_properties.
    /// </summary>
    public class extended_propertiesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT ep.[class], ep.[major_id], ep.[minor_id], ep.[name], CAST(ep.[value] AS nvarchar(4000)) AS [value]
FROM sys.extended_properties ep
WHERE ep.[name] = N'MS_Description'";
            }
        }
    }

    /// <summary>
    /// Reads the foreign keys of the user tables into Objects.foreign_keys.
    /// </summary>
    public class foreign_keysTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT fk.[object_id], fk.[name], fk.[parent_object_id], fk.[referenced_object_id]
FROM sys.foreign_keys fk
WHERE fk.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the column pairs of every foreign key into Objects.foreign_key_columns.
    /// </summary>
    public class foreign_key_columnsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT fkc.[constraint_object_id], fkc.[constraint_column_id], fkc.[parent_object_id], fkc.[parent_column_id],
	fkc.[referenced_object_id], fkc.[referenced_column_id]
FROM sys.foreign_key_columns fkc";
            }
        }
    }

    /// <summary>
    /// Reads the indexes of the user objects; all_density is measured later by ObjectsBuilder into
    /// Objects.indexes.
    /// </summary>
    public class indexesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT i.[object_id], i.[index_id], i.[name], i.[type], i.[is_unique], i.[is_primary_key]
FROM sys.indexes i
	INNER JOIN sys.objects o ON o.[object_id] = i.[object_id]
WHERE o.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the key and included columns of those indexes into Objects.index_columns.
    /// </summary>
    public class index_columnsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT ic.[object_id], ic.[index_id], ic.[index_column_id], ic.[column_id], ic.[key_ordinal],
	ic.[is_descending_key], ic.[is_included_column]
FROM sys.index_columns ic
	INNER JOIN sys.objects o ON o.[object_id] = ic.[object_id]
WHERE o.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads which user object uses which other user object or column (classes 0 and 1: objects and
    /// columns) into Objects.sql_dependencies.
    /// </summary>
    public class sql_dependenciesTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT d.[class], d.[object_id], d.[column_id], d.[referenced_major_id], d.[referenced_minor_id]
FROM sys.sql_dependencies d
	INNER JOIN sys.objects o ON o.[object_id] = d.[object_id]
	INNER JOIN sys.objects r ON r.[object_id] = d.[referenced_major_id]
WHERE d.[class] IN (0, 1) AND o.is_ms_shipped = 0 AND r.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the primary key and unique constraints with the index behind each into
    /// Objects.key_constraints.
    /// </summary>
    public class key_constraintsTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT k.[object_id], k.[name], k.[parent_object_id], k.[unique_index_id]
FROM sys.key_constraints k
WHERE k.is_ms_shipped = 0";
            }
        }
    }

    /// <summary>
    /// Reads the table and view triggers with the statements that fire them into Objects.triggers.
    /// </summary>
    public class triggersTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT tr.[object_id], tr.[name], tr.[parent_id], tr.[is_instead_of_trigger],
	CAST(CASE WHEN EXISTS (SELECT * FROM sys.trigger_events te WHERE te.[object_id] = tr.[object_id] AND te.[type_desc] = N'INSERT') THEN 1 ELSE 0 END AS bit) AS [is_insert],
	CAST(CASE WHEN EXISTS (SELECT * FROM sys.trigger_events te WHERE te.[object_id] = tr.[object_id] AND te.[type_desc] = N'UPDATE') THEN 1 ELSE 0 END AS bit) AS [is_update],
	CAST(CASE WHEN EXISTS (SELECT * FROM sys.trigger_events te WHERE te.[object_id] = tr.[object_id] AND te.[type_desc] = N'DELETE') THEN 1 ELSE 0 END AS bit) AS [is_delete]
FROM sys.triggers tr
WHERE tr.is_ms_shipped = 0 AND tr.parent_class = 1";
            }
        }
    }

    /// <summary>
    /// Reads the parameters of the user procedures and functions; the return value of a scalar
    /// function (parameter_id 0) is left out, and default_value is filled later by ObjectsBuilder
    /// into Objects.parameters.
    /// </summary>
    public class parametersTableAdapter : TableAdapter
    {
        protected override string SelectCommandText
        {
            get
            {
                return @"SELECT p.[object_id], p.[name], p.[parameter_id], p.[system_type_id], p.[user_type_id], p.[max_length],
	p.[precision], p.[scale], p.[is_output]
FROM sys.parameters p
	INNER JOIN sys.objects o ON o.[object_id] = p.[object_id]
WHERE o.is_ms_shipped = 0 AND p.parameter_id <> 0";
            }
        }
    }
}
