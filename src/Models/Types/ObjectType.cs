/*
 * Turns the padded type code of a sys.objects row into an enum kind. ParseAsObjectType trims and
 * upper-cases the code, then matches it in one switch, and any code it does not know gives
 * Unknown. Each member but Unknown has exactly one code in that switch, 29 in all.
 */
namespace SQLDataDictionary.Models.Types
{
    /// <summary>
    /// The kinds of sys.objects rows, by their type code.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Unknown is the first member, so it has the value 0 and is what default(ObjectType)
        /// gives. The members after it are declared by name, not by code, and take their numbers by
        /// position, so inserting one renumbers all that follow.
        /// </summary>
        Unknown,
        CheckConstraint,
        CLRAggregateFunction,
        CLRScalarFunction,
        CLRStoredProcedure,
        CLRTableValuedFunction,
        CLRTrigger,
        DefaultConstraint,
        EdgeConstraint,
        ExtendedStoredProcedure,
        ForeignKeyConstraint,
        InlineTableValuedFunction,
        InternalTable,
        PlanGuide,
        PrimaryKeyConstraint,
        ReplicationFilterProcedure,
        Rule,
        ScalarFunction,
        SecurityPolicy,
        SequenceObject,
        ServiceQueue,
        StoredProcedure,
        Synonym,
        SystemTable,
        Table,
        TableType,
        TableValuedFunction,
        Trigger,
        UniqueConstraint,
        View
    }

    public static class ObjectTypeExtensions
    {
        /// <summary>
        /// Maps a sys.objects type code, which comes padded to two characters ("U "), to its kind.
        /// </summary>
        public static ObjectType ParseAsObjectType(this string type)
        {
            // Null becomes the empty string, which matches no case and gives Unknown rather than
            // throwing. Trimming drops the pad and upper-casing lets lower case match: "U "
            // becomes "U" and gives Table, and "fn" becomes "FN" and gives ScalarFunction.
            switch ((type ?? "").Trim().ToUpperInvariant())
            {
                case "AF": return ObjectType.CLRAggregateFunction;
                case "C": return ObjectType.CheckConstraint;
                case "D": return ObjectType.DefaultConstraint;
                case "EC": return ObjectType.EdgeConstraint;
                case "F": return ObjectType.ForeignKeyConstraint;
                case "FN": return ObjectType.ScalarFunction;
                case "FS": return ObjectType.CLRScalarFunction;
                case "FT": return ObjectType.CLRTableValuedFunction;
                case "IF": return ObjectType.InlineTableValuedFunction;
                case "IT": return ObjectType.InternalTable;
                case "P": return ObjectType.StoredProcedure;
                case "PC": return ObjectType.CLRStoredProcedure;
                case "PG": return ObjectType.PlanGuide;
                case "PK": return ObjectType.PrimaryKeyConstraint;
                case "R": return ObjectType.Rule;
                case "RF": return ObjectType.ReplicationFilterProcedure;
                case "S": return ObjectType.SystemTable;
                case "SN": return ObjectType.Synonym;
                case "SO": return ObjectType.SequenceObject;
                case "SP": return ObjectType.SecurityPolicy;
                case "SQ": return ObjectType.ServiceQueue;
                case "TA": return ObjectType.CLRTrigger;
                case "TF": return ObjectType.TableValuedFunction;
                case "TR": return ObjectType.Trigger;
                case "TT": return ObjectType.TableType;
                case "U": return ObjectType.Table;
                case "UQ": return ObjectType.UniqueConstraint;
                case "V": return ObjectType.View;
                case "X": return ObjectType.ExtendedStoredProcedure;
                // A new code needs both a member and a case here; until it has both, it lands in
                // Unknown.
                default: return ObjectType.Unknown;
            }
        }
    }
}
