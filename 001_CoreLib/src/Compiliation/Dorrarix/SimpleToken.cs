/*
 * A single-character token whose type is chosen by the caller. Its full and short forms are both
 * that character as a string, and it always counts as important.
 */
using System;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// A simple token that takes only one symbol (char).
    /// </summary>
    public struct SimpleToken : IToken
    {
        public string Symbol { get; private set; }
        public TokenType Type { get; private set; }

        public SimpleToken(char symbol, TokenType tokenType)
            : this()
        {
            // The char is converted once here, so both string properties return the same stored
            // string.
            this.Symbol = symbol.ToString();
            this.Type = tokenType;
        }

        public override string ToString()
        {
            return StringRepresentation;
        }

        public string StringRepresentation
        {
            get { return Symbol; }
        }

        public bool IsImportant
        {
            get { return true; }
        }

        public string ShortRepresentation
        {
            get { return Symbol; }
        }
    }
}
