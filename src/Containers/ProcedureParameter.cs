/*
 * A procedure parameter that also records whether it is an output parameter.
 */
namespace SQLDataDictionary.Containers
{
    public class ProcedureParameter : Parameter
    {
        public bool IsOutput { get; set; }
    }
}
