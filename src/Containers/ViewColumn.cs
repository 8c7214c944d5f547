/*
 * A view column that carries its own description.
 */
namespace SQLDataDictionary.Containers
{
    public class ViewColumn : Column
    {
        public string Description { get; set; }
    }
}
