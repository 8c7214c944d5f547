// A small stand-in for the TSQL.Parser library's tokenizer: the token kinds it hands back.
namespace TSQL.Tokens
{
    /// <summary>
    /// One piece of T-SQL text, exactly as it was written.
    /// </summary>
    public abstract class TSQLToken
    {
        protected TSQLToken(string text, TSQLTokenType type)
        {
            Text = text;
            Type = type;
        }

        public string Text { get; private set; }

        public TSQLTokenType Type { get; private set; }
    }

    /// <summary>
    /// Spaces, tabs and line breaks.
    /// </summary>
    public class TSQLWhitespace : TSQLToken
    {
        public TSQLWhitespace(string text) : base(text, TSQLTokenType.Whitespace) { }
    }

    /// <summary>
    /// A -- or /* */ comment (or one the text ends inside).
    /// </summary>
    public class TSQLComment : TSQLToken
    {
        public TSQLComment(string text, TSQLTokenType type) : base(text, type) { }
    }

    /// <summary>
    /// A reserved word such as CREATE or PROCEDURE.
    /// </summary>
    public class TSQLKeyword : TSQLToken
    {
        public TSQLKeyword(string text, TSQLKeywords keyword) : base(text, TSQLTokenType.Keyword)
        {
            Keyword = keyword;
        }

        public TSQLKeywords Keyword { get; private set; }
    }

    /// <summary>
    /// A name: plain, [bracketed] or "quoted" (or one the text ends inside).
    /// </summary>
    public class TSQLIdentifier : TSQLToken
    {
        public TSQLIdentifier(string text, TSQLTokenType type) : base(text, type) { }
    }

    /// <summary>
    /// An @variable or @@system variable.
    /// </summary>
    public class TSQLVariable : TSQLToken
    {
        public TSQLVariable(string text, TSQLTokenType type) : base(text, type) { }
    }

    /// <summary>
    /// A number, binary or string literal (or a string the text ends inside).
    /// </summary>
    public class TSQLLiteral : TSQLToken
    {
        public TSQLLiteral(string text, TSQLTokenType type) : base(text, type) { }
    }

    /// <summary>
    /// An operator such as =, +, &lt;&gt; or +=.
    /// </summary>
    public class TSQLOperator : TSQLToken
    {
        public TSQLOperator(string text) : base(text, TSQLTokenType.Operator) { }
    }

    /// <summary>
    /// Punctuation: ( ) , . ; and any other single character.
    /// </summary>
    public class TSQLCharacter : TSQLToken
    {
        public TSQLCharacter(string text) : base(text, TSQLTokenType.Character) { }
    }
}
