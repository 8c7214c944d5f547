// A small stand-in for the TSQL.Parser library's tokenizer: only ParseTokens, which
// ObjectsBuilder calls to read parameter defaults from module definitions.
using System;
using System.Collections.Generic;
using System.Linq;
using TSQL.Tokens;

namespace TSQL
{
    /// <summary>
    /// Splits T-SQL text into tokens: whitespace, comments, identifiers, keywords, variables,
    /// literals, operators and punctuation. Text that ends inside a comment, string or bracketed
    /// name gives an Incomplete token.
    /// </summary>
    public static class TSQLTokenizer
    {
        private static readonly Dictionary<string, TSQLKeywords> keywords = CreateKeywords();

        private static readonly string[] operators =
        {
            "<>", "!=", "!<", "!>", "<=", ">=", "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "::",
            "=", "<", ">", "+", "-", "*", "/", "%", "&", "|", "^", "~", "!"
        };

        private static Dictionary<string, TSQLKeywords> CreateKeywords()
        {
            var result = Enum.GetValues(typeof(TSQLKeywords)).Cast<TSQLKeywords>()
                .ToDictionary(k => k.ToString(), StringComparer.OrdinalIgnoreCase);
            result["PROC"] = TSQLKeywords.PROCEDURE;
            result["EXEC"] = TSQLKeywords.EXECUTE;
            return result;
        }

        public static List<TSQLToken> ParseTokens(string tsqlText, bool useQuotedIdentifiers, bool includeWhitespace)
        {
            var tokens = new List<TSQLToken>();
            var text = tsqlText ?? "";
            var i = 0;

            while (i < text.Length)
            {
                var start = i;
                var c = text[i];
                var next = i + 1 < text.Length ? text[i + 1] : '\0';
                TSQLToken token;

                if (char.IsWhiteSpace(c))
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i]))
                        i++;
                    token = new TSQLWhitespace(text.Substring(start, i - start));
                }
                else if (c == '-' && next == '-')
                {
                    while (i < text.Length && text[i] != '\r' && text[i] != '\n')
                        i++;
                    token = new TSQLComment(text.Substring(start, i - start), TSQLTokenType.SingleLineComment);
                }
                else if (c == '/' && next == '*')
                {
                    // Block comments nest in T-SQL.
                    var depth = 0;
                    do
                    {
                        if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
                        {
                            depth++;
                            i += 2;
                        }
                        else if (text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/')
                        {
                            depth--;
                            i += 2;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    while (depth > 0 && i < text.Length);
                    token = new TSQLComment(text.Substring(start, i - start),
                        depth == 0 ? TSQLTokenType.MultilineComment : TSQLTokenType.IncompleteComment);
                }
                else if (c == '[')
                {
                    var closed = ReadQuoted(text, ref i, ']');
                    token = new TSQLIdentifier(text.Substring(start, i - start),
                        closed ? TSQLTokenType.Identifier : TSQLTokenType.IncompleteIdentifier);
                }
                else if (c == '"' && useQuotedIdentifiers)
                {
                    var closed = ReadQuoted(text, ref i, '"');
                    token = new TSQLIdentifier(text.Substring(start, i - start),
                        closed ? TSQLTokenType.Identifier : TSQLTokenType.IncompleteIdentifier);
                }
                else if (c == '\'' || c == '"' || ((c == 'N' || c == 'n') && next == '\''))
                {
                    if (c == 'N' || c == 'n')
                        i++;
                    var closed = ReadQuoted(text, ref i, text[i]);
                    token = new TSQLLiteral(text.Substring(start, i - start),
                        closed ? TSQLTokenType.StringLiteral : TSQLTokenType.IncompleteString);
                }
                else if (c == '0' && (next == 'x' || next == 'X'))
                {
                    i += 2;
                    while (i < text.Length && Uri.IsHexDigit(text[i]))
                        i++;
                    token = new TSQLLiteral(text.Substring(start, i - start), TSQLTokenType.BinaryLiteral);
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
                {
                    while (i < text.Length && char.IsDigit(text[i]))
                        i++;
                    if (i < text.Length && text[i] == '.')
                    {
                        i++;
                        while (i < text.Length && char.IsDigit(text[i]))
                            i++;
                    }
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        i++;
                        if (i < text.Length && (text[i] == '+' || text[i] == '-'))
                            i++;
                        while (i < text.Length && char.IsDigit(text[i]))
                            i++;
                    }
                    token = new TSQLLiteral(text.Substring(start, i - start), TSQLTokenType.NumericLiteral);
                }
                else if (c == '@')
                {
                    i += next == '@' ? 2 : 1;
                    ReadName(text, ref i);
                    token = new TSQLVariable(text.Substring(start, i - start),
                        next == '@' ? TSQLTokenType.SystemVariable : TSQLTokenType.Variable);
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    ReadName(text, ref i);
                    var word = text.Substring(start, i - start);
                    TSQLKeywords keyword;
                    if (keywords.TryGetValue(word, out keyword))
                        token = new TSQLKeyword(word, keyword);
                    else
                        token = new TSQLIdentifier(word, TSQLTokenType.Identifier);
                }
                else
                {
                    var op = operators.FirstOrDefault(o => string.CompareOrdinal(text, i, o, 0, o.Length) == 0);
                    if (op != null)
                    {
                        i += op.Length;
                        token = new TSQLOperator(op);
                    }
                    else
                    {
                        i++;
                        token = new TSQLCharacter(c.ToString());
                    }
                }

                if (includeWhitespace || !(token is TSQLWhitespace))
                    tokens.Add(token);
            }

            return tokens;
        }

        /// <summary>
        /// Reads from the opening quote at i to its closing one; a doubled closing quote stands for
        /// one inside. Returns false when the text ends first.
        /// </summary>
        private static bool ReadQuoted(string text, ref int i, char close)
        {
            i++;
            while (i < text.Length)
            {
                if (text[i++] == close)
                {
                    if (i < text.Length && text[i] == close)
                        i++;
                    else
                        return true;
                }
            }

            return false;
        }

        private static void ReadName(string text, ref int i)
        {
            while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '@' || text[i] == '#' || text[i] == '$'))
                i++;
        }
    }
}
