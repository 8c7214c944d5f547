/*
 * Keeps the MS_Description extended property of each kind of SQL Server object in a DataSet, with
 * one typed table per kind, each built from column names by DescriptionsDataTable. Editable rows
 * derive from DescriptionRow, whose Levels gives the level type and name pairs that locate the
 * object for the extended property procedures. After the tables are loaded, RegisterEvents hooks
 * ColumnChanged. An edit of Description then passes through Description_Changed to
 * WriteDescription, which makes one stored procedure call on a new connection. The row's changes
 * are then accepted, so the next edit is measured against the text just written.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SQLDataDictionary.Models.Types;

namespace SQLDataDictionary.Models
{
    /// <summary>
    /// The MS_Description of each object of a database, one table a kind of object. Once
    /// RegisterEvents is called, an edited Description is written back to the database.
    /// </summary>
    public class Descriptions : DataSet, IDescriptionsModel
    {
        /// <summary>
        /// Stays null until RegisterEvents runs. Each write opens a new connection with it.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Each property holds the same instance the constructor adds to Tables. The private
        /// setters keep it from being replaced.
        /// </summary>
        public databasesDataTable databases { get; private set; }
        public tablesDataTable tables { get; private set; }
        public columnsDataTable columns { get; private set; }
        public indexesDataTable indexes { get; private set; }
        public proceduresDataTable procedures { get; private set; }
        public viewsDataTable views { get; private set; }
        public view_columnsDataTable view_columns { get; private set; }
        public objectsDataTable objects { get; private set; }
        public functionsDataTable functions { get; private set; }

        public Descriptions()
        {
            DataSetName = "Descriptions";
            Tables.Add(databases = new databasesDataTable());
            Tables.Add(tables = new tablesDataTable());
            Tables.Add(columns = new columnsDataTable());
            Tables.Add(indexes = new indexesDataTable());
            Tables.Add(procedures = new proceduresDataTable());
            Tables.Add(views = new viewsDataTable());
            Tables.Add(view_columns = new view_columnsDataTable());
            Tables.Add(objects = new objectsDataTable());
            Tables.Add(functions = new functionsDataTable());
        }

        /// <summary>
        /// From now on, a changed Description of an edited table is written to the database named
        /// by connectionString.
        /// </summary>
        public void RegisterEvents(string connectionString)
        {
            this.connectionString = connectionString;
            // objects is left out: its rows are plain DataRow, not DescriptionRow, so they have no
            // Levels to name the object by and edits there are never written.
            foreach (var table in new DataTable[] { databases, tables, columns, indexes, procedures, views, view_columns, functions })
            {
                table.ColumnChanged += Description_Changed;
            }
        }

        /// <summary>
        /// ColumnChanged rather than RowChanged, because DataTable swallows what a RowChanged
        /// handler throws, and a failed write must reach the editor.
        /// </summary>
        private void Description_Changed(object sender, DataColumnChangeEventArgs e)
        {
            // Each column change of a hooked table arrives here, but only Description leads to a
            // write. Edits of Schema, Table and the other name columns stay in memory.
            if (e.Column.ColumnName != "Description")
            {
                return;
            }
            // The cast holds because RegisterEvents hooks only tables whose rows derive from
            // DescriptionRow.
            var row = (DescriptionRow)e.Row;
            // Original is the text as last loaded or accepted, and ProposedValue is the new text;
            // as string turns DBNull into null. A row that was only added and never accepted has
            // no original version, and reading it throws.
            WriteDescription(row.Levels, row["Description", DataRowVersion.Original] as string, e.ProposedValue as string);
            // The written value becomes the original one, so the next edit of this row is compared
            // with what the database now holds.
            row.AcceptChanges();
        }

        /// <summary>
        /// Adds the MS_Description where there was none, drops it when emptied, changes it
        /// otherwise. levels holds the level type and name pairs, from level 0 down.
        /// </summary>
        private void WriteDescription(string[] levels, string original, string description)
        {
            // Null and empty count as the same, so changing null to "" writes nothing, and neither
            // does a value set to the text it already has.
            if (string.IsNullOrEmpty(original) && string.IsNullOrEmpty(description) || original == description)
            {
                return;
            }
            // Worked cases: original null and new "Order header" gives sp_addextendedproperty;
            // original "Order header" and new "" gives sp_dropextendedproperty; two different
            // non-empty texts give sp_updateextendedproperty.
            var procedure = string.IsNullOrEmpty(original) ? "sys.sp_addextendedproperty"
                : string.IsNullOrEmpty(description) ? "sys.sp_dropextendedproperty"
                : "sys.sp_updateextendedproperty";

            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(procedure, connection) { CommandType = CommandType.StoredProcedure })
            {
                command.Parameters.Add(new SqlParameter("@name", "MS_Description"));
                // A drop passes no @value; add and update pass the new text.
                if (!string.IsNullOrEmpty(description))
                {
                    command.Parameters.Add(new SqlParameter("@value", description));
                }
                // Levels holds type and name pairs, so i / 2 numbers the level. For a column, i =
                // 0, 2 and 4 give @level0, @level1 and @level2. The database row's empty Levels
                // adds no level parameters, so the property is set on the database itself.
                for (var i = 0; i < levels.Length; i += 2)
                {
                    command.Parameters.Add(new SqlParameter("@level" + i / 2 + "type", levels[i]));
                    command.Parameters.Add(new SqlParameter("@level" + i / 2 + "name", levels[i + 1]));
                }
                // The connection opens only after all parameters are set and closes when the using
                // block ends. If the call fails, the exception goes back through the Description
                // setter to the editor, and the row is left unaccepted.
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A table of one kind of object: string columns, but object_id an int and is_primary_key a
        /// bool.
        /// </summary>
        public abstract class DescriptionsDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// columnNames fixes the column order. Rows.Add with a value array, as in
            /// AddfunctionsRow, must follow that order.
            /// </summary>
            protected DescriptionsDataTable(string tableName, params string[] columnNames)
            {
                TableName = tableName;
                foreach (var name in columnNames)
                {
                    // Only these two names get another type. Every other column, Description
                    // included, holds strings.
                    Columns.Add(name, name == "object_id" ? typeof(int) : name == "is_primary_key" ? typeof(bool) : typeof(string));
                }
            }

            /// <summary>
            /// TypedTableBase asks for the row type. Each subclass's NewRowFromBuilder creates rows
            /// of that type.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }
        }

        /// <summary>
        /// A row whose Description can be edited; Levels names it for the extended property
        /// procedures.
        /// </summary>
        public abstract class DescriptionRow : DataRow
        {
            protected DescriptionRow(DataRowBuilder rb) : base(rb)
            {
            }

            public string Description
            {
                // as string turns DBNull, the stored form of a missing description, into null.
                get { return this["Description"] as string; }
                // null is stored as DBNull, since a DataRow field cannot hold null. On a hooked
                // table the set raises ColumnChanged and so writes to the database at once.
                set { this["Description"] = (object)value ?? DBNull.Value; }
            }

            /// <summary>
            /// Must hold an even count, a type then a name per level from level 0 down, because
            /// WriteDescription reads it in pairs.
            /// </summary>
            internal abstract string[] Levels { get; }
        }

        public class databasesDataTable : DescriptionsDataTable<databasesRow>
        {
            public databasesDataTable() : base("databases", "Database", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new databasesRow(builder); }
        }

        public class databasesRow : DescriptionRow
        {
            internal databasesRow(DataRowBuilder rb) : base(rb) { }
            /// <summary>
            /// No levels: the property belongs to the database itself.
            /// </summary>
            internal override string[] Levels { get { return new string[0]; } }
        }

        public class tablesDataTable : DescriptionsDataTable<tablesRow>
        {
            public tablesDataTable() : base("tables", "Schema", "Table", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new tablesRow(builder); }
        }

        public class tablesRow : DescriptionRow
        {
            internal tablesRow(DataRowBuilder rb) : base(rb) { }
            public string Schema { get { return (string)this["Schema"]; } }
            public string _Table { get { return (string)this["Table"]; } }
            /// <summary>
            /// Example: schema "dbo" and table "Orders" give LevelType.Schema, "dbo",
            /// LevelType.Table, "Orders", which are level 0 and level 1.
            /// </summary>
            internal override string[] Levels { get { return new[] { LevelType.Schema, Schema, LevelType.Table, _Table }; } }
        }

        public class columnsDataTable : DescriptionsDataTable<columnsRow>
        {
            public columnsDataTable() : base("columns", "Schema", "Table", "Column", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new columnsRow(builder); }
        }

        public class columnsRow : DescriptionRow
        {
            internal columnsRow(DataRowBuilder rb) : base(rb) { }
            internal override string[] Levels
            {
                // Three levels: schema, table, then the column as level 2.
                get { return new[] { LevelType.Schema, (string)this["Schema"], LevelType.Table, (string)this["Table"], LevelType.Column, (string)this["Column"] }; }
            }
        }

        public class indexesDataTable : DescriptionsDataTable<indexesRow>
        {
            /// <summary>
            /// is_primary_key is this table's one bool column; Levels reads it to choose the level
            /// type.
            /// </summary>
            public indexesDataTable() : base("indexes", "Schema", "Table", "Index", "is_primary_key", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new indexesRow(builder); }
        }

        /// <summary>
        /// A primary key's description belongs to its constraint, where the dictionary reads it.
        /// </summary>
        public class indexesRow : DescriptionRow
        {
            internal indexesRow(DataRowBuilder rb) : base(rb) { }
            internal override string[] Levels
            {
                get
                {
                    // A primary key is named at level 2 as a constraint and any other index as an
                    // index. This matches where indexesTableAdapter reads each description from.
                    return new[] { LevelType.Schema, (string)this["Schema"], LevelType.Table, (string)this["Table"],
                        (bool)this["is_primary_key"] ? LevelType.Constraint : LevelType.Index, (string)this["Index"] };
                }
            }
        }

        public class proceduresDataTable : DescriptionsDataTable<proceduresRow>
        {
            public proceduresDataTable() : base("procedures", "Schema", "Procedure", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new proceduresRow(builder); }
        }

        public class proceduresRow : DescriptionRow
        {
            internal proceduresRow(DataRowBuilder rb) : base(rb) { }
            public string Schema { get { return (string)this["Schema"]; } }
            public string Procedure { get { return (string)this["Procedure"]; } }
            internal override string[] Levels { get { return new[] { LevelType.Schema, Schema, LevelType.Procedure, Procedure }; } }
        }

        public class viewsDataTable : DescriptionsDataTable<viewsRow>
        {
            public viewsDataTable() : base("views", "Schema", "View", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new viewsRow(builder); }
        }

        public class viewsRow : DescriptionRow
        {
            internal viewsRow(DataRowBuilder rb) : base(rb) { }
            public string Schema { get { return (string)this["Schema"]; } }
            public string View { get { return (string)this["View"]; } }
            /// <summary>
            /// Same shape as tables, with View as the level 1 type.
            /// </summary>
            internal override string[] Levels { get { return new[] { LevelType.Schema, Schema, LevelType.View, View }; } }
        }

        public class view_columnsDataTable : DescriptionsDataTable<view_columnsRow>
        {
            public view_columnsDataTable() : base("view_columns", "Schema", "View", "Column", "Description") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new view_columnsRow(builder); }
        }

        public class view_columnsRow : DescriptionRow
        {
            internal view_columnsRow(DataRowBuilder rb) : base(rb) { }
            internal override string[] Levels
            {
                // Like columnsRow, but the level 1 type is View.
                get { return new[] { LevelType.Schema, (string)this["Schema"], LevelType.View, (string)this["View"], LevelType.Column, (string)this["Column"] }; }
            }
        }

        /// <summary>
        /// Every user object; the functions table is built from it.
        /// </summary>
        public class objectsDataTable : DescriptionsDataTable<objectsRow>
        {
            /// <summary>
            /// object_id is an int and every other column is a string; type holds the object's type
            /// code.
            /// </summary>
            public objectsDataTable() : base("objects", "object_id", "Schema", "name", "Description", "type") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new objectsRow(builder); }
        }

        /// <summary>
        /// objectsRow has no Levels and no Description setter. Its table is never hooked, so
        /// nothing done to it reaches the database.
        /// </summary>
        public class objectsRow : DataRow
        {
            internal objectsRow(DataRowBuilder rb) : base(rb) { }
            public int object_id { get { return (int)this["object_id"]; } }
            public string Schema { get { return (string)this["Schema"]; } }
            public string name { get { return (string)this["name"]; } }
            public string Description { get { return this["Description"] as string; } }
            public string type { get { return (string)this["type"]; } }
        }

        public class functionsDataTable : DescriptionsDataTable<functionsRow>
        {
            /// <summary>
            /// The same columns as objects, with Function for name and Type for type, so an objects
            /// row's values fit here in the same order.
            /// </summary>
            public functionsDataTable() : base("functions", "object_id", "Schema", "Function", "Description", "Type") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new functionsRow(builder); }

            public functionsRow AddfunctionsRow(int object_id, string Schema, string Function, string Description, string Type)
            {
                // Values go in column order: object_id, Schema, Function, Description, Type.
                // Rows.Add builds the row through NewRowFromBuilder, so the cast to functionsRow
                // holds; a null Description is stored as DBNull and reads back as null.
                return (functionsRow)Rows.Add(object_id, Schema, Function, Description, Type);
            }
        }

        public class functionsRow : DescriptionRow
        {
            internal functionsRow(DataRowBuilder rb) : base(rb) { }
            public string Schema { get { return (string)this["Schema"]; } }
            public string Function { get { return (string)this["Function"]; } }
            /// <summary>
            /// Functions are named at level 1 with the Function level type.
            /// </summary>
            internal override string[] Levels { get { return new[] { LevelType.Schema, Schema, LevelType.Function, Function }; } }
        }
    }
}
