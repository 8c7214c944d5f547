/*
 * Loads database metadata into a Descriptions dataset over one SQL connection built from the
 * settings' connection string, then derives a functions table from the loaded objects rows.
 * FillDescriptions clears the dataset and runs each generated table adapter's Fill in turn on the
 * shared connection. It then keeps the objects rows whose type parses to one of six function
 * kinds, sorts them by schema and then name, and adds one functions row per match.
 * GetFunctionTypeFriendlyName supplies each row's display label.
 */
using SQLDataDictionary.Models;
using SQLDataDictionary.Models.Types;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace SQLDataDictionary.Builders
{
    public class DescriptionsBuilder
    {
        /// <summary>
        /// Only its ConnectionString is read, once per FillDescriptions call.
        /// </summary>
        DescriptionsBuilderSettings settings;

        #region Constructor

        public DescriptionsBuilder(DescriptionsBuilderSettings settings)
        {
            this.settings = settings;
        }

        #endregion


        #region Methods

        public void FillDescriptions(Descriptions desc)
        {
            // Clearing first keeps repeated calls from appending duplicate rows, including
            // duplicate function rows, to data from an earlier fill.
            desc.Clear();

            using (var connection = new SqlConnection(this.settings.ConnectionString))
            {
                new SQLDataDictionary.Models.DescriptionsTableAdapters.databasesTableAdapter() { Connection = connection }.Fill(desc.databases);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.tablesTableAdapter() { Connection = connection }.Fill(desc.tables);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.columnsTableAdapter() { Connection = connection }.Fill(desc.columns);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.indexesTableAdapter() { Connection = connection }.Fill(desc.indexes);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.proceduresTableAdapter() { Connection = connection }.Fill(desc.procedures);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.viewsTableAdapter() { Connection = connection }.Fill(desc.views);
                new SQLDataDictionary.Models.DescriptionsTableAdapters.view_columnsTableAdapter() { Connection = connection }.Fill(desc.view_columns);
                // The objects table must be filled before the functions step below, which reads
                // only desc.objects.
                new SQLDataDictionary.Models.DescriptionsTableAdapters.objectsTableAdapter() { Connection = connection }.Fill(desc.objects);

                //Build Functions Table
                desc.objects
                    .Cast<Descriptions.objectsRow>()
                    .Where(function =>
                        function.type.ParseAsObjectType() == ObjectType.CLRScalarFunction ||
                        function.type.ParseAsObjectType() == ObjectType.ScalarFunction ||
                        function.type.ParseAsObjectType() == ObjectType.CLRTableValuedFunction ||
                        function.type.ParseAsObjectType() == ObjectType.InlineTableValuedFunction ||
                        function.type.ParseAsObjectType() == ObjectType.TableValuedFunction ||
                        function.type.ParseAsObjectType() == ObjectType.CLRAggregateFunction)
                    .OrderBy(function => function.Schema)
                    .ThenBy(function => function.name)
                    .ToList()
                    .ForEach(f =>
                        desc.functions.AddfunctionsRow(
                            f.object_id, f.Schema, f.name, f.Description,
                            GetFunctionTypeFriendlyName(f.type.ParseAsObjectType())));

                // Marks the added function rows as unchanged, so the dataset does not report them
                // as pending inserts.
                desc.functions.AcceptChanges();
            }
        }

        //Create type friendly names
        private static string GetFunctionTypeFriendlyName(ObjectType type)
        {
            // Both scalar kinds map to "Scalar" and all three table-valued kinds to "Table
            // Valued". FillDescriptions passes only the six function kinds, so the default branch,
            // which returns the enum name, is reached only from other callers.
            switch (type)
            {
                case ObjectType.ScalarFunction: //and
                case ObjectType.CLRScalarFunction:
                    return "Scalar";

                case ObjectType.CLRTableValuedFunction: //and
                case ObjectType.InlineTableValuedFunction: //and
                case ObjectType.TableValuedFunction:
                    return "Table Valued";

                case ObjectType.CLRAggregateFunction:
                    return "Aggregate";

                default:
                    return type.ToString();
            }
        }

        #endregion
    }
}
