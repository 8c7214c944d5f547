/*
 * Holds the connection string used when building descriptions.
 */
namespace SQLDataDictionary.Builders
{
    public class DescriptionsBuilderSettings
    {
        public string ConnectionString { get; set; }
    }
}
