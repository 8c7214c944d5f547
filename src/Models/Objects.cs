/*
 * Holds one database's catalog in memory as typed tables, one per catalog view, plus SchemaTable
 * for the result columns of procedures and functions. ObjectsDataTable builds each table from name
 * and type pairs and a key. It offers two lookups: Find uses the primary key index and takes
 * values in key order, while FindAll scans every row with a predicate. The tables have no
 * relations, so rows are linked only by passing one row's ids into another table's lookup, such as
 * a columnsRow's type ids into types. Every row getter but default_value casts the field, so
 * DBNull throws unless an Is...Null check comes first.
 */
using System;
using System.Data;
using System.Linq;

namespace SQLDataDictionary.Models
{
    /// <summary>
    /// One database's catalog as ObjectsBuilder reads it: a typed table per catalog view, keyed as
    /// the builders look rows up, and SchemaTable for the result columns of procedures and functions.
    /// </summary>
    public class Objects : DataSet
    {
        /// <summary>
        /// Each property is the same instance the constructor adds to Tables. The private setters
        /// keep it from being replaced later.
        /// </summary>
        public current_databaseDataTable current_database { get; private set; }
        public schemasDataTable schemas { get; private set; }
        public objectsDataTable objects { get; private set; }
        public tablesDataTable tables { get; private set; }
        public viewsDataTable views { get; private set; }
        public typesDataTable types { get; private set; }
        public columnsDataTable columns { get; private set; }
        public default_constraintsDataTable default_constraints { get; private set; }
        public extended_propertiesDataTable extended_properties { get; private set; }
        public foreign_keysDataTable foreign_keys { get; private set; }
        public foreign_key_columnsDataTable foreign_key_columns { get; private set; }
        public indexesDataTable indexes { get; private set; }
        public index_columnsDataTable index_columns { get; private set; }
        public sql_dependenciesDataTable sql_dependencies { get; private set; }
        public key_constraintsDataTable key_constraints { get; private set; }
        public triggersDataTable triggers { get; private set; }
        public parametersDataTable parameters { get; private set; }
        public SchemaTableDataTable SchemaTable { get; private set; }

        /// <summary>
        /// Adds each table once, in a fixed order, and adds no DataRelation, so nothing here links
        /// rows across tables.
        /// </summary>
        public Objects()
        {
            DataSetName = "Objects";
            Tables.Add(current_database = new current_databaseDataTable());
            Tables.Add(schemas = new schemasDataTable());
            Tables.Add(objects = new objectsDataTable());
            Tables.Add(tables = new tablesDataTable());
            Tables.Add(views = new viewsDataTable());
            Tables.Add(types = new typesDataTable());
            Tables.Add(columns = new columnsDataTable());
            Tables.Add(default_constraints = new default_constraintsDataTable());
            Tables.Add(extended_properties = new extended_propertiesDataTable());
            Tables.Add(foreign_keys = new foreign_keysDataTable());
            Tables.Add(foreign_key_columns = new foreign_key_columnsDataTable());
            Tables.Add(indexes = new indexesDataTable());
            Tables.Add(index_columns = new index_columnsDataTable());
            Tables.Add(sql_dependencies = new sql_dependenciesDataTable());
            Tables.Add(key_constraints = new key_constraintsDataTable());
            Tables.Add(triggers = new triggersDataTable());
            Tables.Add(parameters = new parametersDataTable());
            Tables.Add(SchemaTable = new SchemaTableDataTable());
        }

        /// <summary>
        /// What every table here shares: its columns, its key and its row type.
        /// </summary>
        public abstract class ObjectsDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// columns is a flat list of name and type pairs. Element i names a column and element
            /// i + 1 gives its type, so "object_id", typeof(int), "name", typeof(string) makes two
            /// columns. key lists column names, in the order Find expects its values.
            /// </summary>
            protected ObjectsDataTable(string tableName, string[] key, params object[] columns)
            {
                TableName = tableName;
                for (var i = 0; i < columns.Length; i += 2)
                {
                    // The casts throw InvalidCastException if a pair is out of order, with a type
                    // where a name belongs or the reverse.
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }

                // Each key name must be among the columns just added. Setting PrimaryKey makes
                // those columns non-null and unique together, so adding a second row with the same
                // key throws ConstraintException. An empty key leaves the table with no primary
                // key.
                PrimaryKey = key.Select(name => Columns[name]).ToArray();
            }

            /// <summary>
            /// TypedTableBase asks for the row type. Each subclass's NewRowFromBuilder creates rows
            /// of that type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            /// <summary>
            /// Passes the values straight to DataRowCollection.Find, so they must come one per key
            /// column, in the order of key rather than of the columns. It returns null when no row
            /// matches. The tables with an empty key never call it, since Find needs a primary key.
            /// </summary>
            protected TRow Find(params object[] key)
            {
                return (TRow)Rows.Find(key);
            }

            /// <summary>
            /// Every matching row. Rows deleted but not yet accepted are passed over, as their
            /// fields can no longer be read.
            /// </summary>
            protected TRow[] FindAll(Func<TRow, bool> match)
            {
                // Scans every row on each call, so its cost grows with the table. It serves
                // lookups by part of a key or by a non-key column.
                return Rows.Cast<TRow>().Where(row => row.RowState != DataRowState.Deleted && match(row)).ToArray();
            }
        }

        /// <summary>
        /// Rows of current_database.
        /// </summary>
        public class current_databaseDataTable : ObjectsDataTable<current_databaseRow>
        {
            /// <summary>
            /// No key, and a single name column; nothing here limits the table to one row.
            /// </summary>
            public current_databaseDataTable()
                : base("current_database", new string[0],
                    "name", typeof(string))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new current_databaseRow(builder);
            }
        }

        /// <summary>
        /// Rows of schemas.
        /// </summary>
        public class schemasDataTable : ObjectsDataTable<schemasRow>
        {
            /// <summary>
            /// Keyed by schema_id alone.
            /// </summary>
            public schemasDataTable()
                : base("schemas", new[] { "schema_id" },
                    "schema_id", typeof(int), "name", typeof(string))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new schemasRow(builder);
            }

            /// <summary>
            /// Returns null for an unknown schema_id.
            /// </summary>
            public schemasRow FindByschema_id(int schema_id)
            {
                return Find(schema_id);
            }
        }

        /// <summary>
        /// Rows of objects.
        /// </summary>
        public class objectsDataTable : ObjectsDataTable<objectsRow>
        {
            /// <summary>
            /// Keyed by object_id alone. parent_object_id has no null check, so a row needs a value
            /// there before its getter is read.
            /// </summary>
            public objectsDataTable()
                : base("objects", new[] { "object_id" },
                    "object_id", typeof(int), "name", typeof(string), "schema_id", typeof(int),
                    "parent_object_id", typeof(int), "type", typeof(string))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new objectsRow(builder);
            }

            /// <summary>
            /// Uses the key index; returns null when no object has this id.
            /// </summary>
            public objectsRow FindByobject_id(int object_id)
            {
                return Find(object_id);
            }
        }

        /// <summary>
        /// Rows of tables.
        /// </summary>
        public class tablesDataTable : ObjectsDataTable<tablesRow>
        {
            /// <summary>
            /// rows is the one long column and may be DBNull, so IsrowsNull guards its getter.
            /// </summary>
            public tablesDataTable()
                : base("tables", new[] { "object_id" },
                    "object_id", typeof(int), "name", typeof(string), "schema_id", typeof(int),
                    "rows", typeof(long))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new tablesRow(builder);
            }

            /// <summary>
            /// Returns null for an id that is not a table here, even if objects holds it.
            /// </summary>
            public tablesRow FindByobject_id(int object_id)
            {
                return Find(object_id);
            }
        }

        /// <summary>
        /// Rows of views.
        /// </summary>
        public class viewsDataTable : ObjectsDataTable<viewsRow>
        {
            /// <summary>
            /// Has no lookup method, so views are read by going through the rows.
            /// </summary>
            public viewsDataTable()
                : base("views", new[] { "object_id" },
                    "object_id", typeof(int), "name", typeof(string), "schema_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new viewsRow(builder);
            }
        }

        /// <summary>
        /// Rows of types.
        /// </summary>
        public class typesDataTable : ObjectsDataTable<typesRow>
        {
            /// <summary>
            /// Keyed by both ids together, so two types may share a system_type_id as long as their
            /// user_type_id differs.
            /// </summary>
            public typesDataTable()
                : base("types", new[] { "system_type_id", "user_type_id" },
                    "name", typeof(string), "system_type_id", typeof(byte), "user_type_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new typesRow(builder);
            }

            /// <summary>
            /// Arguments go in key order. system_type_id is a byte here as in columns and
            /// parameters, so a columnsRow's two ids can be passed straight in.
            /// </summary>
            public typesRow FindBysystem_type_iduser_type_id(byte system_type_id, int user_type_id)
            {
                return Find(system_type_id, user_type_id);
            }
        }

        /// <summary>
        /// Rows of columns.
        /// </summary>
        public class columnsDataTable : ObjectsDataTable<columnsRow>
        {
            /// <summary>
            /// Keyed by object_id and column_id, so within one object each column_id appears once.
            /// </summary>
            public columnsDataTable()
                : base("columns", new[] { "object_id", "column_id" },
                    "object_id", typeof(int), "column_id", typeof(int), "name", typeof(string),
                    "system_type_id", typeof(byte), "user_type_id", typeof(int), "max_length", typeof(short),
                    "precision", typeof(byte), "scale", typeof(byte), "is_nullable", typeof(bool),
                    "is_identity", typeof(bool), "default_object_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new columnsRow(builder);
            }

            /// <summary>
            /// Uses the key index; returns null when the column does not exist.
            /// </summary>
            public columnsRow FindByobject_idcolumn_id(int object_id, int column_id)
            {
                return Find(object_id, column_id);
            }

            /// <summary>
            /// Scans and returns the object's columns in the order the rows were added, not sorted
            /// by column_id; an unknown object gives an empty array.
            /// </summary>
            public columnsRow[] FindByobject_id(int object_id)
            {
                return FindAll(row => row.object_id == object_id);
            }
        }

        /// <summary>
        /// Rows of default_constraints.
        /// </summary>
        public class default_constraintsDataTable : ObjectsDataTable<default_constraintsRow>
        {
            /// <summary>
            /// Keyed by the column a default belongs to, not by the constraint's own object_id, so
            /// a default is found from the table column. A second default for the same column would
            /// break the key.
            /// </summary>
            public default_constraintsDataTable()
                : base("default_constraints", new[] { "parent_object_id", "parent_column_id" },
                    "object_id", typeof(int), "name", typeof(string), "parent_object_id", typeof(int),
                    "parent_column_id", typeof(int), "definition", typeof(string))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new default_constraintsRow(builder);
            }

            /// <summary>
            /// Returns null for a column without a default.
            /// </summary>
            public default_constraintsRow FindByparent_object_idparent_column_id(int parent_object_id, int parent_column_id)
            {
                return Find(parent_object_id, parent_column_id);
            }
        }

        /// <summary>
        /// Rows of extended_properties.
        /// </summary>
        public class extended_propertiesDataTable : ObjectsDataTable<extended_propertiesRow>
        {
            /// <summary>
            /// The key order is major_id, minor_id, class, while class comes first among the
            /// columns. name is not part of the key, so at most one property per item can be held;
            /// a second name on the same item breaks the key.
            /// </summary>
            public extended_propertiesDataTable()
                : base("extended_properties", new[] { "major_id", "minor_id", "class" },
                    "class", typeof(byte), "major_id", typeof(int), "minor_id", typeof(int),
                    "name", typeof(string), "value", typeof(string))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new extended_propertiesRow(builder);
            }

            /// <summary>
            /// Values are passed in key order: FindBymajor_idminor_id_class(5, 2, 1) looks for
            /// major_id 5, minor_id 2 and class 1. Returns null when no property exists.
            /// </summary>
            public extended_propertiesRow FindBymajor_idminor_id_class(int major_id, int minor_id, byte @class)
            {
                return Find(major_id, minor_id, @class);
            }
        }

        /// <summary>
        /// Rows of foreign_keys.
        /// </summary>
        public class foreign_keysDataTable : ObjectsDataTable<foreign_keysRow>
        {
            /// <summary>
            /// Keyed by the constraint's object_id; parent and referenced object ids are kept but
            /// not indexed.
            /// </summary>
            public foreign_keysDataTable()
                : base("foreign_keys", new[] { "object_id" },
                    "object_id", typeof(int), "name", typeof(string), "parent_object_id", typeof(int),
                    "referenced_object_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new foreign_keysRow(builder);
            }

            /// <summary>
            /// foreign_key_columnsRow.constraint_object_id leads here, to the key's name.
            /// </summary>
            public foreign_keysRow FindByobject_id(int object_id)
            {
                return Find(object_id);
            }
        }

        /// <summary>
        /// Rows of foreign_key_columns.
        /// </summary>
        public class foreign_key_columnsDataTable : ObjectsDataTable<foreign_key_columnsRow>
        {
            /// <summary>
            /// Keyed by constraint and column position, so a key over two columns gives two rows
            /// with the same constraint_object_id.
            /// </summary>
            public foreign_key_columnsDataTable()
                : base("foreign_key_columns", new[] { "constraint_object_id", "constraint_column_id" },
                    "constraint_object_id", typeof(int), "constraint_column_id", typeof(int),
                    "parent_object_id", typeof(int), "parent_column_id", typeof(int),
                    "referenced_object_id", typeof(int), "referenced_column_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new foreign_key_columnsRow(builder);
            }

            /// <summary>
            /// Scans for the key columns whose parent side is this table column. A column in
            /// several keys gives several rows, and a column in none gives an empty array.
            /// </summary>
            public foreign_key_columnsRow[] FindByparent_object_idparent_column_id(int parent_object_id, int parent_column_id)
            {
                return FindAll(row => row.parent_object_id == parent_object_id && row.parent_column_id == parent_column_id);
            }

            /// <summary>
            /// The reverse lookup: rows whose referenced side is this column, one per referencing
            /// key column.
            /// </summary>
            public foreign_key_columnsRow[] FindByreferenced_object_idreferenced_column_id(int referenced_object_id, int referenced_column_id)
            {
                return FindAll(row => row.referenced_object_id == referenced_object_id && row.referenced_column_id == referenced_column_id);
            }
        }

        /// <summary>
        /// Rows of indexes.
        /// </summary>
        public class indexesDataTable : ObjectsDataTable<indexesRow>
        {
            /// <summary>
            /// Keyed by object_id and index_id. name and all_density may be DBNull, and both have
            /// Is...Null checks.
            /// </summary>
            public indexesDataTable()
                : base("indexes", new[] { "object_id", "index_id" },
                    "object_id", typeof(int), "index_id", typeof(int), "name", typeof(string),
                    "type", typeof(byte), "is_unique", typeof(bool), "is_primary_key", typeof(bool),
                    "all_density", typeof(decimal))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new indexesRow(builder);
            }

            /// <summary>
            /// Scans and returns one object's indexes in the order they were added; an object with
            /// none gives an empty array.
            /// </summary>
            public indexesRow[] FindByobject_id(int object_id)
            {
                return FindAll(row => row.object_id == object_id);
            }
        }

        /// <summary>
        /// Rows of index_columns.
        /// </summary>
        public class index_columnsDataTable : ObjectsDataTable<index_columnsRow>
        {
            /// <summary>
            /// The key order is index_id, object_id, column_id, which differs from the column
            /// order; FindByindex_idobject_idcolumn_id passes the values in key order.
            /// </summary>
            public index_columnsDataTable()
                : base("index_columns", new[] { "index_id", "object_id", "column_id" },
                    "object_id", typeof(int), "index_id", typeof(int), "index_column_id", typeof(int),
                    "column_id", typeof(int), "key_ordinal", typeof(byte), "is_descending_key", typeof(bool),
                    "is_included_column", typeof(bool))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new index_columnsRow(builder);
            }

            /// <summary>
            /// Returns null when the column is not part of that index.
            /// </summary>
            public index_columnsRow FindByindex_idobject_idcolumn_id(int index_id, int object_id, int column_id)
            {
                return Find(index_id, object_id, column_id);
            }

            /// <summary>
            /// Returns all of one index's columns, key and included alike, in the order added;
            /// is_included_column tells them apart.
            /// </summary>
            public index_columnsRow[] FindByobject_idindex_id(int object_id, int index_id)
            {
                return FindAll(row => row.object_id == object_id && row.index_id == index_id);
            }
        }

        /// <summary>
        /// Rows of sql_dependencies.
        /// </summary>
        public class sql_dependenciesDataTable : ObjectsDataTable<sql_dependenciesRow>
        {
            /// <summary>
            /// No key, so the same reference may appear more than once and Find cannot be used;
            /// both lookups scan.
            /// </summary>
            public sql_dependenciesDataTable()
                : base("sql_dependencies", new string[0],
                    "object_id", typeof(int), "referenced_major_id", typeof(int),
                    "referenced_minor_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new sql_dependenciesRow(builder);
            }

            /// <summary>
            /// Rows that refer to the given object, whatever their referenced_minor_id, so a
            /// reference to the whole object and references to its columns all match.
            /// </summary>
            public sql_dependenciesRow[] FindByreferenced_major_id(int referenced_major_id)
            {
                return FindAll(row => row.referenced_major_id == referenced_major_id);
            }

            /// <summary>
            /// Rows whose own object_id matches: what the given object refers to.
            /// </summary>
            public sql_dependenciesRow[] FindByobject_id(int object_id)
            {
                return FindAll(row => row.object_id == object_id);
            }
        }

        /// <summary>
        /// Rows of key_constraints.
        /// </summary>
        public class key_constraintsDataTable : ObjectsDataTable<key_constraintsRow>
        {
            /// <summary>
            /// Keyed by table and unique_index_id, so an indexesRow's object_id and index_id lead
            /// to the key constraint built on that index.
            /// </summary>
            public key_constraintsDataTable()
                : base("key_constraints", new[] { "parent_object_id", "unique_index_id" },
                    "object_id", typeof(int), "name", typeof(string), "parent_object_id", typeof(int),
                    "unique_index_id", typeof(int))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new key_constraintsRow(builder);
            }

            /// <summary>
            /// Returns null when the index backs no key constraint.
            /// </summary>
            public key_constraintsRow FindByparent_object_idunique_index_id(int parent_object_id, int unique_index_id)
            {
                return Find(parent_object_id, unique_index_id);
            }
        }

        /// <summary>
        /// Rows of triggers.
        /// </summary>
        public class triggersDataTable : ObjectsDataTable<triggersRow>
        {
            /// <summary>
            /// Keyed by object_id, with no lookup method; is_insert, is_update and is_delete are
            /// separate flags, and one row may have more than one set.
            /// </summary>
            public triggersDataTable()
                : base("triggers", new[] { "object_id" },
                    "object_id", typeof(int), "name", typeof(string), "parent_id", typeof(int),
                    "is_instead_of_trigger", typeof(bool), "is_insert", typeof(bool),
                    "is_update", typeof(bool), "is_delete", typeof(bool))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new triggersRow(builder);
            }
        }

        /// <summary>
        /// Rows of parameters.
        /// </summary>
        public class parametersDataTable : ObjectsDataTable<parametersRow>
        {
            /// <summary>
            /// Keyed by object and parameter name, so a name repeated within one object breaks the
            /// key. default_value is typed object and may hold a value of any type.
            /// </summary>
            public parametersDataTable()
                : base("parameters", new[] { "object_id", "name" },
                    "object_id", typeof(int), "name", typeof(string), "parameter_id", typeof(int),
                    "system_type_id", typeof(byte), "user_type_id", typeof(int), "max_length", typeof(short),
                    "precision", typeof(byte), "scale", typeof(byte), "is_output", typeof(bool),
                    "default_value", typeof(object))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new parametersRow(builder);
            }

            /// <summary>
            /// Uses the key index; the name must match as stored.
            /// </summary>
            public parametersRow FindByobject_idname(int object_id, string name)
            {
                return Find(object_id, name);
            }

            /// <summary>
            /// Scans and returns one object's parameters in the order added, not sorted by
            /// parameter_id.
            /// </summary>
            public parametersRow[] FindByobject_id(int object_id)
            {
                return FindAll(row => row.object_id == object_id);
            }
        }

        /// <summary>
        /// Rows of the result columns of each procedure and function (ResultSet counts from 1).
        /// </summary>
        public class SchemaTableDataTable : ObjectsDataTable<SchemaTableRow>
        {
            /// <summary>
            /// No key, since one object_id repeats for each column of each result set. After
            /// object_id and ResultSet, the columns take the names a SqlDataReader schema table
            /// uses. DataType and ProviderSpecificDataType hold Type objects rather than names.
            /// </summary>
            public SchemaTableDataTable()
                : base("SchemaTable", new string[0],
                    "object_id", typeof(int), "ResultSet", typeof(int), "ColumnName", typeof(string),
                    "ColumnOrdinal", typeof(int), "ColumnSize", typeof(int),
                    "NumericPrecision", typeof(short), "NumericScale", typeof(short),
                    "DataType", typeof(Type), "ProviderSpecificDataType", typeof(Type),
                    "NonVersionedProviderType", typeof(int), "ProviderType", typeof(int),
                    "IsLong", typeof(bool), "AllowDBNull", typeof(bool), "IsReadOnly", typeof(bool),
                    "IsRowVersion", typeof(bool), "IsUnique", typeof(bool), "IsKey", typeof(bool),
                    "IsAutoIncrement", typeof(bool), "IsHidden", typeof(bool),
                    "BaseCatalogName", typeof(string), "BaseSchemaName", typeof(string),
                    "BaseTableName", typeof(string), "BaseColumnName", typeof(string),
                    "BaseServerName", typeof(string), "IsAliased", typeof(bool),
                    "IsExpression", typeof(bool), "IsIdentity", typeof(bool), "DataTypeName", typeof(string),
                    "UdtAssemblyQualifiedName", typeof(string),
                    "XmlSchemaCollectionDatabase", typeof(string),
                    "XmlSchemaCollectionOwningSchema", typeof(string),
                    "XmlSchemaCollectionName", typeof(string), "IsColumnSet", typeof(bool))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SchemaTableRow(builder);
            }

            /// <summary>
            /// Scans and returns every result column of one object, across all its result sets;
            /// ResultSet tells the sets apart.
            /// </summary>
            public SchemaTableRow[] FindByobject_id(int object_id)
            {
                return FindAll(row => row.object_id == object_id);
            }

            /// <summary>
            /// Returns a row of this table's shape that is not yet in the table; its fields stay
            /// DBNull until set, and it joins the table only through AddSchemaTableRow.
            /// </summary>
            public SchemaTableRow NewSchemaTableRow()
            {
                return (SchemaTableRow)NewRow();
            }

            public void AddSchemaTableRow(SchemaTableRow row)
            {
                // Adding the same row a second time throws, since a row can be in a table only
                // once; a row from NewSchemaTableRow must be added to be seen.
                Rows.Add(row);
            }
        }

        /// <summary>
        /// One row of current_database.
        /// </summary>
        public class current_databaseRow : DataRow
        {
            /// <summary>
            /// Internal, so rows come only from the table's NewRowFromBuilder, never from a direct
            /// new.
            /// </summary>
            internal current_databaseRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
        }

        /// <summary>
        /// One row of schemas.
        /// </summary>
        public class schemasRow : DataRow
        {
            internal schemasRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Getters cast the stored field, so reading a DBNull value throws
            /// InvalidCastException; setters store the value as given.
            /// </summary>
            public int schema_id { get { return (int)this["schema_id"]; } set { this["schema_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
        }

        /// <summary>
        /// One row of objects.
        /// </summary>
        public class objectsRow : DataRow
        {
            internal objectsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public int schema_id { get { return (int)this["schema_id"]; } set { this["schema_id"] = value; } }
            /// <summary>
            /// Read without a null check, so each row needs a value here before this getter is
            /// used.
            /// </summary>
            public int parent_object_id { get { return (int)this["parent_object_id"]; } set { this["parent_object_id"] = value; } }
            public string type { get { return (string)this["type"]; } set { this["type"] = value; } }
        }

        /// <summary>
        /// One row of tables.
        /// </summary>
        public class tablesRow : DataRow
        {
            internal tablesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public int schema_id { get { return (int)this["schema_id"]; } set { this["schema_id"] = value; } }
            /// <summary>
            /// A long to match the table column; IsrowsNull must be checked first when the count
            /// may be missing.
            /// </summary>
            public long rows { get { return (long)this["rows"]; } set { this["rows"] = value; } }
            public bool IsrowsNull() { return IsNull("rows"); }
        }

        /// <summary>
        /// One row of views.
        /// </summary>
        public class viewsRow : DataRow
        {
            internal viewsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public int schema_id { get { return (int)this["schema_id"]; } set { this["schema_id"] = value; } }
        }

        /// <summary>
        /// One row of types.
        /// </summary>
        public class typesRow : DataRow
        {
            internal typesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            /// <summary>
            /// The byte type here must match the byte column for the two ids to work as a Find key.
            /// </summary>
            public byte system_type_id { get { return (byte)this["system_type_id"]; } set { this["system_type_id"] = value; } }
            public int user_type_id { get { return (int)this["user_type_id"]; } set { this["user_type_id"] = value; } }
        }

        /// <summary>
        /// One row of columns.
        /// </summary>
        public class columnsRow : DataRow
        {
            internal columnsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public int column_id { get { return (int)this["column_id"]; } set { this["column_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public byte system_type_id { get { return (byte)this["system_type_id"]; } set { this["system_type_id"] = value; } }
            public int user_type_id { get { return (int)this["user_type_id"]; } set { this["user_type_id"] = value; } }
            /// <summary>
            /// A short, matching the column type; the cast throws if a different numeric type was
            /// stored.
            /// </summary>
            public short max_length { get { return (short)this["max_length"]; } set { this["max_length"] = value; } }
            public byte precision { get { return (byte)this["precision"]; } set { this["precision"] = value; } }
            public byte scale { get { return (byte)this["scale"]; } set { this["scale"] = value; } }
            public bool is_nullable { get { return (bool)this["is_nullable"]; } set { this["is_nullable"] = value; } }
            public bool is_identity { get { return (bool)this["is_identity"]; } set { this["is_identity"] = value; } }
            /// <summary>
            /// Read without a null check, so a column row needs a non-null value here before this
            /// getter is used.
            /// </summary>
            public int default_object_id { get { return (int)this["default_object_id"]; } set { this["default_object_id"] = value; } }
        }

        /// <summary>
        /// One row of default_constraints.
        /// </summary>
        public class default_constraintsRow : DataRow
        {
            internal default_constraintsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int parent_object_id { get { return (int)this["parent_object_id"]; } set { this["parent_object_id"] = value; } }
            public int parent_column_id { get { return (int)this["parent_column_id"]; } set { this["parent_column_id"] = value; } }
            /// <summary>
            /// The default's definition text, as loaded; there is no null check.
            /// </summary>
            public string definition { get { return (string)this["definition"]; } set { this["definition"] = value; } }
        }

        /// <summary>
        /// One row of extended_properties.
        /// </summary>
        public class extended_propertiesRow : DataRow
        {
            internal extended_propertiesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int major_id { get { return (int)this["major_id"]; } set { this["major_id"] = value; } }
            public int minor_id { get { return (int)this["minor_id"]; } set { this["minor_id"] = value; } }
            /// <summary>
            /// Only major_id, minor_id and value have accessors; class and name are read through
            /// the indexer. value throws on DBNull.
            /// </summary>
            public string value { get { return (string)this["value"]; } set { this["value"] = value; } }
        }

        /// <summary>
        /// One row of foreign_keys.
        /// </summary>
        public class foreign_keysRow : DataRow
        {
            internal foreign_keysRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
        }

        /// <summary>
        /// One row of foreign_key_columns.
        /// </summary>
        public class foreign_key_columnsRow : DataRow
        {
            internal foreign_key_columnsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// constraint_object_id leads to foreign_keys.FindByobject_id for the key's name.
            /// </summary>
            public int constraint_object_id { get { return (int)this["constraint_object_id"]; } set { this["constraint_object_id"] = value; } }
            public int parent_object_id { get { return (int)this["parent_object_id"]; } set { this["parent_object_id"] = value; } }
            public int parent_column_id { get { return (int)this["parent_column_id"]; } set { this["parent_column_id"] = value; } }
            /// <summary>
            /// With referenced_column_id, this names the target column, the pair
            /// FindByreferenced_object_idreferenced_column_id matches on.
            /// </summary>
            public int referenced_object_id { get { return (int)this["referenced_object_id"]; } set { this["referenced_object_id"] = value; } }
            public int referenced_column_id { get { return (int)this["referenced_column_id"]; } set { this["referenced_column_id"] = value; } }
        }

        /// <summary>
        /// One row of indexes.
        /// </summary>
        public class indexesRow : DataRow
        {
            internal indexesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public int index_id { get { return (int)this["index_id"]; } set { this["index_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            /// <summary>
            /// An index without a name holds DBNull here; check IsnameNull before reading name.
            /// </summary>
            public bool IsnameNull() { return IsNull("name"); }
            public byte type { get { return (byte)this["type"]; } set { this["type"] = value; } }
            public bool is_unique { get { return (bool)this["is_unique"]; } set { this["is_unique"] = value; } }
            public bool is_primary_key { get { return (bool)this["is_primary_key"]; } set { this["is_primary_key"] = value; } }
            /// <summary>
            /// all_density may be missing, so Isall_densityNull guards the getter.
            /// </summary>
            public decimal all_density { get { return (decimal)this["all_density"]; } set { this["all_density"] = value; } }
            public bool Isall_densityNull() { return IsNull("all_density"); }
        }

        /// <summary>
        /// One row of index_columns.
        /// </summary>
        public class index_columnsRow : DataRow
        {
            internal index_columnsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public int index_id { get { return (int)this["index_id"]; } set { this["index_id"] = value; } }
            public int index_column_id { get { return (int)this["index_column_id"]; } set { this["index_column_id"] = value; } }
            public int column_id { get { return (int)this["column_id"]; } set { this["column_id"] = value; } }
            /// <summary>
            /// A byte, matching the column.
            /// </summary>
            public byte key_ordinal { get { return (byte)this["key_ordinal"]; } set { this["key_ordinal"] = value; } }
            public bool is_descending_key { get { return (bool)this["is_descending_key"]; } set { this["is_descending_key"] = value; } }
            public bool is_included_column { get { return (bool)this["is_included_column"]; } set { this["is_included_column"] = value; } }
        }

        /// <summary>
        /// One row of sql_dependencies.
        /// </summary>
        public class sql_dependenciesRow : DataRow
        {
            internal sql_dependenciesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public int referenced_major_id { get { return (int)this["referenced_major_id"]; } set { this["referenced_major_id"] = value; } }
            /// <summary>
            /// The referenced column, which may be none for a reference to the whole object.
            /// </summary>
            public int referenced_minor_id { get { return (int)this["referenced_minor_id"]; } set { this["referenced_minor_id"] = value; } }
        }

        /// <summary>
        /// One row of key_constraints.
        /// </summary>
        public class key_constraintsRow : DataRow
        {
            internal key_constraintsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The constraint's own id is the only accessor; it can be passed to lookups keyed by
            /// object_id, such as objects.FindByobject_id.
            /// </summary>
            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
        }

        /// <summary>
        /// One row of triggers.
        /// </summary>
        public class triggersRow : DataRow
        {
            internal triggersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public int parent_id { get { return (int)this["parent_id"]; } set { this["parent_id"] = value; } }
            /// <summary>
            /// Each flag is a separate bool column read by cast, so every one needs a value.
            /// </summary>
            public bool is_instead_of_trigger { get { return (bool)this["is_instead_of_trigger"]; } set { this["is_instead_of_trigger"] = value; } }
            public bool is_insert { get { return (bool)this["is_insert"]; } set { this["is_insert"] = value; } }
            public bool is_update { get { return (bool)this["is_update"]; } set { this["is_update"] = value; } }
            public bool is_delete { get { return (bool)this["is_delete"]; } set { this["is_delete"] = value; } }
        }

        /// <summary>
        /// One row of parameters.
        /// </summary>
        public class parametersRow : DataRow
        {
            internal parametersRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public string name { get { return (string)this["name"]; } set { this["name"] = value; } }
            public int parameter_id { get { return (int)this["parameter_id"]; } set { this["parameter_id"] = value; } }
            public byte system_type_id { get { return (byte)this["system_type_id"]; } set { this["system_type_id"] = value; } }
            public int user_type_id { get { return (int)this["user_type_id"]; } set { this["user_type_id"] = value; } }
            public short max_length { get { return (short)this["max_length"]; } set { this["max_length"] = value; } }
            public byte precision { get { return (byte)this["precision"]; } set { this["precision"] = value; } }
            public byte scale { get { return (byte)this["scale"]; } set { this["scale"] = value; } }
            public bool is_output { get { return (bool)this["is_output"]; } set { this["is_output"] = value; } }
            /// <summary>
            /// Returned as stored, with no cast, so a missing default comes back as DBNull rather
            /// than throwing.
            /// </summary>
            public object default_value { get { return this["default_value"]; } set { this["default_value"] = value; } }
        }

        /// <summary>
        /// One row of SchemaTable.
        /// </summary>
        public class SchemaTableRow : DataRow
        {
            internal SchemaTableRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Only some columns have accessors; the rest, such as DataType or IsKey, are read by
            /// name through the indexer.
            /// </summary>
            public int object_id { get { return (int)this["object_id"]; } set { this["object_id"] = value; } }
            public int ResultSet { get { return (int)this["ResultSet"]; } set { this["ResultSet"] = value; } }
            public string ColumnName { get { return (string)this["ColumnName"]; } set { this["ColumnName"] = value; } }
            public int ColumnOrdinal { get { return (int)this["ColumnOrdinal"]; } set { this["ColumnOrdinal"] = value; } }
            public int ColumnSize { get { return (int)this["ColumnSize"]; } set { this["ColumnSize"] = value; } }
            /// <summary>
            /// NumericPrecision and NumericScale are short, matching the table's column types.
            /// </summary>
            public short NumericPrecision { get { return (short)this["NumericPrecision"]; } set { this["NumericPrecision"] = value; } }
            public short NumericScale { get { return (short)this["NumericScale"]; } set { this["NumericScale"] = value; } }
            public bool AllowDBNull { get { return (bool)this["AllowDBNull"]; } set { this["AllowDBNull"] = value; } }
            /// <summary>
            /// A string cast, so a DBNull DataTypeName throws.
            /// </summary>
            public string DataTypeName { get { return (string)this["DataTypeName"]; } set { this["DataTypeName"] = value; } }
        }
    }
}
