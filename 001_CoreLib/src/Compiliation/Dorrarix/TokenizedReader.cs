using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Can be used to read one token, jump to next, and etc...
    /// It was build to automatically skip insignificant tokens (like whitespaces, symbols, user has choice to use default implementation that takes only important tokens, or use the version where he/she can choose what tokens to keep).
    /// </summary>
    public sealed class TokenizedReader
    {
        private TokenizedData source;

        public int CurrentPosition { get; private set; }

        public IToken CurrentToken
        {
            get { return source[CurrentPosition]; }
        }

        private Stack<int> positions = new Stack<int>();
        private Dictionary<string, int> defines = new Dictionary<string, int>();

        /// <summary>
        /// Builds the defines table. After each Boundary token, the second String or Quote token
        /// that follows is mapped to the index just past it.
        /// </summary>
        public TokenizedReader(TokenizedData source)
        {
            this.source = source;

            #region buildDefines
            for (int i = 0; i < source.TokenCount; i++)
            {
                var current = source[i];

                // The indexer returns null for positions out of range, and the list may also hold
                // nulls that Clean has not yet removed.
                if (current == null)
                {
                    continue;
                }

                if (current.Type == 10001)
                {
                    bool foundOneAfter = false;

                    for (int j = i + 1; j < source.TokenCount; j++)
                    {
                        var currToken = source[j];

                        if (currToken == null)
                        {
                            continue;
                        }

                        if (currToken.Type == CommonTokenTypes.String || currToken.Type == CommonTokenTypes.QuotedString)
                        {
                            if (!foundOneAfter)
                            {
                                foundOneAfter = true;
                            }
                            else
                            {
                                // Dictionary.Add throws if the same name is found twice, so a name
                                // can follow a boundary only once.
                                defines.Add(currToken.ShortRepresentation, j + 1);
                                break;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Moves the read position to next meaningful token, take Token at CurrentPosition as CurrentToken
        /// </summary>
        /// <returns>Returns true if there is more, if not the function returns false, and CurrentToken will be the last in the source.</returns>
        public bool MoveNext()
        {
            return MoveNext(token => token.IsImportant);
        }

        /// <summary>
        /// Moves the read position to next meaningful token, based on the setting, take Token at CurrentPosition as CurrentToken
        /// </summary>
        /// <param name="includeUseless">If true set to token at CurrentPosition as next token (Equals to reader.MoveNext(token => true))</param>
        /// <returns>Returns true if there is more, if not the function returns false, and CurrentToken will be the last in the source.</returns>
        public bool MoveNext(bool includeUseless)
        {
            if (!includeUseless)
                return MoveNext();

            // At the last token the position stays where it is and CurrentToken remains the last
            // token.
            if (CurrentPosition + 1 >= source.Count)
            {
                return false;
            }

            CurrentPosition++;
            return true;
        }

        /// <summary>
        /// Moves the read position to next token the satisfy the condition, take Token at CurrentPosition as CurrentToken
        /// </summary>
        /// <param name="condition">The condition to try and meet. It can return true to keep it, false to skip it</param>
        /// <returns>Returns true if there is more, if not the function returns false, and CurrentToken will be the last in the source.</returns>
        public bool MoveNext(Predicate<IToken> condition)
        {
            // The position advances even over tokens that fail the condition. When nothing
            // matches, it ends on the last token and false is returned.
            while (CurrentPosition + 1 < source.Count)
            {
                CurrentPosition++;

                if (condition(CurrentToken))
                {
                    return true;
                }
            }

            return false;
        }

        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] GetNext(int num)
        {
            return GetNext(num, token => token.IsImportant);
        }

        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] GetNext(int num, bool includeUseless)
        {
            if (!includeUseless)
                return GetNext(num);

            // In this form the current token is the first one returned. For example, with position
            // 3 and num 2, tokens 3 and 4 are returned.
            if (CurrentPosition + num > source.Count)
                return null;

            var ret = new IToken[num];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = source[CurrentPosition + i];
            }

            return ret;
        }

        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] GetNext(int num, Predicate<IToken> condition)
        {
            // The current token is tested first.
            var ret = new IToken[num];
            int index = 0;
            int tempPos = CurrentPosition;

            while (tempPos < source.Count)
            {
                if (condition(source[tempPos]))
                {
                    ret[index++] = source[tempPos];
                }

                tempPos++;

                if (index == num)
                {
                    break;
                }
            }

            if (index == num)
            {
                return ret;
            }
            else
            {
                return null;
            }
        }

        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] AdvanceNext(int num)
        {
            return AdvanceNext(num, token => token.IsImportant);
        }

        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] AdvanceNext(int num, bool includeUseless)
        {
            if (!includeUseless)
                return AdvanceNext(num);

            // Returns the current token and the num-1 tokens after it, then moves the position num
            // places.
            if (CurrentPosition + num > source.Count)
                return null;

            var ret = new IToken[num];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = source[CurrentPosition + i];
            }

            CurrentPosition += num;

            return ret;
        }


        // vratit null, jestli tam neni dostatek tokenu
        public IToken[] AdvanceNext(int num, Predicate<IToken> condition)
        {
            var ret = new IToken[num];
            int index = 0;
            int tempPos = CurrentPosition;

            while (tempPos < source.Count)
            {
                if (condition(source[tempPos]))
                {
                    ret[index++] = source[tempPos];
                }

                tempPos++;

                if (index == num)
                {
                    break;
                }
            }

            if (index == num)
            {
                // tempPos points one past the last token collected. The position moves only when
                // all num tokens were found.
                CurrentPosition = tempPos;
                return ret;
            }
            else
            {
                return null;
            }
        }

        // vratit null, jestli konec
        public IToken PeekNext()
        {
            return PeekNext(token => token.IsImportant);
        }


        // vratit null, jestli konec
        public IToken PeekNext(bool includeUseless)
        {
            if (!includeUseless)
                return PeekNext();

            return PeekNext(token => true);
        }


        // vratit null, jestli konec
        public IToken PeekNext(Predicate<IToken> condition)
        {
            // Peeking moves with MoveNext and then always restores the position, so a failed peek
            // leaves the reader unchanged.
            int restorePos = CurrentPosition;

            if (!MoveNext(condition))
            {
                CurrentPosition = restorePos;
                return null;
            }

            var ret = CurrentToken;

            CurrentPosition = restorePos;

            return ret;
        }

        /// <summary>
        /// When no important token follows, MoveNext leaves the position on the last token, and
        /// that token is returned even if it is unimportant. Past the end it returns null.
        /// </summary>
        public IToken ThisOrNextUseful()
        {
            if(CurrentToken == null || CurrentToken.IsImportant)
            {
                return CurrentToken;
            }

            MoveNext();

            return CurrentToken;
        }
    }
}
