/*
 * Builds a Database documentation model from an Objects data set whose row tables carry SQL Server
 * catalog data: schemas, tables, views, procedures and functions, with their descriptions, columns
 * or parameters, indexes, keys, triggers and dependency lists. LoadDatabase is the instance entry
 * point: it reads the two fields set by the constructor, builds the database and its schemas
 * first, then each object kind in turn, and raises StatusUpdate before each stage. The per-kind
 * builders are static and take the data set and settings as arguments. They share helpers for
 * descriptions, which look up extended properties by major id, minor id and class, and for data
 * type strings and dependency lists. Most lists are sorted before they are returned, usually by
 * schema and then name, so their order does not follow row order in the data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLDataDictionary.Containers;
using SQLDataDictionary.Core.Util;
using SQLDataDictionary.Models;
using SQLDataDictionary.Models.Types;

namespace SQLDataDictionary.Builders
{
    /// <summary>
    /// Turns catalog rows into model objects and reports progress through the StatusUpdate event
    /// required by IStatusNotifier.
    /// </summary>
    public class DatabaseBuilder : IStatusNotifier
    {
        /// <summary>
        /// Read by LoadDatabase and handed to the static builders. Its IncludeIndexes,
        /// IncludeReferencedBy, IncludeUsedColumns and IncludeRowCounts flags decide which optional
        /// parts get filled; when a flag is off, that part gets an empty list or a null row count.
        /// </summary>
        private DatabaseBuilderSettings settings; 
        /// <summary>
        /// Source of every lookup. Nothing in this class loads rows, so the data set must already
        /// be filled before LoadDatabase is called.
        /// </summary>
        private Objects objects;
        public event EventHandler<StatusUpdateEventArgs> StatusUpdate;

        /// <summary>
        /// The null check lets the builder run with no subscriber attached; otherwise each
        /// subscriber receives the stage text.
        /// </summary>
        void OnStatusUpdate(string status)
        {
            if (StatusUpdate != null)
            {
                StatusUpdate(this, new StatusUpdateEventArgs(status));
            }
        }

        /// <summary>
        /// Only stores its arguments; no data is read until LoadDatabase runs.
        /// </summary>
        public DatabaseBuilder(DatabaseBuilderSettings settings, Objects objects)
        {
            this.settings = settings;
            this.objects = objects;
        }

        /// <summary>
        /// Builds the whole model in five stages, each announced through OnStatusUpdate. Single()
        /// on current_database throws unless exactly one row is present, so an empty or
        /// multi-database data set fails here, before any object is built.
        /// </summary>
        public Database LoadDatabase()
        {
            OnStatusUpdate("Generating database model");
            // The lookup arguments are (major id, minor id, class). The database description uses
            // 0, 0, 0, and each schema uses its schema id with class 3. A missing property becomes
            // an empty string through GetObjectDescription. Schemas are ordered by name.
            Database database = new Database()
            {
                Name = objects.current_database.Single().name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(0, 0, 0)),
                Schemas = objects.schemas.Select(s => new Containers.Schema()
                {
                    ID = s.schema_id,
                    Name = s.name,
                    Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(s.schema_id, 0, 3))
                }).OrderBy(s => s.Name).ToList()
            };

            OnStatusUpdate("Generating table models");
            // Each of these four builders reads the data set on its own and does not depend on the
            // others' results. Their order only decides the order of the status messages.
            database.Tables = GetTables(objects, settings);
            OnStatusUpdate("Generating view models");
            database.Views = GetViews(objects, settings);
            OnStatusUpdate("Generating procedure models");
            database.Procedures = GetProcedures(objects, settings);
            OnStatusUpdate("Generating function models");
            database.Functions = GetFunctions(objects, settings);

            return database;
        }

        /// <summary>
        /// Builds one Function for each object whose type parses to one of the five function kinds.
        /// The result is sorted by schema and then by name.
        /// </summary>
        private List<Function> GetFunctions(Objects objects, DatabaseBuilderSettings settings)
        {
            // Parameter descriptions use class 2 with the parameter id as the minor id, and
            // parameters are ordered by parameter_id. Result columns come from SchemaTable rows
            // grouped by ResultSet, so a function can report several result shapes. ColumnOrdinal
            // is zero-based, and the +1 makes it start at 1 like catalog column ids: ordinal 0
            // becomes position 1. IsTableValued covers the CLR, inline and multi-statement
            // table-valued kinds, and IsInlineTableValued covers only the inline kind. The schema
            // lookup is dereferenced directly, so every function's schema_id must exist in
            // schemas.
            return objects.objects.Where(obj => obj.type.ParseAsObjectType() == ObjectType.CLRScalarFunction ||
                                                obj.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction ||
                                                obj.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction ||
                                                obj.type.ParseAsObjectType() == ObjectType.ScalarFunction ||
                                                obj.type.ParseAsObjectType() == ObjectType.TableValuedFunction).Select(func => new Function
            {
                SchemaID = objects.schemas.FindByschema_id(func.schema_id).schema_id,
                Schema = objects.schemas.FindByschema_id(func.schema_id).name,
                ObjectID = func.object_id,
                Name = func.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(func.object_id, 0, 1)),
                Parameters = objects.parameters.FindByobject_id(func.object_id).Select(param => new Parameter
                {
                    Name = param.name,
                    Position = param.parameter_id,
                    Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(func.object_id, param.parameter_id, 2)),
                    DataType = GetParameterDataType(objects, param),
                    DefaultValue = param.default_value.ToString()
                }).OrderBy(param => param.Position).ToList(),
                Results = objects.SchemaTable.FindByobject_id(func.object_id).GroupBy(result => result.ResultSet).Select(result => new Result
                {
                    Position = result.Key,
                    Columns = result.Select(column => new Column
                    {
                        Name = column.ColumnName,
                        Position = column.ColumnOrdinal + 1,
                        DataType = FormatReturnDataType(column),
                        IsNullable = column.AllowDBNull
                    }).OrderBy(column => column.Position).ToList()
                }).OrderBy(result => result.Position).ToList(),
                UsedBy = GetDependencies(objects, func.object_id, settings),
                Uses = GetDependsOn(objects, func.object_id, settings),
                IsTableValued = func.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction || func.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction || func.type.ParseAsObjectType() == ObjectType.TableValuedFunction,
                IsInlineTableValued = func.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction
            }).OrderBy(func => func.Schema).ThenBy(func => func.Name).ToList();
        }

        /// <summary>
        /// Same shape as GetFunctions, filtered to CLR, extended and ordinary stored procedures. It
        /// builds ProcedureParameter items, which also carry IsOutput.
        /// </summary>
        private List<Procedure> GetProcedures(Objects objects, DatabaseBuilderSettings settings)
        {
            // Objects are kept when their type parses to one of the three procedure kinds.
            // Parameters use class 2 descriptions keyed by parameter id. Results group SchemaTable
            // rows by ResultSet and shift ColumnOrdinal to one-based positions. UsedBy and Uses
            // come from the shared dependency helpers with the procedure's object id.
            return objects.objects.Where(obj => obj.type.ParseAsObjectType() == ObjectType.CLRStoredProcedure ||
                                                obj.type.ParseAsObjectType() == ObjectType.ExtendedStoredProcedure ||
                                                obj.type.ParseAsObjectType() == ObjectType.StoredProcedure).Select(proc => new Procedure
            {
                SchemaID = objects.schemas.FindByschema_id(proc.schema_id).schema_id,
                Schema = objects.schemas.FindByschema_id(proc.schema_id).name,
                ObjectID = proc.object_id,
                Name = proc.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(proc.object_id, 0, 1)),
                Parameters = objects.parameters.FindByobject_id(proc.object_id).Select(param => new ProcedureParameter
                {
                    Name = param.name,
                    Position = param.parameter_id,
                    Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(proc.object_id, param.parameter_id, 2)),
                    DataType = GetParameterDataType(objects, param),
                    IsOutput = param.is_output,
                    DefaultValue = param.default_value.ToString()
                }).OrderBy(param => param.Position).ToList(),
                Results = objects.SchemaTable.FindByobject_id(proc.object_id).GroupBy(result => result.ResultSet).Select(result => new Result
                {
                    Position = result.Key,
                    Columns = result.Select(column => new Column
                    {
                        Name = column.ColumnName,
                        Position = column.ColumnOrdinal + 1,
                        DataType = FormatReturnDataType(column),
                        IsNullable = column.AllowDBNull
                    }).OrderBy(column => column.Position).ToList()
                }).OrderBy(result => result.Position).ToList(),
                UsedBy = GetDependencies(objects, proc.object_id, settings),
                Uses = GetDependsOn(objects, proc.object_id, settings)
            }).OrderBy(proc => proc.Schema).ThenBy(proc => proc.Name).ToList();
        }

        /// <summary>
        /// Builds one View for each views row, sorted by schema and then name. Views also collect
        /// the triggers whose parent is the view.
        /// </summary>
        private static List<View> GetViews(Objects objects, DatabaseBuilderSettings settings)
        {
            // Single() on the schema filter throws if the view's schema_id matches no schema row
            // or matches more than one. The view description uses class 1 with minor id 0.
            return objects.views.Select(view => new View
            {
                SchemaID = objects.schemas.Where(schema => schema.schema_id == view.schema_id).Single().schema_id,
                Schema = objects.schemas.Where(schema => schema.schema_id == view.schema_id).Single().name,
                ObjectID = view.object_id,
                Name = view.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(view.object_id, 0, 1)),
                Columns = GetViewColumns(objects, view, settings),
                UsedBy = GetDependencies(objects, view.object_id, settings),
                Uses = GetDependsOn(objects, view.object_id, settings),
                Triggers = GetTriggers(objects, view.object_id, settings)
            }).OrderBy(view => view.Schema).ThenBy(view => view.Name).ToList();
        }

        /// <summary>
        /// Lists the view's columns in column_id order.
        /// </summary>
        private static List<ViewColumn> GetViewColumns(Objects objects, Objects.viewsRow view, DatabaseBuilderSettings settings)
        {
            // The id is copied into a local that the lambdas below capture, rather than reading
            // view.object_id for every row.
            int viewID = view.object_id;

            // The column description uses class 1 with the column id as the minor id, the same key
            // a table column uses. Position is the raw column_id, so gaps in ids appear as gaps in
            // positions.
            return objects.columns.Where(column => column.object_id == viewID).OrderBy(column => column.column_id).Select(column => new ViewColumn
            {
                Name = column.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(viewID, column.column_id, 1)),
                IsNullable = column.is_nullable,
                DataType = GetColumnDataType(objects, column),
                Position = column.column_id
            }).ToList();
        }

        /// <summary>
        /// Lists the objects that depend on object_id ("used by"). It finds sql_dependencies rows
        /// whose referenced_major_id is this object and resolves each referencing object and its
        /// schema.
        /// </summary>
        public static List<Usage> GetDependencies(Objects objects, int object_id, DatabaseBuilderSettings settings)
        {
            // Rows are grouped per referencing object, so several dependency rows from one
            // procedure become one Usage. For column-level rows (referenced_minor_id not 0), the
            // column name is looked up in the referenced object, which is object_id itself; names
            // are de-duplicated and sorted. When IncludeUsedColumns is off, Columns stays empty.
            // ParentName is empty when the object has no parent row. The output is ordered by
            // friendly type, then schema, then name.
            return objects.sql_dependencies.FindByreferenced_major_id(object_id).Select(d => new
            {
                dependency = d,
                dbObject = objects.objects.FindByobject_id(d.object_id)
            }).Select(d => new
            {
                dependency = d.dependency,
                dbObject = d.dbObject,
                schema = objects.schemas.FindByschema_id(d.dbObject.schema_id)
            }).GroupBy(d => new { d.dbObject.type, d.schema.name, dbObject = d.dbObject.name, d.dbObject.parent_object_id, usedColumnObjectID = d.dependency.object_id }).Select(d => new Usage
            {
                Name = d.Key.dbObject,
                Schema = d.Key.name,
                ParentName = GetObjectName(objects.objects.FindByobject_id(d.Key.parent_object_id)),
                Type = GetObjectTypeFriendlyName(d.Key.type.ParseAsObjectType()),
                Columns = settings.IncludeUsedColumns ? d.Where(c => c.dependency.referenced_minor_id != 0).Select(c => objects.columns.FindByobject_idcolumn_id(c.dependency.referenced_major_id, c.dependency.referenced_minor_id).name).Distinct().OrderBy(c => c).ToList() : new List<String>()
            }).OrderBy(d => d.Type).ThenBy(d => d.Schema).ThenBy(d => d.Name).ToList();
        }

        /// <summary>
        /// The reverse of GetDependencies: it lists what object_id depends on, starting from
        /// dependency rows whose object_id is this object and resolving referenced_major_id to the
        /// used object.
        /// </summary>
        public static List<Usage> GetDependsOn(Objects objects, int object_id, DatabaseBuilderSettings settings)
        {
            // Grouping is per referenced object, so all column-level rows against one table
            // collapse into one Usage. Used columns are resolved on that referenced object through
            // (referenced_major_id, referenced_minor_id) and are only filled when
            // IncludeUsedColumns is set. The referenced object and its schema are dereferenced
            // directly, so each referenced_major_id must have a row in objects.
            return objects.sql_dependencies.FindByobject_id(object_id).Select(d => new
            {
                dependency = d,
                dbObject = objects.objects.FindByobject_id(d.referenced_major_id)
            }).Select(d => new
            {
                dependency = d.dependency,
                dbObject = d.dbObject,
                schema = objects.schemas.FindByschema_id(d.dbObject.schema_id)
            }).GroupBy(d => new { d.dbObject.type, d.schema.name, dbObject = d.dbObject.name, d.dbObject.parent_object_id, usedColumnObjectID = d.dependency.referenced_major_id }).Select(d => new Usage
            {
                Name = d.Key.dbObject,
                Schema = d.Key.name,
                ParentName = GetObjectName(objects.objects.FindByobject_id(d.Key.parent_object_id)),
                Type = GetObjectTypeFriendlyName(d.Key.type.ParseAsObjectType()),
                Columns = settings.IncludeUsedColumns ? d.Where(c => c.dependency.referenced_minor_id != 0).Select(c => objects.columns.FindByobject_idcolumn_id(c.dependency.referenced_major_id, c.dependency.referenced_minor_id).name).Distinct().OrderBy(c => c).ToList() : new List<String>()
            }).OrderBy(d => d.Type).ThenBy(d => d.Schema).ThenBy(d => d.Name).ToList();
        }

        /// <summary>
        /// Builds one Table for each tables row with its columns, indexes, foreign keys in both
        /// directions, dependents, row count and triggers. The result is sorted by schema and then
        /// name.
        /// </summary>
        private static List<Table> GetTables(Objects objects, DatabaseBuilderSettings settings)
        {
            // RowCount is filled only when IncludeRowCounts is set and the rows value is not null.
            // The (Int64?) cast lets the conditional operator mix a long with null. Unlike views,
            // tables have no Uses list; only UsedBy comes from GetTableDependencies.
            return objects.tables.Select(table => new Table
            {
                SchemaID = objects.schemas.Where(schema => schema.schema_id == table.schema_id).Single().schema_id,
                Schema = objects.schemas.Where(schema => schema.schema_id == table.schema_id).Single().name,
                ObjectID = table.object_id,
                Name = table.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(table.object_id, 0, 1)),
                Columns = GetTableColumns(objects, table, settings),
                Indexes = GetIndexes(objects, table, settings),
                References = GetForeignKeys(objects, table, settings),
                ReferencedBy = GetTableReferences(objects, table, settings),
                UsedBy = GetTableDependencies(objects, table, settings),
                RowCount = settings.IncludeRowCounts && !table.IsrowsNull() ? (Int64?)table.rows : null,
                Triggers = GetTriggers(objects, table.object_id, settings)
            }).OrderBy(table => table.Schema).ThenBy(table => table.Name).ToList();
        }

        /// <summary>
        /// Collects the triggers whose parent_id is the given table or view. The result stays in
        /// triggers row order with no sort, and the settings argument is not read.
        /// </summary>
        private static List<Trigger> GetTriggers(Objects objects, int object_id, DatabaseBuilderSettings settings)
        {
            // The trigger description is keyed by the trigger's own object id, class 1 and minor
            // id 0. The four flags are copied as they are, so one trigger can be insert, update
            // and delete at once.
            return objects.triggers.Where(t => t.parent_id == object_id).Select(t => new Trigger
            {
                Name = t.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(t.object_id, 0, 1)),
                IsDelete = t.is_delete,
                IsInsert = t.is_insert,
                IsUpdate = t.is_update,
                IsInsteadOf = t.is_instead_of_trigger
            }).ToList();
        }

        /// <summary>
        /// Lists a table's columns in column_id order, with key, identity, nullability, default and
        /// type information.
        /// </summary>
        private static List<TableColumn> GetTableColumns(Objects objects, Objects.tablesRow table, DatabaseBuilderSettings settings)
        {
            // The local is captured by the lambdas below, which use it for the column, index and
            // description lookups.
            var tableID = table.object_id;

            // A column counts as a primary key column when any primary-key index on the table has
            // an index_columns row for (index id, table id, column id). For a composite key, every
            // member column gets true. Defaults and type strings come from GetColumnDefault and
            // GetColumnDataType.
            return objects.columns.FindByobject_id(tableID).OrderBy(column => column.column_id).Select(column => new TableColumn()
            {
                Name = column.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(tableID, column.column_id, 1)),
                IsPrimaryKey = objects.indexes.FindByobject_id(tableID).Where(index => index.is_primary_key && objects.index_columns.FindByindex_idobject_idcolumn_id(index.index_id, tableID, column.column_id) != null).Count() > 0,
                IsIdentity = column.is_identity,
                IsNullable = column.is_nullable,
                DefaultValue = GetColumnDefault(objects, column.object_id, column.column_id, column.default_object_id),
                DataType = GetColumnDataType(objects, column),
                Position = column.column_id
            }).ToList();
        }

        /// <summary>
        /// Returns a column's default as text: empty when there is none, the constraint definition
        /// when one is found, and otherwise the schema-qualified name of the default object.
        /// </summary>
        private static String GetColumnDefault(Objects objects, int object_id, int column_id, int default_object_id)
        {
            // A default_object_id of 0 means the column has no default, so no lookup is made.
            if (default_object_id == 0)
            {
                return "";
            }

            // A default constraint is looked up by the owning table and column, not by
            // default_object_id.
            var defaultCode = objects.default_constraints.FindByparent_object_idparent_column_id(object_id, column_id);

            // When a constraint row exists, its definition text is returned as stored.
            if (defaultCode != null)
            {
                return defaultCode.definition;
            }

            // With no constraint row, the default is treated as a separate object, found by
            // default_object_id.
            var defaultDBObject = objects.objects.FindByobject_id(default_object_id);

            // Yields, for example, "dbo.ZeroDefault" for an object ZeroDefault in schema dbo. A
            // missing object row or schema row throws here.
            return objects.schemas.FindByschema_id(defaultDBObject.schema_id).name + "." + defaultDBObject.name;
        }

        /// <summary>
        /// Hands the column's type fields to FormatDataType.
        /// </summary>
        private static String GetColumnDataType(Objects objects, Objects.columnsRow column)
        {
            return FormatDataType(objects, column.user_type_id, column.system_type_id, column.max_length, column.precision, column.scale);
        }

        /// <summary>
        /// Hands the parameter's type fields to FormatDataType, so parameters and columns format
        /// their types the same way.
        /// </summary>
        private static String GetParameterDataType(Objects objects, Objects.parametersRow param)
        {
            return FormatDataType(objects, param.user_type_id, param.system_type_id, param.max_length, param.precision, param.scale);
        }

        /// <summary>
        /// Builds a type string from catalog ids and sizes. Built-in types come out as name plus
        /// size, for example nvarchar(50) or decimal(18,2). An alias type wraps the base type in
        /// brackets after its own name, for example Phone(varchar(20)).
        /// </summary>
        private static String FormatDataType(Objects objects, int user_type_id, byte system_type_id, Int16 max_length, byte precision, byte scale)
        {
            // Looks up the row for the exact (system, user) pair, which is the alias type row when
            // the column uses one.
            var userType = objects.types.FindBysystem_type_iduser_type_id(system_type_id, user_type_id);

            // For a built-in type, the user id equals the system id, so the row is the base type
            // itself and is dropped to avoid printing the name twice.
            if (userType.system_type_id == userType.user_type_id)
            {
                userType = null;
            }

            // The base type row is keyed by the system id in both positions. If it is missing,
            // systemType becomes empty and the brackets below are skipped.
            var systemTypeRow = objects.types.FindBysystem_type_iduser_type_id(system_type_id, system_type_id);
            var systemType = systemTypeRow == null ? "" : systemTypeRow.name;
            var dataType = "";

            if (userType != null)
            {
                dataType += userType.name;
            }

            // Opens the bracket around the base type only when both an alias name and a base name
            // exist; the check at the end of the method closes it under the same condition.
            if (userType != null && systemType != "")
            {
                dataType += "(";
            }

            dataType += systemType;

            // Length-typed names get a size suffix. The catalog max_length is in bytes, and -1
            // marks a max type.
            if (systemType == "char" || systemType == "nchar" || systemType == "varchar" || systemType == "nvarchar" || systemType == "binary" || systemType == "varbinary")
            {
                dataType += "(";

                // Example: varbinary with max_length -1 gives varbinary(max).
                if (max_length == -1)
                {
                    dataType += "max";
                }
                else if (systemType == "nchar" || systemType == "nvarchar")
                {
                    // nchar and nvarchar store two bytes per character, so the byte length is
                    // halved: max_length 100 gives nvarchar(50).
                    dataType += (max_length / 2).ToString();
                }
                else
                {
                    // For char, varchar, binary and varbinary, one byte is one character or byte,
                    // so max_length is printed unchanged: 20 gives varchar(20).
                    dataType += max_length.ToString();
                }

                dataType += ")";
            }
            else if (systemType ==  "numeric" || systemType == "decimal")
            {
                // Precision and scale are printed as they are: precision 18 and scale 2 give
                // decimal(18,2). Other types get no suffix.
                dataType += "(";
                dataType += precision + "," + scale;
                dataType += ")";
            }

            // Matches the bracket opened above, so the result is, for example, Phone(varchar(20)).
            if (userType != null && systemType != "")
            {
                dataType += ")";
            }

            // An empty string comes back only when neither an alias name nor a base type name was
            // found.
            return dataType;
        }

        /// <summary>
        /// Formats a result-set column type from SchemaTable metadata, in the same style as
        /// FormatDataType.
        /// </summary>
        private static String FormatReturnDataType(Objects.SchemaTableRow returnDataType)
        {
            string dataType = returnDataType.DataTypeName;

            // Keeps only the part after the last dot, so "dbo.MyType" becomes "MyType".
            if (dataType.IndexOf(".") > -1)
            {
                dataType = dataType.Substring(dataType.LastIndexOf(".") + 1);
            }

            // The size checks compare the unstripped DataTypeName, so a dotted name never gets a
            // size suffix. Unlike FormatDataType, ColumnSize is printed without halving for nchar
            // and nvarchar.
            if (returnDataType.DataTypeName == "char" || returnDataType.DataTypeName == "nchar" || returnDataType.DataTypeName == "varchar" || returnDataType.DataTypeName == "nvarchar" || returnDataType.DataTypeName == "binary" || returnDataType.DataTypeName == "varbinary")
            {
                dataType += "(";

                // A ColumnSize of int.MaxValue is shown as max, so nvarchar with that size gives
                // nvarchar(max).
                if (returnDataType.ColumnSize == int.MaxValue)
                {
                    dataType += "max";
                }
                else
                {
                    // Any other size is printed directly: ColumnSize 30 for varchar gives
                    // varchar(30).
                    dataType += returnDataType.ColumnSize.ToString();
                }

                dataType += ")";
            }
            else if (returnDataType.DataTypeName == "numeric" || returnDataType.DataTypeName == "decimal")
            {
                // For example, NumericPrecision 10 and NumericScale 4 give decimal(10,4).
                dataType += "(";
                dataType += returnDataType.NumericPrecision + "," + returnDataType.NumericScale;
                dataType += ")";
            }

            return dataType;
        }

        /// <summary>
        /// Lists the table's indexes sorted by name, or returns an empty list when IncludeIndexes
        /// is off.
        /// </summary>
        private static List<Containers.Index> GetIndexes(Objects objects, Objects.tablesRow table, DatabaseBuilderSettings settings)
        {
            // When the setting is off, no index rows are read.
            if (!settings.IncludeIndexes)
            {
                return new List<Containers.Index>();
            }

            // The local id is captured by the lambdas below.
            var tableID = table.object_id;

            // Type 0 rows are skipped, since that is a heap rather than an index. Type 1 and 5 are
            // clustered, 3 is XML, and 5 and 6 are columnstore. A primary key's description is
            // read from its key constraint object (class 1, minor id 0), found by the parent table
            // and unique index id. Other indexes use class 7 with the table id and index id. Type
            // 5 lists no columns. Type 6 lists every column row, ignoring the included flag. Other
            // types list key columns ordered by key_ordinal and list included columns separately,
            // in index_column_id order. A null name becomes "", and a null all_density gives a
            // null Selectivity.
            return objects.indexes.Where(index => index.object_id == tableID && index.type != 0).Select(index => new Containers.Index()
            {
                Name = index.IsnameNull() ? "" : index.name,
                Description = GetObjectDescription(objects.extended_properties.FindBymajor_idminor_id_class(index.is_primary_key ? objects.key_constraints.FindByparent_object_idunique_index_id(index.object_id, index.index_id).object_id : tableID, index.is_primary_key ? 0 : index.index_id, index.is_primary_key ? (byte)1 : (byte)7)),
                IsPrimaryKey = index.is_primary_key,
                IsUnique = index.is_unique,
                IsClustered = index.type == 1 || index.type == 5,
                IsXML = index.type == 3,
                IsColumnstore = (index.type == 5 || index.type == 6),
                Columns = index.type == 5 ? new List<IndexColumn>() : objects.index_columns.FindByobject_idindex_id(tableID, index.index_id).Where(indexColumn => index.type == 6 || !indexColumn.is_included_column).OrderBy(indexColumn => indexColumn.key_ordinal).Select(indexColumn => new IndexColumn()
                {
                    Name = objects.columns.FindByobject_idcolumn_id(tableID, indexColumn.column_id).name,
                    Position = indexColumn.key_ordinal,
                    IsDescending = indexColumn.is_descending_key
                }).ToList(),
                IncludedColumns = index.type == 5 || index.type == 6 ? new List<String>() : objects.index_columns.FindByobject_idindex_id(tableID, index.index_id).Where(indexColumn => indexColumn.is_included_column).OrderBy(indexColumn => indexColumn.index_column_id).Select(indexColumn => objects.columns.FindByobject_idcolumn_id(tableID, indexColumn.column_id).name).ToList(),
                Selectivity = !index.Isall_densityNull() ? (double?)index.all_density : null
            }).OrderBy(index => index.Name).ToList();
        }

        /// <summary>
        /// Lists the foreign keys declared on this table. Each key becomes one Reference with its
        /// column pairs. The list is always built and is not controlled by a setting.
        /// </summary>
        private static List<Reference> GetForeignKeys(Objects objects, Objects.tablesRow table, DatabaseBuilderSettings settings)
        {
            // The table and schema names are read once here, and every Reference reuses them as
            // its source side.
            var tableID = table.object_id;
            int schemaID = table.schema_id;
            string tableName = table.name;
            // Throws if the table's schema_id has no schemas row.
            string schemaName = objects.schemas.FindByschema_id(schemaID).name;

            // Walks from each local column to the foreign key column rows where it is the parent,
            // then resolves the referenced column, its table and schema, and the constraint row.
            // Grouping by constraint, referenced schema and referenced table merges a two-column
            // key into one Reference with two ColumnReference pairs, sorted by local column name.
            // The references are then sorted by key name.
            return objects.columns.FindByobject_id(tableID)
                .SelectMany(c => objects.foreign_key_columns.FindByparent_object_idparent_column_id(c.object_id, c.column_id),
                                (c, fk) => new { column = c, foreignKeyColumn = fk })
                .Select(c => new { 
                    column = c.column, 
                    foreignKeyColumn = c.foreignKeyColumn, 
                    referencedColumn = objects.columns.FindByobject_idcolumn_id(c.foreignKeyColumn.referenced_object_id, c.foreignKeyColumn.referenced_column_id) 
                })
                .Select(c => new
                {
                    column = c.column,
                    foreignKeyColumn = c.foreignKeyColumn,
                    referencedColumn = c.referencedColumn,
                    referencedTable = objects.tables.FindByobject_id(c.referencedColumn.object_id)
                })
                .Select(c => new
                {
                    column = c.column,
                    foreignKeyColumn = c.foreignKeyColumn,
                    referencedColumn = c.referencedColumn,
                    referencedTable = c.referencedTable,
                    referencedSchema = objects.schemas.FindByschema_id(c.referencedTable.schema_id),
                    foreignKey = objects.foreign_keys.FindByobject_id(c.foreignKeyColumn.constraint_object_id)
                })
                .GroupBy(c => new
                {
                    foreignKey = c.foreignKey,
                    referencedSchema = c.referencedSchema,
                    referencedTable = c.referencedTable
                })
                .Select(c => new Reference
                {
                    Name = c.Key.foreignKey.name,
                    Table = tableName,
                    Schema = schemaName,
                    ReferencedSchema = c.Key.referencedSchema.name,
                    ReferencedTable = c.Key.referencedTable.name,
                    Columns = c.Select(foreignKey => new ColumnReference()
                    {
                        Column = foreignKey.column.name,
                        ReferencedColumn = foreignKey.referencedColumn.name
                    }).OrderBy(foreignKey => foreignKey.Column).ToList()
                })
                .OrderBy(c => c.Name)
                .ToList();
        }

        /// <summary>
        /// The inverse of GetForeignKeys: it lists the foreign keys in other tables that point at
        /// this table. When IncludeReferencedBy is off, it returns an empty list without reading
        /// rows.
        /// </summary>
        private static List<Reference> GetTableReferences(Objects objects, Objects.tablesRow referencedTable, DatabaseBuilderSettings settings)
        {
            // The setting check comes first, so a disabled option costs no lookups.
            if (!settings.IncludeReferencedBy)
            {
                return new List<Reference>();
            }

            var tableID = referencedTable.object_id;
            int schemaID = referencedTable.schema_id;
            string tableName = referencedTable.name;
            string schemaName = objects.schemas.FindByschema_id(schemaID).name;

            // Starts from this table's columns and finds the foreign key column rows that
            // reference each one. It then resolves the referencing column, its table and schema,
            // and the constraint. Grouping by constraint and referencing table gives one Reference
            // for each key, with pairs sorted by the referencing column name. This table fills the
            // Referenced side, and the other table fills Table and Schema.
            return objects.columns.FindByobject_id(tableID)
                .SelectMany(c => objects.foreign_key_columns.FindByreferenced_object_idreferenced_column_id(c.object_id, c.column_id),
                                (c, fk) => new { referencedColumn = c, foreignKeyColumn = fk })
                .Select(c => new
                {
                    referencedColumn = c.referencedColumn,
                    foreignKeyColumn = c.foreignKeyColumn,
                    foreignKey = objects.foreign_keys.FindByobject_id(c.foreignKeyColumn.constraint_object_id),
                    column = objects.columns.FindByobject_idcolumn_id(c.foreignKeyColumn.parent_object_id, c.foreignKeyColumn.parent_column_id)
                })
                .Select(c => new
                {
                    referencedColumn = c.referencedColumn,
                    foreignKeyColumn = c.foreignKeyColumn,
                    foreignKey = c.foreignKey,
                    column = c.column,
                    table = objects.tables.FindByobject_id(c.column.object_id)
                })
                .Select(c => new {
                    referencedColumn = c.referencedColumn,
                    foreignKeyColumn = c.foreignKeyColumn,
                    foreignKey = c.foreignKey,
                    column = c.column,
                    table = c.table,
                    schema = objects.schemas.FindByschema_id(c.table.schema_id)
                })
                .GroupBy(c => new
                {
                    foreignKey = c.foreignKey,
                    schema = c.schema,
                    table = c.table
                })
                .Select(c => new Reference
                {
                    Name = c.Key.foreignKey.name,
                    Table = c.Key.table.name,
                    Schema = c.Key.schema.name,
                    ReferencedSchema = schemaName,
                    ReferencedTable = tableName,
                    Columns = c.Select(foreignKey => new ColumnReference()
                    {
                        Column = foreignKey.column.name,
                        ReferencedColumn = foreignKey.referencedColumn.name
                    }).OrderBy(foreignKey => foreignKey.Column).ToList()
                }).OrderBy(c => c.Name).ToList();
        }

        /// <summary>
        /// Maps an object type to the label used in Usage.Type. Output lists sort on this text, so
        /// all the function kinds mapped here group together under "Function".
        /// </summary>
        private static String GetObjectTypeFriendlyName(ObjectType type)
        {
            switch (type)
            {
                // Only the plain stored procedure kind becomes "Procedure". CLR and extended
                // procedures fall through to the default case.
                case ObjectType.StoredProcedure:
                    return "Procedure";

                // The three T-SQL function kinds share one label. The CLR function kinds are not
                // listed, so they keep their enum names.
                case ObjectType.ScalarFunction:
                case ObjectType.InlineTableValuedFunction:
                case ObjectType.TableValuedFunction:
                    return "Function";

                case ObjectType.View:
                    return "View";

                case ObjectType.Trigger:
                    return "Trigger";

                case ObjectType.CheckConstraint:
                    return "Constraint";

                case ObjectType.SecurityPolicy:
                    return "Policy";

                // Any type not listed is shown by its enum member name.
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// The table form of GetDependencies. It filters out dependency rows whose object is
        /// missing, is the table itself, or has the table as its parent, such as the table's own
        /// triggers and constraints. Triggers are listed separately through GetTriggers.
        /// </summary>
        public static List<Usage> GetTableDependencies(Objects objects, Objects.tablesRow referencedTable, DatabaseBuilderSettings settings)
        {
            // After the filter, rows are grouped per referencing object. Used columns are resolved
            // on the table through referenced_minor_id and are kept only when IncludeUsedColumns
            // is set. A table whose only dependents are its own triggers therefore gets an empty
            // UsedBy list.
            return objects.sql_dependencies.FindByreferenced_major_id(referencedTable.object_id).Select(d => new
            {
                dependency = d,
                dbObject = objects.objects.FindByobject_id(d.object_id)
            }).Where(d => d.dbObject != null && d.dbObject.object_id != d.dependency.referenced_major_id && d.dbObject.parent_object_id != d.dependency.referenced_major_id).Select(d => new
            {
                dependency = d.dependency,
                dbObject = d.dbObject,
                schema = objects.schemas.FindByschema_id(d.dbObject.schema_id)
            }).GroupBy(d => new { d.dbObject.type, d.schema.name, dbObject = d.dbObject.name, d.dbObject.parent_object_id, usedColumnObjectID = d.dependency.object_id }).Select(d => new Usage
            {
                Name = d.Key.dbObject,
                Schema = d.Key.name,
                ParentName = GetObjectName(objects.objects.FindByobject_id(d.Key.parent_object_id)),
                Type = GetObjectTypeFriendlyName(d.Key.type.ParseAsObjectType()),
                Columns = settings.IncludeUsedColumns ? d.Where(c => c.dependency.referenced_minor_id != 0).Select(c => objects.columns.FindByobject_idcolumn_id(c.dependency.referenced_major_id, c.dependency.referenced_minor_id).name).Distinct().OrderBy(c => c).ToList() : new List<String>()
            }).OrderBy(d => d.Type).ThenBy(d => d.Schema).ThenBy(d => d.Name).ToList();
        }

        /// <summary>
        /// Returns "" for a missing row, so objects without a parent get an empty ParentName.
        /// </summary>
        private static String GetObjectName(Objects.objectsRow obj)
        {
            if (obj == null)
            {
                return "";
            }

            return obj.name;
        }

        /// <summary>
        /// Returns "" when no extended property row was found, so every description in the model is
        /// non-null even when the database has none.
        /// </summary>
        private static String GetObjectDescription(Objects.extended_propertiesRow prop)
        {
            if (prop == null)
            {
                return "";
            }

            return prop.value;
        }
    }
}
