namespace TSQL.Tokens
{
    /// <summary>
    /// Order is part of the contract: values convert to numbers by position, so inserting a member
    /// shifts every later one.
    /// </summary>
    public enum TSQLTokenType
    {
        Whitespace,
        Character,
        Identifier,
        SystemIdentifier,
        Keyword,
        SingleLineComment,
        MultilineComment,
        Operator,
        Variable,
        SystemVariable,
        NumericLiteral,
        StringLiteral,
        MoneyLiteral,
        BinaryLiteral, // 0x010101 etc.
        /// <summary>
        /// The Incomplete kinds mark text that ends before the token closes.
        /// </summary>
        IncompleteComment, // multiline comment with no end ***/
        IncompleteIdentifier, // [name with no end bracket
        IncompleteString, // (n)'this ends with no quote
        SystemColumnIdentifier
    }
}
