/*
 * Checks the catalog model read from the sample SQL Server database by building it as the wizard
 * does. An ObjectsBuilder, set up from option flags, produces the object list, and a
 * DatabaseBuilder turns that list into a Database. Each fact calls Load, optionally with an
 * include list, an exclude list, a status collector or option names to switch off, then asserts
 * exact names, orders and values from the sample. The fixture comes from the SqlServer collection,
 * so xUnit does not run these tests in parallel with the other classes of that collection. The
 * theory at the end rewrites one stored procedure's definition and restores it in a finally block.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using SQLDataDictionary.Builders;
using SQLDataDictionary.Containers;
using Xunit;

namespace SQLDataDictionary.Tests
{
    /// <summary>
    /// The catalog model (ObjectsBuilder, then DatabaseBuilder, joined as the wizard joins them)
    /// read from the sample database.
    /// </summary>
    [Collection("SqlServer")]
    public class CatalogModelTests
    {
        /// <summary>
        /// Holds the connection string of the sample database; xUnit passes the shared collection
        /// fixture to the constructor.
        /// </summary>
        readonly SqlServerFixture fixture;

        public CatalogModelTests(SqlServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Loads the model as DictionaryWizard.LoadDatabaseUsingFormSettings does, with every
        /// option box checked except those named in off.
        /// </summary>
        Database Load(DatabaseObject[] onlyObjects = null, List<string> statuses = null, DatabaseObject[] excludeObjects = null, params string[] off)
        {
            // An option is on unless its name is in off. With no names passed, off is an empty
            // params array, so every flag is true. Sub-options also need their parent: passing
            // only "indexes" clears both IncludeIndexSelectivity and IncludeIndexes, while passing
            // only "selectivity" keeps indexes and drops just selectivity.
            bool on(string option) => !off.Contains(option);
            // Views, procedures and functions are always included, so the option names only
            // control the parts hung on objects. OnlyObjects and ExcludeObjects stay null unless
            // the caller passes lists.
            var objectsBuilder = new ObjectsBuilder(new ObjectsBuilderSettings
            {
                ConnectionString = fixture.ConnectionString,
                IncludeTriggers = on("triggers"),
                IncludeIndexSelectivity = on("indexes") && on("selectivity"),
                IncludeReferences = on("references"),
                IncludeUsedBy = on("usedBy"),
                IncludeViews = true,
                IncludeProcedures = true,
                IncludeFunctions = true,
                OnlyObjects = onlyObjects,
                ExcludeObjects = excludeObjects
            });
            // The handler is attached before GetObjects and LoadDatabase run, so every status this
            // ObjectsBuilder raises from then on lands in the caller's list.
            if (statuses != null)
                objectsBuilder.StatusUpdate += (s, e) => statuses.Add(e.Status);

            // The list from GetObjects goes straight to DatabaseBuilder. Its flags cover indexes,
            // row counts, used columns and referenced-by, and the last two again require their
            // parent option.
            return new DatabaseBuilder(new DatabaseBuilderSettings
            {
                IncludeIndexes = on("indexes"),
                IncludeRowCounts = on("rowCounts"),
                IncludeUsedColumns = on("usedBy") && on("usedColumns"),
                IncludeReferencedBy = on("references") && on("referencedBy")
            }, objectsBuilder.GetObjects()).LoadDatabase();
        }

        /// <summary>
        /// Finds the one item whose Name property equals name. The property is read by reflection,
        /// so the same helper works for tables, columns, indexes, usages and parameters. Single
        /// throws when no item or more than one item matches, which fails the test.
        /// </summary>
        static T Named<T>(IEnumerable<T> items, string name) where T : class
        {
            return items.Single(i => (string)i.GetType().GetProperty("Name").GetValue(i) == name);
        }

        /// <summary>
        /// Joins a usage's column names with commas and no spaces: CustomerID and Name give
        /// "CustomerID,Name", and an empty list gives an empty string.
        /// </summary>
        static string Columns(Usage usage)
        {
            return string.Join(",", usage.Columns);
        }

        [Fact]
        public void CreateJob_LoadsEveryObjectOfTheSample()
        {
            // With no arguments every option is on and nothing is filtered, so all five tables,
            // the view, both procedures and both functions are expected.
            var db = Load();

            Assert.Equal("Sample", db.Name);
            Assert.Equal("Sample shop database", db.Description);
            Assert.Equal("Order processing", db.Schemas.Single(s => s.Name == "Sales").Description);
            // Objects are expected sorted by schema, then by name: dbo comes before Sales, and
            // within Sales, OrderLines comes before Orders.
            Assert.Equal(new[] { "dbo.Customers", "dbo.Products", "Sales.OrderLines", "Sales.Orders", "Sales.Shipments" },
                db.Tables.Select(t => t.Schema + "." + t.Name));
            Assert.Equal(new[] { "Sales.OrderSummary" }, db.Views.Select(v => v.Schema + "." + v.Name));
            Assert.Equal(new[] { "dbo.GetCustomerOrders", "Sales.AddOrder" }, db.Procedures.Select(p => p.Schema + "." + p.Name));
            Assert.Equal(new[] { "dbo.OrderTotal", "Sales.CustomerOrders" }, db.Functions.Select(f => f.Schema + "." + f.Name));
            Assert.Equal("People who buy", Named(db.Tables, "Customers").Description);
        }

        [Fact]
        public void TableColumns_HaveTheirTypesKeysDefaultsAndDescriptions()
        {
            // Each fact calls Load again, so every fact reads the model fresh from the database.
            var tables = Load().Tables;
            var customers = Named(tables, "Customers").Columns;

            Assert.Equal(new[] { "CustomerID", "Name", "Email", "Phone", "Notes", "CreatedOn" }, customers.Select(c => c.Name));
            // nvarchar lengths are halved, (max) stays, the user type shows its base type.
            Assert.Equal(new[] { "int", "nvarchar(100)", "nvarchar(200)", "Phone(varchar(20))", "nvarchar(max)", "datetime" },
                customers.Select(c => c.DataType));
            Assert.Equal(new[] { true, false, false, false, false, false }, customers.Select(c => c.IsPrimaryKey));
            Assert.Equal(new[] { true, false, false, false, false, false }, customers.Select(c => c.IsIdentity));
            Assert.Equal(new[] { false, false, true, true, true, false }, customers.Select(c => c.IsNullable));
            Assert.Equal(new[] { "Customer key", "Full name", "", "", "", "" }, customers.Select(c => c.Description));
            // Defaults lose the parentheses SQL Server wraps them in.
            Assert.Equal(new[] { "", "", "", "", "", "getdate()" }, customers.Select(c => c.DefaultValue));

            // Products.Price checks that precision and scale are kept; Orders.Status checks that a
            // quoted character default keeps its quotes.
            var price = Named(Named(tables, "Products").Columns, "Price");
            Assert.Equal("decimal(10,2)", price.DataType);
            Assert.Equal("0", price.DefaultValue);
            Assert.Equal("'N'", Named(Named(tables, "Orders").Columns, "Status").DefaultValue);
            // A composite primary key marks both of its columns, and they are listed in table
            // column order.
            Assert.Equal(new[] { "OrderID", "LineNumber" },
                Named(tables, "OrderLines").Columns.Where(c => c.IsPrimaryKey).Select(c => c.Name));
        }

        [Fact]
        public void Tables_HaveIndexesReferencesTriggersAndRowCounts()
        {
            var tables = Load().Tables;
            var customers = Named(tables, "Customers");
            var orders = Named(tables, "Orders");

            // Row counts follow the table order asserted above: Customers 3, Products 4,
            // OrderLines 8, Orders 5, Shipments 2.
            Assert.Equal(new long?[] { 3, 4, 8, 5, 2 }, tables.Select(t => t.RowCount));

            var pk = Named(customers.Indexes, "PK_Customers");
            Assert.True(pk.IsPrimaryKey && pk.IsClustered && pk.IsUnique);
            Assert.Equal(new[] { "CustomerID" }, pk.Columns.Select(c => c.Name));
            // Both selectivities equal one over the table's row count. For three customers, 1/3
            // rounded to four places is 0.3333; for four products, 1/4 is 0.25.
            Assert.Equal(0.3333, pk.Selectivity);
            var email = Named(customers.Indexes, "UX_Customers_Email");
            Assert.True(email.IsUnique && !email.IsClustered && !email.IsPrimaryKey);
            var name = Named(Named(tables, "Products").Indexes, "IX_Products_Name");
            Assert.Equal(new[] { "Name" }, name.Columns.Select(c => c.Name));
            Assert.Equal(new[] { "Price" }, name.IncludedColumns);
            Assert.Equal(0.25, name.Selectivity);
            // Key positions are the key ordinals, from 1.
            Assert.Equal(new[] { "OrderID 1", "LineNumber 2" },
                Named(Named(tables, "OrderLines").Indexes, "PK_OrderLines").Columns.Select(c => c.Name + " " + c.Position));
            Assert.Equal("Finds orders by customer", Named(orders.Indexes, "IX_Orders_CustomerID").Description);

            // Assert.Single checks that Orders has exactly one outgoing foreign key and returns
            // it. The same key must also show from the other side, in Customers.ReferencedBy.
            var toCustomers = Assert.Single(orders.References);
            Assert.Equal("FK_Orders_Customers", toCustomers.Name);
            Assert.Equal("dbo.Customers", toCustomers.ReferencedSchema + "." + toCustomers.ReferencedTable);
            var fromOrders = Assert.Single(customers.ReferencedBy);
            Assert.Equal("FK_Orders_Customers", fromOrders.Name);
            Assert.Equal("Sales.Orders", fromOrders.Schema + "." + fromOrders.Table);
            // The two-column key gives one reference with both column pairs.
            var shipment = Assert.Single(Named(tables, "Shipments").References);
            Assert.Equal("OrderLines", shipment.ReferencedTable);
            // The column pairs come back in name order, LineNumber before OrderID, which is not
            // the key ordinal order shown for PK_OrderLines.
            Assert.Equal(new[] { "LineNumber=LineNumber", "OrderID=OrderID" }, shipment.Columns.Select(c => c.Column + "=" + c.ReferencedColumn));
            Assert.Equal(new[] { "FK_OrderLines_Orders", "FK_OrderLines_Products" }, Named(tables, "OrderLines").References.Select(r => r.Name));
            Assert.Equal(new[] { "FK_Shipments_OrderLines" }, Named(tables, "OrderLines").ReferencedBy.Select(r => r.Name));

            var trigger = Assert.Single(orders.Triggers);
            Assert.Equal("trOrders_Status", trigger.Name);
            Assert.Equal("Keeps status valid", trigger.Description);
            // The trigger fires after insert and update only, so IsDelete and IsInsteadOf must
            // both be false.
            Assert.True(trigger.IsInsert && trigger.IsUpdate && !trigger.IsDelete && !trigger.IsInsteadOf);
        }

        [Fact]
        public void ViewsAndUsages_NameTheObjectsAndColumnsUsed()
        {
            var db = Load();
            var view = Named(db.Views, "OrderSummary");

            Assert.Equal("One row per order", view.Description);
            // View columns carry their own data types and descriptions, just as table columns do.
            Assert.Equal(new[] { "OrderID int", "CustomerName nvarchar(100)", "OrderDate datetime", "LineCount int" },
                view.Columns.Select(c => c.Name + " " + c.DataType));
            Assert.Equal("Name of the customer", Named(view.Columns, "CustomerName").Description);
            // Each usage gives the object type, schema, name and the sorted columns the view reads
            // from that object; OrderLines contributes only OrderID.
            Assert.Equal(new[] { "Table dbo.Customers CustomerID,Name", "Table Sales.OrderLines OrderID", "Table Sales.Orders CustomerID,OrderDate,OrderID" },
                view.Uses.Select(u => u.Type + " " + u.Schema + "." + u.Name + " " + Columns(u)));

            var ordersUsedBy = Named(db.Tables, "Orders").UsedBy;
            // UsedBy is expected ordered by type, then schema, then name, so the dbo procedure
            // comes before the Sales one.
            Assert.Equal(new[] { "Function CustomerOrders", "Procedure GetCustomerOrders", "Procedure AddOrder", "View OrderSummary" },
                ordersUsedBy.Select(u => u.Type + " " + u.Name));
            Assert.Equal("CustomerID,OrderDate,OrderID,Status", Columns(Named(ordersUsedBy, "GetCustomerOrders")));
            Assert.Equal(new[] { "Table Sales.Orders CustomerID,OrderDate,OrderID,Status" },
                Named(db.Procedures, "GetCustomerOrders").Uses.Select(u => u.Type + " " + u.Schema + "." + u.Name + " " + Columns(u)));
            // This order is not alphabetical: Products is expected before OrderLines.
            Assert.Equal(new[] { "Products", "OrderLines" }, Named(db.Functions, "OrderTotal").Uses.Select(u => u.Name));
        }

        [Fact]
        public void ProceduresAndFunctions_HaveParametersWithParsedDefaultsAndResults()
        {
            var db = Load();
            var proc = Named(db.Procedures, "GetCustomerOrders");

            Assert.Equal("Orders of one customer", proc.Description);
            // The format prints nothing after "=" when a parameter has no default. NULL and 'N'
            // are the defaults as written in the module text, with quotes kept.
            Assert.Equal(new[] { "@CustomerID int =", "@Since datetime =NULL", "@Status char(1) ='N'", "@OrderCount int =" },
                proc.Parameters.Select(p => p.Name + " " + p.DataType + " =" + p.DefaultValue));
            // Only @OrderCount is an output parameter.
            Assert.Equal(new[] { false, false, false, true }, proc.Parameters.Select(p => p.IsOutput));
            Assert.Equal("Whose orders", proc.Parameters[0].Description);
            var result = Assert.Single(proc.Results);
            Assert.Equal(new[] { "OrderID int", "OrderDate datetime", "Status char(1)" }, result.Columns.Select(c => c.Name + " " + c.DataType));
            // AddOrder returns no result set, so its Results list is expected empty.
            Assert.Empty(Named(db.Procedures, "AddOrder").Results);

            var scalar = Named(db.Functions, "OrderTotal");
            Assert.Equal("Total of an order", scalar.Description);
            Assert.False(scalar.IsTableValued);
            Assert.Equal(new[] { "@OrderID int" }, scalar.Parameters.Select(p => p.Name + " " + p.DataType));
            // A scalar function is expected to have a single result with a single column, whose
            // data type is the return type.
            Assert.Equal("decimal(18,2)", Assert.Single(Assert.Single(scalar.Results).Columns).DataType);

            var inline = Named(db.Functions, "CustomerOrders");
            // An inline table-valued function is expected to set both flags, not only
            // IsInlineTableValued.
            Assert.True(inline.IsTableValued && inline.IsInlineTableValued);
            Assert.Equal(new[] { "@CustomerID int =", "@Status char(1) ='N'" }, inline.Parameters.Select(p => p.Name + " " + p.DataType + " =" + p.DefaultValue));
            Assert.Equal(new[] { "OrderID int", "OrderDate datetime" }, Assert.Single(inline.Results).Columns.Select(c => c.Name + " " + c.DataType));
        }

        [Fact]
        public void OnlyObjects_DropsTheOthersAndWhatHangsOnThem()
        {
            // Only the listed objects are kept. The procedure is matched by schema and name, just
            // as the tables are.
            var db = Load(new[]
            {
                new DatabaseObject { Schema = "dbo", Name = "Customers" },
                new DatabaseObject { Schema = "Sales", Name = "Orders" },
                new DatabaseObject { Schema = "dbo", Name = "GetCustomerOrders" }
            });

            // The view and both functions are dropped because they are not listed.
            Assert.Equal(new[] { "Customers", "Orders" }, db.Tables.Select(t => t.Name));
            Assert.Empty(db.Views);
            Assert.Equal(new[] { "GetCustomerOrders" }, db.Procedures.Select(p => p.Name));
            Assert.Empty(db.Functions);

            var orders = Named(db.Tables, "Orders");
            // OrderLines is gone, and so is its key to Orders; the kept key to Customers stays.
            Assert.Empty(orders.ReferencedBy);
            Assert.Equal(new[] { "FK_Orders_Customers" }, orders.References.Select(r => r.Name));
            Assert.Equal(new[] { "FK_Orders_Customers" }, Named(db.Tables, "Customers").ReferencedBy.Select(r => r.Name));
            // Usages are filtered too. Orders keeps only the listed procedure, and Customers,
            // which only unlisted objects used, ends up with an empty UsedBy.
            Assert.Equal(new[] { "GetCustomerOrders" }, orders.UsedBy.Select(u => u.Name));
            Assert.Empty(Named(db.Tables, "Customers").UsedBy);
            // The trigger belongs to a kept table, so it stays even though it is not listed.
            Assert.Equal("trOrders_Status", Assert.Single(orders.Triggers).Name);
            // Parameter defaults are still parsed for the kept procedure.
            Assert.Equal("'N'", Named(db.Procedures[0].Parameters, "@Status").DefaultValue);
        }

        [Fact]
        public void ExcludeObjects_DropsAnObjectThatTwoEntriesMatch()
        {
            // The first entry has no Name and is expected to exclude the whole Sales schema. The
            // second matches Sales.Orders again, and that object must be dropped once, without
            // error.
            var db = Load(null, null, new[]
            {
                new DatabaseObject { Schema = "Sales" },
                new DatabaseObject { Schema = "Sales", Name = "Orders" }
            });

            // Only dbo objects remain: two tables, GetCustomerOrders and OrderTotal. The view is
            // empty because the only view lives in Sales.
            Assert.Equal(new[] { "Customers", "Products" }, db.Tables.Select(t => t.Name));
            Assert.Empty(db.Views);
            Assert.Equal(new[] { "GetCustomerOrders" }, db.Procedures.Select(p => p.Name));
            Assert.Equal(new[] { "OrderTotal" }, db.Functions.Select(f => f.Name));
        }

        [Fact]
        public void OptionsLeftOff_LeaveTheirPartsEmpty()
        {
            // The positional nulls fill onlyObjects, statuses and excludeObjects, so the strings
            // after them bind to the params array off.
            var db = Load(null, null, null, "indexes", "triggers", "references", "usedBy", "rowCounts");

            Assert.Equal(5, db.Tables.Count);
            Assert.All(db.Tables, t =>
            {
                Assert.Empty(t.Indexes);
                Assert.Empty(t.Triggers);
                Assert.Empty(t.References);
                Assert.Empty(t.ReferencedBy);
                Assert.Empty(t.UsedBy);
                Assert.Null(t.RowCount);
            });
            // With usedBy off, the forward Uses lists of views and procedures are empty as well.
            Assert.Empty(Named(db.Views, "OrderSummary").Uses);
            Assert.Empty(Named(db.Procedures, "GetCustomerOrders").Uses);

            // The sub-options: selectivity, referenced-by and used columns each off on their own.
            db = Load(null, null, null, "selectivity", "referencedBy", "usedColumns");
            // Turning a sub-option off alone keeps its parent. Indexes and references are still
            // read; only selectivity, referenced-by and usage columns are missing.
            var customers = Named(db.Tables, "Customers");
            Assert.NotEmpty(customers.Indexes);
            // A missing selectivity is null, not zero.
            Assert.All(customers.Indexes, i => Assert.Null(i.Selectivity));
            Assert.Empty(customers.ReferencedBy);
            Assert.NotEmpty(Named(db.Tables, "Orders").References);
            var usage = Named(customers.UsedBy, "OrderSummary");
            Assert.Empty(usage.Columns);
        }
    
        [Theory]
        // SQL Server keeps a module's text as written, so CREATE OR ALTER reaches the parser.
        [InlineData("CREATE OR ALTER PROCEDURE", 0, "'N'")]
        // A module type the parser does not handle is reported, and the other modules are still read.
        [InlineData("CREATE VIEW", 1, "")]
        public void ModuleHeaders_AreParsedOrReportedAndTheRestGoesOn(string header, int failures, string statusDefault)
        {
            using (var conn = new SqlConnection(fixture.ConnectionString))
            {
                conn.Open();
                // The original definition is read by object name so it can be written back
                // afterwards.
                var select = new SqlCommand("SELECT m.[definition] FROM sys.sql_modules m INNER JOIN sys.objects o ON o.[object_id] = m.[object_id] WHERE o.[name] = @name", conn);
                select.Parameters.AddWithValue("@name", "GetCustomerOrders");
                var original = (string)select.ExecuteScalar();
                var update = new SqlCommand("UPDATE sys.sql_modules SET [definition] = @definition WHERE [object_id] = (SELECT o.[object_id] FROM sys.objects o WHERE o.[name] = @name)", conn);
                update.Parameters.AddWithValue("@name", "GetCustomerOrders");
                // Replace is case-sensitive, so the header changes only where the text contains
                // CREATE PROCEDURE exactly as spelled.
                update.Parameters.AddWithValue("@definition", original.Replace("CREATE PROCEDURE", header));
                // Exactly one row must change; otherwise the case would run against the unchanged
                // definition.
                Assert.Equal(1, update.ExecuteNonQuery());
                try
                {
                    var statuses = new List<string>();
                    var db = Load(null, statuses);

                    // The first count checks the message for this procedure. The second checks
                    // that no other failure was reported, so a failure in one module does not
                    // spread to the others.
                    Assert.Equal(failures, statuses.Count(s => s == "Failed to parse parameter default values for [dbo].[GetCustomerOrders]"));
                    Assert.Equal(failures, statuses.Count(s => s.StartsWith("Failed")));
                    // When parsing fails, the @Status default is expected to be empty.
                    // CustomerOrders still gets 'N', which shows the other modules were still
                    // parsed.
                    Assert.Equal(statusDefault, Named(Named(db.Procedures, "GetCustomerOrders").Parameters, "@Status").DefaultValue);
                    Assert.Equal("'N'", Named(Named(db.Functions, "CustomerOrders").Parameters, "@Status").DefaultValue);
                }
                finally
                {
                    // Reusing the update command keeps @name bound and swaps only the text back,
                    // so the sample is restored even when an assertion above fails.
                    update.Parameters["@definition"].Value = original;
                    update.ExecuteNonQuery();
                }
            }
        }
    }
}
