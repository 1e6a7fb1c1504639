/*
 * Turns pieces of source text into tokens and reports tokenizer failures. Each constructor's
 * ReadToken looks at the character at nextPos. On a match it advances nextPos past the consumed
 * text and returns a token struct. On no match it returns false with a null token and leaves
 * nextPos where it was. Bare words become StringToken and quoted text becomes
 * SingleQuotedStringToken, and both report themselves as important. TokenMatchNotFoundException
 * records where matching stopped and what had been read, keeping it in the exception's Data, and
 * AddTokenList adds the token list to that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

namespace CoreLib.Compiliation
{
    public sealed class StringTokenConstructor :TokenConstructor
    {
        /// <summary>
        /// Characters that may appear in a bare word besides letters and digits; SpecialChars
        /// exposes them read-only by wrapping this same array.
        /// </summary>
        static readonly char[] specialChars = new char[] { '-', '.', '_', '+' };

        private static ReadOnlyCollection<char> specialCharsCollection;
        public static ReadOnlyCollection<char> SpecialChars
        {
            get { return StringTokenConstructor.specialCharsCollection; }
            private set { StringTokenConstructor.specialCharsCollection = value; }
        }

        static StringTokenConstructor()
        {
            SpecialChars = new ReadOnlyCollection<char>(specialChars);
        }

        /// <summary>
        /// Reused across calls of one instance, so it is passed to ExtensionMethods.Clear before
        /// each token is built.
        /// </summary>
        StringBuilder builder = new StringBuilder(100);

        /// <summary>
        /// source[nextPos] is read before any bounds check, so callers must pass nextPos below
        /// source.Length. Example: for "ab+c d" at 0 the loop takes a, b, + and c, stops at the
        /// space, and leaves nextPos at 4 with token "ab+c".
        /// </summary>
        public override bool ReadToken(string source, ref int nextPos,out IToken token)
        {
            var tmp = source[nextPos];
            if (char.IsLetterOrDigit(tmp)
                || specialChars.Contains(tmp))
            {
                ExtensionMethods.Clear(builder);
                while (nextPos < source.Length 
                    && (char.IsLetterOrDigit(source[nextPos])
                    || specialChars.Contains(source[nextPos])))
                {
                    builder.Append(source[nextPos++]);
                }
                token =new StringToken(builder.ToString());
                return builder.Length != 0;
            }
            else
            {
                token = null;
                return false;
            }
        }
    }
    public struct StringToken : IToken
    {
        private string contents;
        public StringToken(string contents)
        {
            this.contents = contents;
        }
        public string StringRepresentation { get { return contents; } }

        public int Type
        { get { return CommonTokenTypes.String; } }

        public bool IsImportant { get { return true; } }

        public string ShortRepresentation
        {get{return contents;}}

        public override string ToString()
        {
            return StringRepresentation;
        }
    }

    public class SingleQuotedStringTokenConstructor : TokenConstructor
    {

        
        StringBuilder builder = new StringBuilder();
        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            if (source[nextPos] == '\'')
            {
                // Kept so a failed read can put nextPos back on the opening quote.
                int start = nextPos;
                nextPos++;
                ExtensionMethods.Clear(builder);
                // An opening quote with no closing quote is declined. There is no escape for a
                // quote inside the text.
                while (nextPos < source.Length && source[nextPos] != '\'')
                {
                    builder.Append(source[nextPos]);
                    nextPos++;
                }
                if (nextPos >= source.Length)
                {
                    nextPos = start;
                    token = null;
                    return false;
                }
                // Steps past the closing quote, which is not part of the contents. Example: "'hi'
                // x" at 0 gives contents "hi" and leaves nextPos at 4.
                nextPos++;
                token = new SingleQuotedStringToken(builder.ToString());
                return true;
            }
            else
            {
                token = null;
                return false;
            }
        }

       
    }
    public struct SingleQuotedStringToken : IToken
    {
        private string innerData;

        public SingleQuotedStringToken(string contents)
        {
            this.innerData = contents;
        }
        /// <summary>
        /// Puts the quotes back around the contents, while ShortRepresentation returns them bare.
        /// </summary>
        public string StringRepresentation { get { return "'"+innerData+"'"; } }

        public int Type
        { get { return CommonTokenTypes.SingleQuotedString; } }

        public bool IsImportant { get { return true; } }

        public string ShortRepresentation
        { get { return innerData; } }

        public override string ToString()
        {
            return StringRepresentation;
        }
    }
    public class TokenizerException : ParserException
    {
        public TokenizerException(string message)
            : base(message) { }
    }
    public class TokenMatchNotFoundException : TokenizerException
    {
        public TokenMatchNotFoundException(int currentPosition, IEnumerable<TokenConstructor> tokenDefinitions, string loadedData, IEnumerable<IToken> previousTokens, Boolean keptUnimportant)
            : base("The tokenizer was unable to match the data to a token.") 
        {
            CurrentPosition = currentPosition;
            TokenDefinitions = tokenDefinitions;
            LoadedData = loadedData;
            PreviousTokens = previousTokens;
            KeptUnimportant = keptUnimportant;
            Data["Current position"] = currentPosition;
            // Row and column are zero-based and come from counting the characters before
            // currentPosition, where each newline starts a new row at column 0. Example: "ab\ncd"
            // at position 4 gives row 1, column 1. The Point stores the row in X and the column in
            // Y.
            int row = 0;
            int column = 0;
            for (int i = 0; i < currentPosition; i++)
            {
                if (loadedData[i] == '\n')
                {
                    row++;
                    column = 0;
                }
                else
                {
                    column++;
                }
            }
            Data["Current row and column"] = new System.Drawing.Point(row, column);
            Data["Data to parse"] = loadedData;
            Data["Kept unimportant tokens"] = keptUnimportant;
            Data["Token definitions"] = "Count: " + tokenDefinitions.Count();
            // Each definition gets its own key, "Token definition 0", "Token definition 1" and so
            // on, holding its ToString text.
            int index = 0;
            foreach (var item in tokenDefinitions)
            {
                Data["Token definition " + index] = item.ToString();
                index++;
            }
            this.AddTokenList(previousTokens);
        }


        public int CurrentPosition { get; private set; }
        public IEnumerable<TokenConstructor> TokenDefinitions { get; private set; }
        public string LoadedData { get; private set; }
        public IEnumerable<IToken> PreviousTokens { get; private set; }
        public Boolean KeptUnimportant { get; private set; }
    }

    static class ExceptionHelper
    {
        /// <summary>
        /// Adds a count entry and then, for each token in order, two entries: "Token N " with its
        /// string representation and "Token N Type" with its type number. Setting a key that
        /// already exists replaces it, so calling this again overwrites entries with the same
        /// index.
        /// </summary>
        public static void AddTokenList(this Exception exception, IEnumerable<IToken> tokens)
        {
            var data = exception.Data;
            data["Current Token List"] = "Count: " + tokens.Count();
            int index = 0;
            foreach (var item in tokens)
            {
                string key = "Token " + index + " ";
                index++;
                data[key] = item.StringRepresentation;
                data[key + "Type"] = item.Type;
            }
        }
    }

    class FlowControlException : Exception
    {
        public FlowControlException() { }
    }
}
