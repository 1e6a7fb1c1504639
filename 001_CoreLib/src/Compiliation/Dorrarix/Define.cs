/*
 * Pulls DEFINE blocks out of a token stream. DefineCollection looks for pairs of type-10001 marker
 * tokens. For each pair, a Define reads the marker, the DEFINE word, a key and the tokens up to
 * the closing marker. It then sets every slot from the opening marker through the closing one to
 * null in the shared TokenizedData.
 */
using System;
using System.Collections.Generic;

namespace CoreLib.Compiliation.Dorrarix
{
    public sealed class Define
    {
        public string Key { get; private set; }
        public List<IToken> Data { get; private set; }
        public Define(TokenizedData data, ref int startIndex)
        {
            int startIndexBackup = startIndex;
            if (data[startIndex++].Type != 10001)
            {
                throw new UnexpectedSymbolException();
            }
            if (data[startIndex++].StringRepresentation != "DEFINE")
            {
                throw new UnexpectedSymbolException();
            }
            Key = data[startIndex++].ShortRepresentation;
            int nextIndex = startIndex;
            data.MoveNext(token => token.Type == 10001, ref nextIndex);
            Data = new List<IToken>(nextIndex - startIndex);
            for (int i = startIndex; i < nextIndex; i++)
            {
                Data.Add(data[i]);
            }
            // Stepping past the closing marker makes the clearing loop null it too; with markers
            // at 0 and 5, slots 0 to 5 are cleared.
            nextIndex++;
            for (int i = startIndexBackup; i < nextIndex; i++)
            {
                data[i] = null;
            }
            startIndex++;
        }
    }
    public sealed class DefineCollection : List<Define>
    {
        public DefineCollection(TokenizedData data)
        {
            for (int i = 0; i < data.TokenCount;)
            {
                data.MoveNext(token => token.Type == 10001, ref i);
                if (i == -1)
                {
                    return;
                }
                // The closing marker is searched from just after the opening one. If either marker
                // is missing (-1), the scan stops and later tokens stay untouched.
                int compareEnd = i + 1;
                data.MoveNext(token => token.Type == 10001, ref compareEnd);
                if (compareEnd == -1)
                {
                    return;
                }
                Add(new Define(data, ref i));
                // Resuming after the closing marker means the index that Define left in i is not
                // used.
                i = compareEnd + 1;
            }
        }
    }
}
