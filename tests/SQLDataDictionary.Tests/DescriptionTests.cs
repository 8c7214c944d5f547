/*
 * Checks description editing against the sample database. DescriptionsBuilder fills a Descriptions
 * data set, and a DescriptionController built over a small view object takes that set for editing.
 * Assigning a row's Description is then expected to store it, so that a fresh load, or the
 * dictionary built by ObjectsBuilder and DatabaseBuilder, sees it. Levels lists one object of each
 * kind with its original description. Each edit test writes those originals back in finally, so
 * later tests find the sample unchanged.
 */
using System;
using System.Data;
using System.Linq;
using SQLDataDictionary.Builders;
using SQLDataDictionary.Containers;
using SQLDataDictionary.Controllers;
using SQLDataDictionary.Models;
using SQLDataDictionary.Views;
using Xunit;

namespace SQLDataDictionary.Tests
{
    /// <summary>
    /// The descriptions the editor and the wizard's object tree load, and edits written back as
    /// MS_Description, against the sample database.
    /// </summary>
    [Collection("SqlServer")]
    public class DescriptionTests
    {
        readonly string connectionString;

        public DescriptionTests(SqlServerFixture fixture)
        {
            connectionString = fixture.ConnectionString;
        }

        /// <summary>
        /// A minimal view carrying only what the controller is given: the connection string and the
        /// model.
        /// </summary>
        class EditorView : IDescriptionEditorView
        {
            public string ConnectionString { get; set; }
            public IDescriptionsModel Model { get; set; }
        }

        /// <summary>
        /// One object at each level: its table, its names as the editor shows them, its
        /// description in the sample, and where the dictionary shows it.
        /// </summary>
        static readonly (string Table, string Names, string Original, Func<Database, string> InDictionary)[] Levels =
        {
            ("databases", "Sample", "Sample shop database", db => db.Description),
            ("tables", "dbo.Products", null, db => Table(db, "Products").Description),
            ("columns", "dbo.Customers.CustomerID", "Customer key", db => Table(db, "Customers").Columns.Single(c => c.Name == "CustomerID").Description),
            ("indexes", "Sales.Orders.IX_Orders_CustomerID", "Finds orders by customer", db => Table(db, "Orders").Indexes.Single(i => i.Name == "IX_Orders_CustomerID").Description),
            ("indexes", "dbo.Products.PK_Products", null, db => Table(db, "Products").Indexes.Single(i => i.Name == "PK_Products").Description),
            ("views", "Sales.OrderSummary", "One row per order", db => db.Views.Single().Description),
            ("view_columns", "Sales.OrderSummary.OrderDate", null, db => db.Views.Single().Columns.Single(c => c.Name == "OrderDate").Description),
            ("procedures", "Sales.AddOrder", null, db => db.Procedures.Single(p => p.Name == "AddOrder").Description),
            ("functions", "dbo.OrderTotal", "Total of an order", db => db.Functions.Single(f => f.Name == "OrderTotal").Description),
        };

        /// <summary>
        /// Single fails the test when the table name is missing or repeated.
        /// </summary>
        static Table Table(Database db, string name)
        {
            return db.Tables.Single(t => t.Name == name);
        }

        /// <summary>
        /// Fills the model as the editor does; with editing, registers it through the controller.
        /// </summary>
        Descriptions Load(bool editing)
        {
            var descriptions = new Descriptions();
            new DescriptionsBuilder(new DescriptionsBuilderSettings { ConnectionString = connectionString }).FillDescriptions(descriptions);
            if (editing)
            {
                // The test keeps no reference to the controller. Edits made to the rows afterwards
                // are expected to reach the database through it.
                new DescriptionController(new EditorView { ConnectionString = connectionString, Model = descriptions });
            }
            return descriptions;
        }

        static Descriptions.DescriptionRow Find(Descriptions descriptions, string table, string names)
        {
            // Rebuilds an object's dotted name from the row's string columns, in column order,
            // leaving out Description and Type. A column row gives a name like
            // dbo.Customers.CustomerID. Single fails the test when no row or several rows match.
            return descriptions.Tables[table].Rows.Cast<Descriptions.DescriptionRow>().Single(row => string.Join(".",
                row.Table.Columns.Cast<DataColumn>()
                    .Where(c => c.DataType == typeof(string) && c.ColumnName != "Description" && c.ColumnName != "Type")
                    .Select(c => row[c])) == names);
        }

        [Fact]
        public void EditedDescriptionsShowInTheNextDictionary()
        {
            var descriptions = Load(true);
            try
            {
                // Every level is edited before the dictionary is built, so a single dictionary
                // load checks all of them.
                foreach (var level in Levels)
                {
                    Find(descriptions, level.Table, level.Names).Description = "Edited " + level.Names;
                }

                var objects = new ObjectsBuilder(new ObjectsBuilderSettings
                {
                    ConnectionString = connectionString,
                    IncludeViews = true,
                    IncludeProcedures = true,
                    IncludeFunctions = true
                }).GetObjects();
                // Only indexes are switched on, because one level sits on an index; the other
                // levels need no option.
                var database = new DatabaseBuilder(new DatabaseBuilderSettings { IncludeIndexes = true }, objects).LoadDatabase();

                foreach (var level in Levels)
                {
                    Assert.Equal("Edited " + level.Names, level.InDictionary(database));
                }
            }
            finally
            {
                // Some originals are null, and writing null is expected to remove the description
                // again.
                foreach (var level in Levels)
                {
                    Find(descriptions, level.Table, level.Names).Description = level.Original;
                }
            }
        }

        [Fact]
        public void DescriptionsAreAddedChangedAndDroppedAtEachLevel()
        {
            var descriptions = Load(true);
            // Before any edit, the loaded descriptions must match the sample's originals;
            // otherwise the restore in finally would write wrong values.
            Assert.Equal(Levels.Select(l => l.Original), Levels.Select(l => Find(descriptions, l.Table, l.Names).Description));
            try
            {
                // From none: added, changed, dropped; from one: changed twice, dropped, added.
                foreach (var step in new Func<string, string>[] { o => "First", o => "Second", o => null, o => o })
                {
                    foreach (var level in Levels)
                    {
                        Find(descriptions, level.Table, level.Names).Description = step(level.Original);
                    }
                    // A fresh set, loaded without a controller, reads what was actually stored.
                    var stored = Load(false);
                    Assert.Equal(Levels.Select(l => step(l.Original)), Levels.Select(l => Find(stored, l.Table, l.Names).Description));
                }
            }
            finally
            {
                foreach (var level in Levels)
                {
                    Find(descriptions, level.Table, level.Names).Description = level.Original;
                }
            }
        }

        [Fact]
        public void WizardListsObjectsInSchemaAndNameOrder()
        {
            var descriptions = new Descriptions();
            var builder = new DescriptionsBuilder(new DescriptionsBuilderSettings { ConnectionString = connectionString });
            // The wizard reloads each time specific objects is chosen again.
            builder.FillDescriptions(descriptions);
            // Filling the same set twice must not duplicate rows; the exact sequences below would
            // be longer if it did.
            builder.FillDescriptions(descriptions);

            Assert.Equal(new[] { "dbo.Customers", "dbo.Products", "Sales.OrderLines", "Sales.Orders", "Sales.Shipments" },
                descriptions.tables.OrderBy(t => t.Schema).ThenBy(t => t._Table).Select(t => t.Schema + "." + t._Table));
            Assert.Equal(new[] { "Sales.OrderSummary" },
                descriptions.views.OrderBy(v => v.Schema).ThenBy(v => v.View).Select(v => v.Schema + "." + v.View));
            Assert.Equal(new[] { "dbo.GetCustomerOrders", "Sales.AddOrder" },
                descriptions.procedures.OrderBy(p => p.Schema).ThenBy(p => p.Procedure).Select(p => p.Schema + "." + p.Procedure));
            // Functions are compared in fill order, without sorting. The Type column tells scalar
            // from table-valued, and the empty description of CustomerOrders leaves a trailing
            // space.
            Assert.Equal(new[] { "dbo.OrderTotal Scalar Total of an order", "Sales.CustomerOrders Table Valued " },
                descriptions.functions.Select(f => f.Schema + "." + f.Function + " " + f["Type"] + " " + f.Description));
        }
    }
}
