namespace SQLDataDictionary.Models
{
    /// <summary>
    /// The descriptions the editor shows; once registered, an edited description is written back
    /// to the database.
    /// </summary>
    public interface IDescriptionsModel
    {
        void RegisterEvents(string connectionString);
    }
}
