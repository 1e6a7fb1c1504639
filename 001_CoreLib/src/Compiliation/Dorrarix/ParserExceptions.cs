/*
 * Defines the parsing exception hierarchy: a general parser exception, a tokenizer subtype, and a
 * no-match exception that records where the tokenizer stopped. The no-match exception keeps its
 * constructor arguments as properties and also copies them into Data. That copy holds the offset,
 * a row and column computed from the loaded text, the text itself, each token definition's
 * ToString, and the tokens produced so far, which AddTokenList adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CoreLib.Compiliation.Dorrarix
{
    /// <summary>
    /// Represents an Exception that occures in the process of file (string list) parsing.
    /// </summary>
    public class ParserException : Exception
    {
        public ParserException(string message)
            : base(message)
        {

        }
    }

    /// <summary>
    /// Represents an Exception that occures in the process of IO operation parsing.
    /// </summary>
    public class TokenizerException : ParserException
    {
        public TokenizerException(string message)
            : base(message)
        {

        }
    }

    /// <summary>
    /// Represents an Exception that Occures in the process of matching data to a Token.
    /// </summary>
    public class TokenMatchNotFoundException : TokenizerException
    {
        public int CurrentPosition
        {
            get;
            private set;
        }

        public IEnumerable<TokenConstructor> TokenDefinitions
        {
            get;
            private set;
        }

        public string LoadedData
        {
            get;
            private set;
        }

        public IEnumerable<IToken> PreviousTokens
        {
            get;
            private set;
        }

        public bool KeptUnimportant
        {
            get;
            private set;
        }

        public TokenMatchNotFoundException(int currentPosition, IEnumerable<TokenConstructor> tokenDefinitions, string loadedData, IEnumerable<IToken> previousTokens, bool keptUnimportant)
            : base("The tokenizer was unable to match the data to a token.")
        {
            this.CurrentPosition = currentPosition;
            this.TokenDefinitions = tokenDefinitions;
            this.LoadedData = loadedData;
            this.PreviousTokens = previousTokens;
            this.KeptUnimportant = keptUnimportant;


            this.Data["Current position"] = currentPosition;

            int currentRow = 0;

            int currentColumn = 0;

            // Row and column are zero-based and come from scanning every character before the
            // offset, where a '\n' starts a new row. Example: for "ab\ncd" at offset 4, the scan
            // reaches column 2 after a and b, moves to row 1 column 0 on the newline, then column
            // 1 after c, giving (1, 1).
            for (int i = 0; i < currentPosition; i++)
            {
                if (loadedData[i] == '\n')
                {
                    currentRow++;
                    currentColumn = 0;
                }
                else
                {
                    currentColumn++;
                }
            }

            // Point only holds the pair here: X is the row and Y is the column.
            this.Data["Current row and column"] = new Point(currentRow, currentColumn);

            this.Data["Data to parse"] = loadedData;

            this.Data["Kept unimportant tokens"] = keptUnimportant;

            this.Data["Token definitions"] = "Count: " + tokenDefinitions.Count().ToString();

            int tokenDefinitionCount = 0;

            // Keys are "Token definition 0", "Token definition 1" and so on, in the order the
            // definitions are enumerated.
            foreach (var tokenConstructor in tokenDefinitions)
            {
                this.Data["Token definition " + tokenDefinitionCount] = tokenConstructor.ToString();
                tokenDefinitionCount++;
            }

            this.AddTokenList(previousTokens);
        }
    }
}
