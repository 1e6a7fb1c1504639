/*
 * Splits source lines into tokens by trying a list of token constructors at each position, and
 * keeps the important tokens (or all of them) in a list that can then be walked, edited and
 * searched again. The constructor fills the list line by line. The indexer, MoveNext, Replace and
 * Clean then work on it in place, and setting an entry to null marks it removed until Clean drops
 * it. No token spans two lines, since each line is read on its own from position zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreLib.Compiliation
{
    public sealed class TokenizedData : IEnumerable<IToken>
    {
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, params string[] source)
            : this(tokensList, source.AsEnumerable())
        {

        }
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, bool keepUnimportant, params string[] source)
            : this(tokensList, source.AsEnumerable(), keepUnimportant)
        {

        }
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, IEnumerable<string> source)
            : this(tokensList, source, false)
        {

        }

        /// <summary>
        /// Filled by the constructor, and afterwards changed only through the indexer setter,
        /// Replace and Clean.
        /// </summary>
        List<IToken> tokens = new List<IToken>(100);

        /// <summary>
        /// Each constructor is tried in the order given, and the first match wins. ReadToken moves
        /// i forward past the token, to the first character after it.
        /// </summary>
        public TokenizedData(IEnumerable<TokenConstructor> tokensList, IEnumerable<string> source, bool keepUnimportant)
        {
            foreach (var sourceLine in source)
            {
                // i is advanced only by ReadToken, so the loop has no increment of its own.
                for(int i=0; i<sourceLine.Length; )
				{
                    bool matched = false;
                    foreach (var tokenConstructor in tokensList)
					{
                        IToken token;
                        if (tokenConstructor.ReadToken(sourceLine, ref i, out token))
						{
						    // Unimportant tokens are still consumed and count as a match, even
						    // when they are not kept.
						    if(token.IsImportant || keepUnimportant)
							{
                                tokens.Add(token);
						    }
						    matched = true;
						    break;
						}
					}
					// The exception gets the failing position, the constructors, the line and the
					// tokens kept so far, including those from earlier lines.
					if (!matched)
					    throw new TokenMatchNotFoundException(i, tokensList, sourceLine, tokens);
				}
            }
        }

        /// <summary>
        /// TokenCount and Count both report the list length, which includes null entries.
        /// </summary>
        public int TokenCount
        {
            get { return tokens.Count; }
        }
        public int Count
        {
            get { return tokens.Count; }
        }

        public IToken this[int position]
        {
            get {
                // Out-of-range reads give null instead of throwing, so a caller can't tell a null
                // entry from a bad index.
                if (position < 0 || position >= tokens.Count)
                {
                    return null;
                }
                return tokens[position];
            }
            set
            {
                // Out-of-range writes are ignored without any error.
                if (position < 0 || position >= tokens.Count)
                {
                    return;
                }
                tokens[position] = value;
            }
        }
        /// <summary>
        /// Drops entries set to null through the indexer and shifts later tokens down, so an index
        /// found earlier by MoveNext may no longer point at the same token.
        /// </summary>
        public void Clean()
        {
            tokens.RemoveAll(token => token == null);
        }

        /// <summary>
        /// Advances index, counting the starting position, to the first non-null token that
        /// matches, or sets it to -1 when none remains. For example, with tokens [a, null, b], a
        /// match on b and a start at 0, index ends at 2.
        /// </summary>
        public void MoveNext(Predicate<IToken> match, ref int index)
        {
            while(true)
            {
                if (index >= tokens.Count)
                {
                    index = -1;
                    return;
                }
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
        }

        /// <summary>
        /// Replaces each matching token with the whole newData sequence. The search starts again
        /// from the front after every replacement, and newData is enumerated once per match.
        /// </summary>
        public void Replace(Predicate<IToken> match, IEnumerable<IToken> newData)
        {
            while (true)
            {
                var match2 = tokens.FindIndex(match);
                if (match2 == -1)
                {
                    return;
                }
                tokens.RemoveAt(match2);
                tokens.InsertRange(match2, newData);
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
