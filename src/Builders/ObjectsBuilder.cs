/*
 * Reads a SQL Server database's catalog into the typed Objects data set, filling one table adapter
 * at a time over a single connection. It then drops the objects the settings filter out, probes
 * procedures and functions for the shape of their result sets, can measure index density, and
 * parses module text for parameter default values. GetObjects runs every stage in a fixed order.
 * The filtering step needs schemas, objects, views, tables, foreign key columns and dependencies
 * already filled, and the probing and parsing steps need the parameters and types rows. Progress
 * is reported through StatusUpdate before each stage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SQLDataDictionary.Containers;
using SQLDataDictionary.Core.Util;
using SQLDataDictionary.Models;
using SQLDataDictionary.Models.ObjectsTableAdapters;
using SQLDataDictionary.Models.Types;
using TSQL;
using TSQL.Tokens;

namespace SQLDataDictionary.Builders
{
	/// <summary>
	/// Holds only the settings it was given, and each GetObjects call builds and returns a new
	/// Objects instance, so a builder can be reused.
	/// </summary>
	public class ObjectsBuilder : IStatusNotifier
	{
		public event EventHandler<StatusUpdateEventArgs> StatusUpdate;
		/// <summary>
		/// The null-conditional invoke drops status messages when no handler is subscribed.
		/// </summary>
		private void OnStatusUpdate(string status)
		{
			StatusUpdate?.Invoke(this, new StatusUpdateEventArgs(status));
		}

		private ObjectsBuilderSettings settings;

		public ObjectsBuilder(ObjectsBuilderSettings settings)
		{
			this.settings = settings;
		}

		public Objects GetObjects()
		{
			var db = new Objects();

			// The adapters get this connection while it is still closed; a data adapter's Fill
			// opens a closed connection itself and closes it again afterwards, so the connection
			// is opened explicitly only before the command stage further down.
			using (var conn = new SqlConnection(settings.ConnectionString))
			{
				// Parsed only so the status message can name the database and the server.
				var csb = new SqlConnectionStringBuilder(settings.ConnectionString);

				OnStatusUpdate("Reading database definition from " + csb.InitialCatalog + " on " + csb.DataSource);

				var databaseAdapter = new current_databaseTableAdapter();
				databaseAdapter.Connection = conn;
				databaseAdapter
					.Fill(db.current_database);

				OnStatusUpdate("Reading schema definitions");

				var schemaAdapter = new schemasTableAdapter();
				schemaAdapter.Connection = conn;
				schemaAdapter
					.Fill(db.schemas);

				OnStatusUpdate("Reading database object definitions");

				var objectsAdapter = new objectsTableAdapter();
				objectsAdapter.Connection = conn;
				objectsAdapter
					.Fill(db.objects);

				OnStatusUpdate("Reading table definitions");

				var tablesAdapter = new tablesTableAdapter();
				tablesAdapter.Connection = conn;
				tablesAdapter
					.Fill(db.tables);

				// When IncludeViews is false, db.views stays empty, and the later view deletion
				// simply finds no rows.
				if (settings.IncludeViews)
				{
					OnStatusUpdate("Reading view definitions");

					var viewsAdapter = new viewsTableAdapter();
					viewsAdapter.Connection = conn;
					viewsAdapter
						.Fill(db.views);
				}

				OnStatusUpdate("Reading custom data type definitions");

				var typesAdapter = new typesTableAdapter();
				typesAdapter.Connection = conn;
				typesAdapter
					.Fill(db.types);

				OnStatusUpdate("Reading table column definitions");

				var columnsAdapter = new columnsTableAdapter();
				columnsAdapter.Connection = conn;
				columnsAdapter
					.Fill(db.columns);

				OnStatusUpdate("Reading column constraint definitions");

				var defaultConstraintsAdapter = new default_constraintsTableAdapter();
				defaultConstraintsAdapter.Connection = conn;
				defaultConstraintsAdapter
					.Fill(db.default_constraints);

				// SQL Server adds extra parenthesis for some reason.
				foreach (Objects.default_constraintsRow defaultConstraint in db.default_constraints)
				{
					// A definition such as ((0)) becomes 0. A pair is stripped only when the first
					// parenthesis closes at the end, so ((1)+(2)) becomes (1)+(2).
					if (defaultConstraint.definition.Length > 0 && defaultConstraint.definition.StartsWith("("))
					{
						var definition = defaultConstraint.definition;
						// The Aggregate tracks parenthesis depth across the inner text, and once
						// depth goes negative it stays negative. For "((0))" the inner "(0)" ends
						// at depth 0, so the outer pair is stripped; the inner "0" then also ends
						// at 0, giving "0". For "(1)+(2)" the inner "1)+(2" drops to -1 at the
						// first ')' and stays there, so nothing is stripped.
						while (definition.StartsWith("(") && definition.EndsWith(")") &&
							definition.Substring(1, definition.Length - 2).Aggregate(0, (depth, c) => depth < 0 ? depth : depth + (c == '(' ? 1 : c == ')' ? -1 : 0)) == 0)
							definition = definition.Substring(1, definition.Length - 2);

						// Writes the stripped text back only for rows that started with '('; other
						// definitions are left as read.
						defaultConstraint.definition = definition;
					}
				}

				// Marks the rewritten rows Unchanged, so the data set holds no pending
				// modifications after this cleanup, just as after a plain Fill.
				db.default_constraints.AcceptChanges();

				OnStatusUpdate("Reading extended properties");

				var extendedPropertiesAdapter = new extended_propertiesTableAdapter();
				extendedPropertiesAdapter.Connection = conn;
				extendedPropertiesAdapter
					.Fill(db.extended_properties);

				// With IncludeReferences off, foreign_keys and foreign_key_columns stay empty, and
				// the foreign key deletion during filtering has nothing to act on.
				if (settings.IncludeReferences)
				{
					OnStatusUpdate("Reading foreign key definitions");

					var foreignKeysAdapter = new foreign_keysTableAdapter();
					foreignKeysAdapter.Connection = conn;
					foreignKeysAdapter
						.Fill(db.foreign_keys);

					OnStatusUpdate("Reading foreign key column definitions");

					var foreignKeyColumnsAdapter = new foreign_key_columnsTableAdapter();
					foreignKeyColumnsAdapter.Connection = conn;
					foreignKeyColumnsAdapter
						.Fill(db.foreign_key_columns);
				}

				OnStatusUpdate("Reading index definitions");

				var indexesAdapter = new indexesTableAdapter();
				indexesAdapter.Connection = conn;
				indexesAdapter
					.Fill(db.indexes);

				OnStatusUpdate("Reading index column definitions");

				var indexColumnsAdapter = new index_columnsTableAdapter();
				indexColumnsAdapter.Connection = conn;
				indexColumnsAdapter
					.Fill(db.index_columns);

				// With IncludeUsedBy off, sql_dependencies stays empty, and the dependency
				// deletion during filtering has nothing to act on.
				if (settings.IncludeUsedBy)
				{
					OnStatusUpdate("Reading object dependencies");

					var dependenciesAdapter = new sql_dependenciesTableAdapter();
					dependenciesAdapter.Connection = conn;
					dependenciesAdapter
						.Fill(db.sql_dependencies);
				}

				OnStatusUpdate("Reading key constraint definitions");

				var keyConstraintsAdapter = new key_constraintsTableAdapter();
				keyConstraintsAdapter.Connection = conn;
				keyConstraintsAdapter
					.Fill(db.key_constraints);

				if (settings.IncludeTriggers)
				{
					OnStatusUpdate("Reading trigger definitions");

					var triggersAdapter = new triggersTableAdapter();
					triggersAdapter.Connection = conn;
					triggersAdapter
						.Fill(db.triggers);
				}

				OnStatusUpdate("Reading parameter definitions");

				var parametersAdapter = new parametersTableAdapter();
				parametersAdapter.Connection = conn;
				parametersAdapter
					.Fill(db.parameters);

				// Build a set of IDs to filter out
				var needToRemoveIds = new Dictionary<int, Objects.objectsRow>();

				// Set the list of items to only include if specified?
				if (settings.OnlyObjects != null && settings.OnlyObjects.Length > 0)
				{
					// Dictionary of items to include
					var lookup = settings.OnlyObjects.ToDictionary(t => new FilterEntry { Schema = t.Schema, Name = t.Name });

					// Figure out which objects to remove
					(from schema in db.schemas.Cast<Objects.schemasRow>()
					join dbObject in db.objects.Cast<Objects.objectsRow>() on schema.schema_id equals dbObject.schema_id
					select new { schema, dbObject })
					.Where(a => a.dbObject.type.ParseAsObjectType() == ObjectType.Table ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.View ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.StoredProcedure ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.CLRStoredProcedure ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.ExtendedStoredProcedure ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.ScalarFunction ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.TableValuedFunction ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.CLRScalarFunction ||
						a.dbObject.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction)
					.Where(a => !lookup.ContainsKey(new FilterEntry { Schema = a.schema.name, Name = a.dbObject.name }))
					.Where(a => !needToRemoveIds.ContainsKey(a.dbObject.object_id))
					.Select(a => a.dbObject)
					.ToList().ForEach(o => needToRemoveIds.Add(o.object_id, o));
				}

				// Set list of items to exclude
				if (settings.ExcludeObjects != null)
				{
					// Figure out which objects to remove
					var objectsWithSchemas = from dbObject in db.objects.Cast<Objects.objectsRow>()
							join schema in db.schemas.Cast<Objects.schemasRow>() on dbObject.schema_id equals schema.schema_id
							select new { dbObject, schema };

					(from a in objectsWithSchemas
					from exclude in settings.ExcludeObjects
					select new { a, exclude })
					.Where(a => (a.a.schema.name == a.exclude.Schema || string.IsNullOrEmpty(a.exclude.Schema)) &&
						(a.a.dbObject.name == a.exclude.Name || string.IsNullOrEmpty(a.exclude.Name)) &&
						(!string.IsNullOrEmpty(a.exclude.Schema) || !string.IsNullOrEmpty(a.exclude.Name)))
					.Where(a => !needToRemoveIds.ContainsKey(a.a.dbObject.object_id))
					.Select(a => a.a.dbObject)
					.Distinct()
					.ToList().ForEach(o => needToRemoveIds.Add(o.object_id, o));
				}

				// Other filters

				if (settings.IncludeProcedures == false)
				{
					(from dbObject in db.objects.Where(dbObject =>
						(dbObject.type.ParseAsObjectType() == ObjectType.StoredProcedure ||
						dbObject.type.ParseAsObjectType() == ObjectType.CLRStoredProcedure ||
						dbObject.type.ParseAsObjectType() == ObjectType.ExtendedStoredProcedure) && 
						!needToRemoveIds.ContainsKey(dbObject.object_id)
						) select dbObject).ToList().ForEach(o => needToRemoveIds.Add(o.object_id, o));
				}

				// Each filter skips IDs already in needToRemoveIds because Dictionary.Add throws
				// on a duplicate key. Each query is materialized with ToList before any Add, and
				// each objects row appears once per query, so the check against the earlier set is
				// enough.
				if (settings.IncludeFunctions == false)
				{
					(from dbObject in db.objects.Where(dbObject =>
						(dbObject.type.ParseAsObjectType() == ObjectType.ScalarFunction ||
						dbObject.type.ParseAsObjectType() == ObjectType.TableValuedFunction ||
						dbObject.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction ||
						dbObject.type.ParseAsObjectType() == ObjectType.CLRScalarFunction ||
						dbObject.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction) &&
						!needToRemoveIds.ContainsKey(dbObject.object_id)
						) select dbObject).ToList().ForEach(o => needToRemoveIds.Add(o.object_id, o));
				}

				// Only direct children are added here, meaning objects whose parent_object_id is
				// already in the set. The query is materialized before any Add, so children of
				// those newly added children are not picked up. The dependent rows in the other
				// tables are then deleted by object ID.
				if (needToRemoveIds.Count > 0)
				{
					// Add dependent objects
					(from childObject in db.objects.Cast<Objects.objectsRow>()
					where needToRemoveIds.ContainsKey(childObject.parent_object_id) &&
						  !needToRemoveIds.ContainsKey(childObject.object_id)
					select childObject).ToList().ForEach(o => needToRemoveIds.Add(o.object_id, o));

					(from dependency in db.sql_dependencies.Cast<Objects.sql_dependenciesRow>()
					where needToRemoveIds.ContainsKey(dependency.object_id) ||
						  needToRemoveIds.ContainsKey(dependency.referenced_major_id)
					select dependency).ToList().ForEach(d => d.Delete());

					(from view in db.views.Cast<Objects.viewsRow>()
					where needToRemoveIds.ContainsKey(view.object_id)
					select view).ToList().ForEach(v => v.Delete());

					(from foreign_key in db.foreign_key_columns.Cast<Objects.foreign_key_columnsRow>()
					where needToRemoveIds.ContainsKey(foreign_key.parent_object_id) ||
						  needToRemoveIds.ContainsKey(foreign_key.referenced_object_id)
					select foreign_key).ToList().ForEach(fk => fk.Delete());

					(from table in db.tables.Cast<Objects.tablesRow>()
					where needToRemoveIds.ContainsKey(table.object_id)
					select table).ToList().ForEach(t => t.Delete());

					// The objects rows themselves are deleted last, after the rows in the other
					// tables that refer to them.
					needToRemoveIds.Values.ToList().ForEach(v => v.Delete());

					// AcceptChanges removes the rows marked Deleted from each table. Without it
					// they would stay in the tables, and reading their fields throws
					// DeletedRowInaccessibleException.
					db.sql_dependencies.AcceptChanges();
					db.views.AcceptChanges();
					db.foreign_key_columns.AcceptChanges();
					db.tables.AcceptChanges();
					db.objects.AcceptChanges();
				}

				// Open the connection - needed for the schema return value
				if (conn.State != ConnectionState.Open)
				{
					// Unlike Fill, SqlCommand.ExecuteReader and ExecuteScalar need an open
					// connection, and it stays open for all the commands that follow.
					conn.Open();
				}

				// Attempt to populate return schema information for stored procedures
				OnStatusUpdate("Reading procedure return schema");

				(from schema in db.schemas.Cast<Objects.schemasRow>()
				join dbObject in db.objects.Cast<Objects.objectsRow>() on schema.schema_id equals dbObject.schema_id
				select new { schema, dbObject })
				.Where(a => a.dbObject.type.ParseAsObjectType() == ObjectType.StoredProcedure ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.CLRStoredProcedure ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.ExtendedStoredProcedure)
				.Select(a => new { ProcName = a.dbObject.name, object_id = a.dbObject.object_id, SchemaName = a.schema.name })
				.ToList().ForEach(procedure =>
				{
					// A SqlException from one procedure is swallowed, so that procedure only gets
					// no SchemaTable rows and the loop moves on to the next one.
					try
					{
						// Closing brackets are doubled for quoting, so a schema dbo and a name a]b
						// give [dbo].[a]]b].
						using (var command = new SqlCommand(string.Format("[{0}].[{1}]", procedure.SchemaName.Replace("]", "]]"), procedure.ProcName.Replace("]", "]]")), conn))
						{
							// The call is sent by name, with each parameter bound to DBNull. The
							// join with types is an inner join, so a parameter whose system and
							// user type pair has no types row is not bound.
							command.CommandType = CommandType.StoredProcedure;

							(from parameter in db.parameters.FindByobject_id(procedure.object_id).Cast<Objects.parametersRow>()
							join dataType in db.types.Cast<Objects.typesRow>()
							  on new { parameter.system_type_id, parameter.user_type_id } equals new { dataType.system_type_id, dataType.user_type_id }
							orderby parameter.parameter_id
							select new { parameter, dataType })
							.ToList()
							.ForEach(d =>
							{
								command.Parameters.AddWithValue(d.parameter.name, DBNull.Value);
							});

							// SchemaOnly returns column metadata for each result set, and the
							// do/while visits every result set the reader reports.
							using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
							{
								// Result sets are numbered from 1, and count also advances when
								// GetSchemaTable returns null. With three result sets where the
								// second has no columns, the rows are tagged 1 and 3.
								var count = 1;

								do
								{
									var schemaTable = reader.GetSchemaTable();
									if (schemaTable != null)
									{
										foreach (DataRow dataRow in schemaTable.Rows)
										{
											var schemaTableRow = db.SchemaTable.NewSchemaTableRow();
											schemaTableRow.object_id = procedure.object_id;
											schemaTableRow.ResultSet = count;

											foreach (DataColumn dataColumn in schemaTable.Columns)
											{
												// Copies each schema-table column by name, so
												// db.SchemaTable must define every column name the
												// reader's schema table returns; indexing a DataRow
												// by an unknown name throws ArgumentException.
												schemaTableRow[dataColumn.ColumnName] = dataRow[dataColumn.ColumnName];
											}

											db.SchemaTable.AddSchemaTableRow(schemaTableRow);
										}
									}

									count++;
								}
								while (reader.NextResult());
							}
						}
					}
					catch (SqlException)
					{
					}
				});

				// Attempt to populate return schema information for functions
				OnStatusUpdate("Reading function return schema");

				(from schema in db.schemas.Cast<Objects.schemasRow>()
				join dbObject in db.objects.Cast<Objects.objectsRow>() on schema.schema_id equals dbObject.schema_id
				select new { schema, dbObject })
				.Where(a => a.dbObject.type.ParseAsObjectType() == ObjectType.ScalarFunction ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.TableValuedFunction ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.CLRScalarFunction ||
					a.dbObject.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction)
				.Select(a => new { Type = a.dbObject.type.ParseAsObjectType(), FunctionName = a.dbObject.name, object_id = a.dbObject.object_id, SchemaName = a.schema.name })
				.ToList().ForEach(function =>
				{
					// A SqlException here skips only this function, the same as for procedures.
					try
					{
						var commandText = "SELECT [{0}].[{1}](";
						// Table-valued functions have to be selected FROM, while scalar functions
						// are called inside the select list. For a schema s, function f and
						// parameters @a and @b, the text becomes "SELECT * FROM [s].[f](@a, @b);"
						// or "SELECT [s].[f](@a, @b);".
						if (function.Type == ObjectType.TableValuedFunction ||
							function.Type == ObjectType.InlineTableValuedFunction ||
							function.Type == ObjectType.CLRTableValuedFunction)
						{
							commandText = "SELECT * FROM [{0}].[{1}](";
						}

						using (var command = new SqlCommand(string.Format(commandText, function.SchemaName.Replace("]", "]]"), function.FunctionName.Replace("]", "]]")), conn))
						{
							command.CommandType = CommandType.Text;

							(from parameter in db.parameters.FindByobject_id(function.object_id).Cast<Objects.parametersRow>()
							join dataType in db.types.Cast<Objects.typesRow>()
							  on new { parameter.system_type_id, parameter.user_type_id } equals new { dataType.system_type_id, dataType.user_type_id }
							orderby parameter.parameter_id
							select new { parameter, dataType })
							.ToList()
							.ForEach(d =>
							{
								// Parameters.Count serves as the position counter, because the
								// parameter is added only after its name is appended, so the comma
								// goes before every name but the first.
								if (command.Parameters.Count > 0)
									command.CommandText += ", ";

								command.CommandText += d.parameter.name;
								command.Parameters.AddWithValue(d.parameter.name, DBNull.Value);
							});
							// With no parameters the text closes as "SELECT [s].[f]();".
							command.CommandText += ");";

							using (var reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
							{
								var count = 1;

								do
								{
									var schemaTable = reader.GetSchemaTable();
									if (schemaTable != null)
									{
										foreach (DataRow dataRow in schemaTable.Rows)
										{
											var schemaTableRow = db.SchemaTable.NewSchemaTableRow();
											schemaTableRow.object_id = function.object_id;
											schemaTableRow.ResultSet = count;

											foreach (DataColumn dataColumn in schemaTable.Columns)
											{
												schemaTableRow[dataColumn.ColumnName] = dataRow[dataColumn.ColumnName];
											}

											db.SchemaTable.AddSchemaTableRow(schemaTableRow);
										}
									}

									count++;
								}
								while (reader.NextResult());
							}
						}
					}
					catch (SqlException)
					{
					}
				});

				if (settings.IncludeIndexSelectivity)
				{
					OnStatusUpdate("Calculating index selectivities");

					// Update all_density for each index, selects distinct rows for each column

					var tableIndexes = from schema in db.schemas.Cast<Objects.schemasRow>()
								 join table in db.tables.Cast<Objects.tablesRow>() on schema.schema_id equals table.schema_id
								 join index in db.indexes.Cast<Objects.indexesRow>()
									on table.object_id equals index.object_id
								 select new { schema, table, index };

					// Index types 0, 3, 5 and 6 are skipped, as are tables whose rows value is 0.
					// For an empty table, COUNT(*) below would be 0 and the division would fail.
					tableIndexes.Where(a => a.index.type != 0 &&
						a.index.type != 3 &&
						a.index.type != 5 &&
						a.index.type != 6 &&
						a.table.rows > 0)
					.OrderBy(a => a.schema.name).ThenBy(a => a.table.name).ThenBy(a => a.index.name)
					.Select(a => new { schema_name = a.schema.name, table_name = a.table.name, index = a.index })
					.ToList().ForEach(index =>
					{
						// Only key columns count here, because included columns are filtered out,
						// and they are ordered by key_ordinal.
						var keyColumns = from indexColumn in db.index_columns.FindByobject_idindex_id(index.index.object_id, index.index.index_id).Cast<Objects.index_columnsRow>()
									 join column in db.columns.FindByobject_id(index.index.object_id).Cast<Objects.columnsRow>()
									   on new { indexColumn.object_id, indexColumn.column_id } equals new { column.object_id, column.column_id }
									 where !indexColumn.is_included_column
									 select new { indexColumn, column };

						List<string> columns = keyColumns.OrderBy(a => a.indexColumn.key_ordinal)
										.Select(a => a.column.name).ToList();

						// An index with no key columns after the join keeps its all_density
						// unchanged.
						if (columns.Count > 0)
						{
							string columnsCsv = "";
							for (int i = 0; i < columns.Count; i++)
							{
								if (i > 0)
									columnsCsv += ", ";
								// Each name is bracketed with ']' doubled, so the columns Id and
								// a]b give "[Id], [a]]b]".
								columnsCsv += string.Format("[{0}]", columns[i].Replace("]", "]]"));
							}

							try
							{
								// all_density is computed as 1 divided by the number of distinct
								// key tuples, rounded to four decimals. With 4 distinct tuples the
								// result is 0.2500, and with 3 it is 0.3333.
								using (SqlCommand command = new SqlCommand(string.Format(@"
SELECT CAST((1.0 / COUNT(*)) AS numeric(18,4))
FROM
	(
		SELECT DISTINCT {0}
		FROM [{1}].[{2}] WITH (NOLOCK)
	) d;", columnsCsv, index.schema_name.Replace("]", "]]"), index.table_name.Replace("]", "]]")), conn))
								{
									// A numeric result comes back as a boxed decimal. On a
									// SqlException, such as a timeout, the index keeps the
									// all_density value it was read with.
									index.index.all_density = (decimal)command.ExecuteScalar();
								}
							}
							catch (SqlException)
							{
							}
						}
					});
				}

				OnStatusUpdate("Reading parameter defaults");

				// Selects the text of non-shipped SQL and CLR procedures and functions that have a
				// non-null definition, leaving out modules that carry the
				// microsoft_database_tools_support extended property, in schema and name order.
				using (var command = new SqlCommand(@"
SELECT
       o.[object_id], 
       o.[type], 
       m.[definition], 
       m.uses_quoted_identifier, 
       o.name, 
       s.name AS [schema_name]
FROM
	sys.sql_modules m
		INNER JOIN sys.objects o ON
			o.[object_id] = m.[object_id]
              INNER JOIN sys.schemas s ON
                     s.[schema_id] = o.[schema_id]
WHERE
	o.type_desc IN (
		'SQL_SCALAR_FUNCTION', 
		'CLR_SCALAR_FUNCTION',
		'SQL_TABLE_VALUED_FUNCTION',
		'SQL_INLINE_TABLE_VALUED_FUNCTION',
		'CLR_TABLE_VALUED_FUNCTION',
		'SQL_STORED_PROCEDURE', 
		'CLR_STORED_PROCEDURE') AND
	m.[definition] IS NOT NULL AND
	EXISTS
	(
		SELECT *
		FROM
			sys.objects o
		WHERE
			o.[object_id] = m.[object_id] AND
			o.is_ms_shipped = 0
	) AND
	NOT EXISTS
	(
		SELECT
			*
		FROM
			sys.extended_properties AS ep
		WHERE
			ep.major_id = m.[object_id] AND
			ep.minor_id = 0 AND
			ep.class = 1 AND
			ep.name = 'microsoft_database_tools_support'
	)
ORDER BY
       s.[name],
       o.[name];", conn))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						var object_id = (int)reader["object_id"];
						var type = reader["type"].ToString().ParseAsObjectType();
						var definition = reader["definition"].ToString().Trim();
						// Passed to the tokenizer, so double-quoted text is read according to the
						// module's own QUOTED_IDENTIFIER setting.
						var uses_quoted_identifier = (bool)reader["uses_quoted_identifier"];
						var name = reader["name"].ToString();
						var schemaName = reader["schema_name"].ToString();

						// Make sure the object definition wasn't filtered out before passing it to the parser.
						if (!needToRemoveIds.ContainsKey(object_id))
						{
							// Any exception from parsing, including index overruns on unexpected
							// token layouts, is reported for that module and the loop continues
							// with the next one.
							try
							{
								ParseAndSetParameterDefaults(db, object_id, definition, uses_quoted_identifier);
							}
							catch (Exception)
							{
								OnStatusUpdate("Failed to parse parameter default values for [" + schemaName + "].[" + name + "]");
							}
						}
					}
				}

				// db is disconnected data and stays usable after the connection is closed and
				// disposed.
				conn.Close();
				conn.Dispose();

				return db;
			}
		}

		/// <summary>
		/// The token after the first (or after CREATE OR ALTER) is expected to be the PROCEDURE or
		/// FUNCTION keyword, as in CREATE PROCEDURE. The name token is skipped, and then each
		/// parameter variable is paired with the token that follows its "=", with its sign when
		/// it is a signed number such as -1.
		/// </summary>
		private void ParseAndSetParameterDefaults(
			Objects objects,
			int objectId,
			string definition,
			bool useQuotedIdentifiers)
		{
			// Comment tokens are dropped, so a comment between parameters cannot break the
			// variable and '=' pairing.
			var lex = TSQLTokenizer.ParseTokens(definition, useQuotedIdentifiers, false)
				.Where(t => !(t is TSQLComment))
				.ToList();

			// Starts at index 1 to skip the leading CREATE or ALTER. For "CREATE OR ALTER
			// PROCEDURE", k is OR at index 1, i skips ALTER at index 2, k becomes PROCEDURE at
			// index 3, and i ends at 4.
			var i = 1;
			// If this token is not a keyword, k is null and reading its Keyword throws. The caller
			// catches that and reports it as a parse failure.
			var k = lex[i++] as TSQLKeyword;
			if (k.Keyword == TSQLKeywords.OR)
			{
				i++;
				k = lex[i++] as TSQLKeyword;
			}
			switch (k.Keyword)
			{
				case TSQLKeywords.PROCEDURE:
					{
						// Skips one name token. Any further name tokens, such as those of a
						// schema-qualified name, are passed over by the loop, which acts only on
						// variables and '='.
						i++;
						string parameterName = null;
						// && binds tighter than ||, so the loop runs while the token is not a
						// keyword or is a keyword other than WITH, FOR or AS. If none of those
						// keywords ever appears, lex[i] runs past the end and throws, which the
						// caller reports.
						while (!(lex[i] is TSQLKeyword) || (lex[i] as TSQLKeyword).Keyword != TSQLKeywords.WITH && (lex[i] as TSQLKeyword).Keyword != TSQLKeywords.FOR && (lex[i] as TSQLKeyword).Keyword != TSQLKeywords.AS)
						{
							if (lex[i] is TSQLVariable)
							{
								// The latest variable seen is the parameter that the next '='
								// applies to. For "@a int = -1, @b varchar(10) = NULL AS", @a gets
								// "-1" (the sign joined with the next token) and @b gets "NULL".
								parameterName = lex[i].Text;
							}
							else if (lex[i] is TSQLOperator && lex[i].Text == "=")
							{
								i++;
								var defaultValue = lex[i].Text;
								if (defaultValue == "-" || defaultValue == "+")
									defaultValue += lex[++i].Text;
								// A typed Find method returns null when no row matches the key, so
								// a parameter name missing from db.parameters makes this
								// assignment throw, and the caller reports it as a parse failure.
								objects.parameters.FindByobject_idname(objectId, parameterName).default_value = defaultValue;
							}
							i++;
						}
					}
					break;

				case TSQLKeywords.FUNCTION:
					{
						i++;
						string parameterName = null;
						// A function's parameter list is read up to RETURNS, so defaults written
						// after the return type are never reached.
						while (!(lex[i] is TSQLKeyword) || (lex[i] as TSQLKeyword).Keyword != TSQLKeywords.RETURNS)
						{
							if (lex[i] is TSQLVariable)
							{
								parameterName = lex[i].Text;
							}
							else if (lex[i] is TSQLOperator && lex[i].Text == "=")
							{
								i++;
								var defaultValue = lex[i].Text;
								if (defaultValue == "-" || defaultValue == "+")
									defaultValue += lex[++i].Text;
								objects.parameters.FindByobject_idname(objectId, parameterName).default_value = defaultValue;
							}
							i++;
						}
					}
					break;

				default:
					// Any keyword other than PROCEDURE or FUNCTION in this position ends up here,
					// and the caller reports it as a parse failure for that module.
					throw new Exception("Unhanded module type " + lex[i].Text);
			}
		}

		/// <summary>
		/// Used as the OnlyObjects dictionary key; default struct equality compares Schema and Name
		/// with ordinal string equality, so matching is exact and case-sensitive, and duplicate
		/// entries in OnlyObjects make ToDictionary throw.
		/// </summary>
		private struct FilterEntry
		{
			public string Schema;
			public string Name;
		}
	}
}
