using System.Data;
using System.Data.SqlClient;

namespace SQLDataDictionary.Models
{
    /// <summary>
    /// What every table adapter shares: it runs its one SELECT over Connection into a table.
    /// </summary>
    public abstract class TableAdapter
    {
        public SqlConnection Connection { get; set; }

        protected abstract string SelectCommandText { get; }

        public int Fill(DataTable dataTable)
        {
            // SqlDataAdapter opens and closes the connection itself when it is closed.
            using (var adapter = new SqlDataAdapter(SelectCommandText, Connection))
            {
                return adapter.Fill(dataTable);
            }
        }
    }
}
