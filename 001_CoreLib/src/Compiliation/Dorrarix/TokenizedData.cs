using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Holds the tokens of all source strings in one flat list, in the order they were read.
    /// Positions in error reports are relative to the current string only.
    /// </summary>
    public sealed class TokenizedData : IEnumerable<IToken>
    {
        /// <summary>
        /// Contains a list of tokens.
        /// </summary>
        private List<IToken> tokens = new List<IToken>(100);

        /// <summary>
        /// Count of tokens in the list.
        /// </summary>
        public int Count
        {
            get { return this.tokens.Count; }
        }

        /// <summary>
        /// Tokenizes all data using the given token constructors.
        /// 
        /// If an error occures, the operation stops and an <c>TokenizerException</c> is being thrown. It can throw an <c>TokenMatchNotFoundException</c> if the exception couldn't be matched by any construct.
        /// </summary>
        /// <param name="tokensList">Containts a list of token constructors to be used.</param>
        /// <param name="source">List of source strings.</param>
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, params string[] source)
            : this(tokensList, source.AsEnumerable())
        {

        }

        /// <summary>
        /// Tokenizes all data using the given token constructors.
        /// 
        /// If an error occures, the operation stops and an <c>TokenizerException</c> is being thrown. It can throw an <c>TokenMatchNotFoundException</c> if the exception couldn't be matched by any construct.
        /// </summary>
        /// <param name="tokensList">Containts a list of token constructors to be used.</param>
        /// <param name="keepUnimportant">Determines, if the tokens that must remain in the list, even if the token.IsImportant returns false.</param>
        /// <param name="source">List of source strings.</param>
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, bool keepUnimportant, params string[] source)
            : this(tokensList, source.AsEnumerable(), keepUnimportant)
        {

        }

        /// <summary>
        /// Tokenizes all data using the given token constructors.
        /// 
        /// If an error occures, the operation stops and an <c>TokenizerException</c> is raised. It can throw an <c>TokenMatchNotFoundException</c> if the exception couldn't be matched by any construct.
        /// </summary>
        /// <param name="tokensList">Containts a list of token constructors to be used.</param>
        /// <param name="source">Enumerable of source strings.</param>
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, IEnumerable<string> source)
            : this(tokensList, source, false)
        {

        }

        /// <summary>
        /// Tokenizes all data using the given token constructors.
        /// 
        /// If an error occures, the operation stops and an <c>TokenizerException</c> is raised. It can throw an <c>TokenMatchNotFoundException</c> if the exception couldn't be matched by any construct.
        /// </summary>
        /// <param name="tokensList">Containts a list of token constructors to be used.</param>
        /// <param name="keepUnimportant">Determines, if the tokens that must remain in the list, even if the token.IsImportant returns false.</param>
        /// <param name="source">Enumerable of source strings.</param>
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, IEnumerable<string> source, bool keepUnimportant)
        {
            // Foreach loads the file line after line.
            foreach (string str in source)
            {
                // Each source string is tokenized on its own, starting at 0. A token cannot span
                // two strings, so a comment or quote left open at the end of a string cannot
                // continue into the next one.
                int nextPosition = 0;

                // While there is data to be read in this line
                while (nextPosition < str.Length)
                {
                    bool matched = false;

                    // Try to read the token using all available constructors.
                    foreach (var constructor in tokensList)
                    {
                        IToken token;

                        // If this constructor can build the token, it builds it (internally moves the cursor forward) and then leaves the foreach loop.
                        if (constructor.ReadToken(str, ref nextPosition, out token))
                        {
                            // If keepUnimportant is set to false, it keeps only important tokens..
                            if (token.IsImportant || keepUnimportant)
                            {
                                this.tokens.Add(token);
                            }
                            // An accepted token counts as a match even when it is dropped as
                            // unimportant, so skipped whitespace and comments still move the
                            // cursor.
                            matched = true;
                            break;
                        }
                    }

                    // If no token could be built throws an exception.
                    if (!matched)
                        throw new TokenMatchNotFoundException(nextPosition, tokensList, str, tokens, keepUnimportant);
                }
            }
        }

        /// <summary>
        /// Count of tokens in the list.
        /// </summary>
        public int TokenCount
        {
            get { return this.tokens.Count; }
        }

        /// <summary>
        /// Adds capability to access tokens using indexers. Set operation just replaces the token on the entered position.
        /// </summary>
        /// <param name="position">The position of the token in the internal list of tokens.</param>
        /// <returns></returns>
        public IToken this[int position]
        {
            get
            {
                // Reads out of range return null instead of throwing. Readers treat null as the
                // end or as a gap.
                if (position < 0 || position >= this.tokens.Count) return null;
                return this.tokens[position];
            }
            set
            {
                // Writes out of range are silently ignored, and setting a token to null leaves a
                // gap until Clean is called.
                if (position < 0 || position >= this.tokens.Count) return;
                this.tokens[position] = value;
            }
        }

        public void Clean()
        {
            this.tokens.RemoveAll(token => token == null);
        }

        /// <summary>
        /// Moves to the next position to result in true when executed on match function.
        /// </summary>
        /// <param name="match">The predicate that determines</param>
        /// <param name="index">The index to be changed. set to -1 if nothing is found.</param>
        public void MoveNext(Predicate<IToken> match, ref int index)
        {
            // Starts at index itself, so a token that already matches leaves index unchanged. Null
            // tokens are skipped.
            while (index < tokens.Count)
            {
                var token = this[index];

                if (token == null)
                {
                    index++;
                    continue;
                }

                if (match(token))
                {
                    return;
                }

                index++;
            }

            index = -1;
        }

        public void Replace(Predicate<IToken> match, IEnumerable<IToken> newData)
        {
            int pos;

            // Searches again from the start after each replacement. If newData contains a token
            // that matches, the loop never ends.
            while ((pos = tokens.FindIndex(match)) != -1)
            {
                tokens.RemoveAt(pos);

                tokens.InsertRange(pos, newData);
            }
        }

        public IEnumerator<IToken> GetEnumerator()
        {
            return tokens.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
