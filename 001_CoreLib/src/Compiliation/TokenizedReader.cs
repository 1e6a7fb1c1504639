using System;

namespace CoreLib.Compiliation
{
    /// <summary>
    /// Provides iterating-related accessor functions to the provided source
    /// </summary>
    public sealed class TokenizedReader
    {
        /// <summary>
        /// Index into Source of the current token; starts at 0, so the first token is current
        /// before any MoveNext call.
        /// </summary>
        private int _CurrentPosition;
        private TokenizedData _Source;

        public int CurrentPosition
        {
            get { return _CurrentPosition; }
            private set { _CurrentPosition = value; }
        }
        public TokenizedData Source
        {
            get { return _Source; }
            private set { _Source = value; }
        }
        public IToken CurrentToken
        {
            // Reads at CurrentPosition directly, so this can return a non-important token; use
            // ThisOrNextUseful to skip those.
            get { return Source[CurrentPosition]; }
        }
        System.Collections.Generic.Dictionary<string, int> defines
            = new System.Collections.Generic.Dictionary<string, int>();

        #region Constructors

        /// <summary>
        /// The position starts at 0 and the loop only reads each token without storing anything.
        /// </summary>
        public TokenizedReader(TokenizedData source)
        {
            Source = source;
            for (int i = 0; i < source.TokenCount; i++)
            {
                IToken t = source[i];
            }
        }

        #endregion

        #region MoveNext's

        /// <summary>
        /// Advances the current position by one (to the next important element)
        /// </summary>
        /// <returns>Whether or not an important element was found</returns>
        public bool MoveNext()
        {
            // Skips tokens whose IsImportant is false; returns false and leaves the position
            // unchanged when no important token remains.
            return MoveNext(token => token.IsImportant);
        }
        /// <summary>
        /// Advances the current position by one. Whether or not it's important depends
        /// on the setting.
        /// </summary>
        /// <param name="includeUseless">Whether to count useless (comments etc.) as tokens.</param>
        public bool MoveNext(bool includeUseless)
        {
            if (!includeUseless)
            {
                return MoveNext();
            }
            else
            {
                // Moves onto the very next token, whatever it is, and only if one exists past the
                // current position.
                if (!(CurrentPosition + 1 < Source.Count))
                {
                    return false;
                }
                CurrentPosition++;
                return true;
            }
        }

        /// <summary>
        /// Moves to the first token after the current one that matches condition; the current token
        /// itself is never tested.
        /// </summary>
        public bool MoveNext(Predicate<IToken> condition)
        {
            // GetNextIndex starts scanning at CurrentPosition + 1 and returns -1 when it reaches
            // the end.
            int index = GetNextIndex(condition, CurrentPosition);
            if (index == -1)
            {
                return false;
            }
            CurrentPosition = index;
            return true;
        }

        #endregion

        /// <summary>
        /// Gets the next n tokens after the current token (position isn't changed)
        /// </summary>
        /// <param name="num">The number of tokens to get</param>
        /// <returns>An array of the next num tokens after the current one or null if there are less that num tokens
        /// after the current one</returns>
        /// <remarks>Null is returned only if available token count is less than the given num</remarks>
        public IToken[] GetNext(int num)
        {
            return GetNext(num, token => token.IsImportant);
        }
        /// <summary>
        /// Gets the next n tokens after the current token (position isn't changed)
        /// </summary>
        /// <param name="num">The number of tokens to get</param>
        /// <param name="includeUseless">Whether to include or exclude non-useful tokens</param>
        /// <returns>An array of the next num tokens after the current one or null if there are less that num tokens
        /// after the current one</returns>
        /// <remarks>Null is returned only if available token count is less than the given num</remarks>
        public IToken[] GetNext(int num, bool includeUseless)
        {
            if (!includeUseless)
            {
                return GetNext(num);
            }
            // This count includes the current token. With CurrentPosition 3 and num 2 it returns
            // tokens 3 and 4, and it needs Source.Count of at least 5.
            if (CurrentPosition + num > Source.Count)
            {
                return null;
            }
            IToken[] ret = new IToken[num];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = Source[CurrentPosition + i];
            }
            return ret;
        }
        /// <summary>
        /// Gets the next n tokens after the current token (position isn't changed)
        /// </summary>
        public IToken[] GetNext(int num, Predicate<IToken> condition)
        {
            // Unlike the includeUseless overload, the scan starts at the current token, because
            // GetNextIndex is passed lastPos - 1.
            IToken[] ret = new IToken[num];
            int lastPos = CurrentPosition;
            for (int i = 0; i < num; i++)
            {
                // GetNextIndex tests position + 1, so passing lastPos - 1 includes lastPos in the
                // search. The lastPos++ below then steps past each match so it is not returned
                // twice.
                lastPos = GetNextIndex(condition, lastPos - 1);
                if (lastPos == -1)
                {
                    return null;
                }
                ret[i] = Source[lastPos];
                lastPos++;
            }
            return ret;
        }

        /// <summary>
        /// Queries the next n Important (non-comment, non-whitespace) tokens and advanced the current position (like query.Next(15).ToArray())
        /// </summary>
        /// <param name="num">The number of tokens to query</param>
        /// <returns>An array of the next num tokens or null if there were less than num tokens</returns>
        /// <remarks>null is only returned if there are less than num tokens left</remarks>
        public IToken[] AdvanceNext(int num)
        {
            return AdvanceNext(num, token => token.IsImportant);
        }
        /// <summary>
        /// Queries the next n tokens and advanced the current position (like query.Next(15).ToArray())
        /// </summary>
        /// <param name="num">The number of tokens to query</param>
        /// <param name="includeUseless">Whether to include or omit non-important tokens</param>
        /// <returns>An array of the next num tokens or null if there were less than num tokens</returns>
        /// <remarks>null is only returned if there are less than num tokens left</remarks>
        public IToken[] AdvanceNext(int num, bool includeUseless)
        {
            if (!includeUseless)
            {
                return AdvanceNext(num);
            }
            // As in GetNext, the current token is the first one returned. Afterwards the position
            // rests just past the last token read. With CurrentPosition 3 and num 2 the new
            // position is 5.
            if (CurrentPosition + num > Source.Count)
            {
                return null;
            }
            IToken[] ret = new IToken[num];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = Source[CurrentPosition + i];
            }
            CurrentPosition += num;
            return ret;
        }
        /// <summary>
        /// Queries the next n tokens and advanced the current position (like query.Next(15).ToArray())
        /// </summary>
        /// <param name="num">The number of tokens to query</param>
        /// <returns>An array of the next num tokens or null if there were less than num tokens left</returns>
        public IToken[] AdvanceNext(int num, Predicate<IToken> condition)
        {
            // The scan starts at the current token, like GetNext(int, Predicate). Returning null
            // leaves CurrentPosition unchanged.
            IToken[] ret = new IToken[num];
            int lastPos = CurrentPosition;
            for (int i = 0; i < num; i++)
            {
                lastPos = GetNextIndex(condition, lastPos - 1);
                if (lastPos == -1)
                {
                    return null;
                }
                ret[i] = Source[lastPos];
                lastPos++;
            }
            // The position lands one past the last matched token, which need not itself match
            // condition and may equal Source.Count.
            CurrentPosition = lastPos;
            return ret;
        }

        /// <summary>
        /// Peeks the next important token without actually advancing
        /// </summary>
        /// <returns>The next important token or null if there's none</returns>
        public IToken PeekNext()
        {
            return PeekNext(token => token.IsImportant);
        }
        /// <summary>
        /// Peeks the next token without actually advancing
        /// </summary>
        /// <param name="includeUseless">Whether to include or omit non-important tokens</param>
        /// <returns>The next token or null if there's none</returns>
        public IToken PeekNext(bool includeUseless)
        {
            if (!includeUseless)
            {
                return PeekNext();
            }
            // With includeUseless set, this returns the token right after the current one, or null
            // at the end.
            return PeekNext(token => true);
        }
        /// <summary>
        /// Peeks the next token without actually advancing
        /// </summary>
        /// <param name="condition">The condition the token has to match</param>
        /// <returns>The next token or null if there's none</returns>
        public IToken PeekNext(Predicate<IToken> condition)
        {
            // Unlike GetNext(int, Predicate), the current token is excluded here, so peeking looks
            // strictly ahead.
            int index = GetNextIndex(condition, CurrentPosition);
            if (index == -1)
            {
                return null;
            }
            return Source[index];
        }

        /// <summary>
        /// Gets the current token, or the next important token if the current one is non-important
        /// </summary>
        /// <returns>A useful (or the current) token, or null past the end</returns>
        public IToken ThisOrNextUseful()
        {
            if (CurrentToken == null || CurrentToken.IsImportant)
            {
                return CurrentToken;
            }
            else
            {
                // If no important token follows, MoveNext leaves the position unchanged, so the
                // non-important current token is still returned.
                MoveNext();
                return CurrentToken;
            }
        }

        #region Implementation

        /// <summary>
        /// Returns the index of the first match strictly after position, or -1. Pass position - 1
        /// to include position itself.
        /// </summary>
        private int GetNextIndex(Predicate<IToken> condition, int position)
        {
            while (position + 1 < Source.Count)
            {
                position++;
                if (condition(Source[position]))
                {
                    return position;
                }
            }
            return -1;
        }

        #endregion
    }
}
