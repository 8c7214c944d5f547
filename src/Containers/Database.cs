/*
 * Root of the model: the database's name and description plus lists of its schemas, tables, views,
 * procedures and functions, which the HTML writers transform and iterate.
 */
using System.Collections.Generic;

namespace SQLDataDictionary.Containers
{
    public class Database
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<Schema> Schemas { get; set; }
        public List<Table> Tables { get; set; }
        public List<View> Views { get; set; }
        public List<Procedure> Procedures { get; set; }
        public List<Function> Functions { get; set; }
    }
}
