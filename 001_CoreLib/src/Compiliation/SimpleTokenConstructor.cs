/*
 * Matches one fixed character at the current position of a source string and yields a preset token
 * for it, moving the position on by one character. SimpleToken is the token it builds by default:
 * it carries the character as a one-character string and an integer type.
 */
using System;
using CoreLib.Graphics;

namespace CoreLib.Compiliation
{
    /// <summary>
    /// Represents a Token constructor that will search for a single character, and output the token
    /// assigned in the constructor.
    /// </summary>
    public sealed class SimpleTokenConstructor : TokenConstructor
    {
        IToken ret;
        char search;

        /// <exception cref="T:System.IndexOutOfRangeException">nextPos was manipulated incorrectly</exception>
        /// <exception cref="T:System.NullReferenceException">source is null</exception>
        public override bool ReadToken(string source, ref int nextPos, out IToken token)
        {
            // The caller must keep nextPos below source.Length, because indexing at or past the
            // end throws.
            if (source[nextPos] == search)
            {
                // Exactly one character is consumed, so nextPos now points at the next character
                // to test.
                nextPos++;
                // Every match returns ret, which is built once in a constructor rather than once
                // per match.
                token = ret;
                return true;
            }
            // On a mismatch nextPos is left as it was, so another constructor can test the same
            // position.
            token = null;
            return false;
        }
        public SimpleTokenConstructor(char search, IToken ret)
        {
            this.search = search;
            this.ret = ret;
        }
        public SimpleTokenConstructor(char search, int tokenType)
        {
            this.search = search;
            // For example, search '+' with tokenType 3 gives a token whose Symbol is "+" and whose
            // Type is 3.
            ret = new SimpleToken(search, tokenType);
        }

        #region ToString() [debugging]
        public override string ToString()
        {
            return base.ToString() + " searching " + search.ToString();
        }
        #endregion
    }
    public struct SimpleToken : IToken
    {
        string symbol;
        int type;

        public string Symbol
        {
            get { return symbol; }
            private set { symbol = value; }
        }
        public int Type
        {
            get { return type; }
            private set { type = value; }
        }
        public SimpleToken(char symbol, int tokenType)
            : this()
        {
            Symbol = symbol.ToString();
            Type = tokenType;
        }
        public override string ToString()
        {
            return StringRepresentation;
        }
        #region IToken Members

        public string StringRepresentation
        {
            get { return Symbol; }
        }
        /// <summary>
        /// Every SimpleToken reports itself as important, so TokenizedReader's default MoveNext,
        /// PeekNext and GetNext never skip it.
        /// </summary>
        public bool IsImportant { get { return true; } }
        public string ShortRepresentation
        {
            get { return Symbol; }
        }

        #endregion
    }
}
