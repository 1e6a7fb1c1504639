/*
 * Adds token details to an exception's Data dictionary for diagnostics, and declares an exception
 * type that carries no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreLib.Compiliation.Dorrarix
{
    internal static class ExceptionHelper
    {
        public static void AddTokenList(this Exception exception, IEnumerable<IToken> tokens)
        {
            var data = exception.Data;

            data["Current Token List"] = "Count: " + tokens.Count().ToString();

            var tokenCount = 0;

            foreach (var token in tokens)
            {
                // Keys follow the pattern "Token 0 ", "Token 0 Type", "Token 1 " and so on,
                // including the trailing space. Each index gets its own pair, so one call never
                // overwrites its own entries.
                var currTokenNumber = "Token " + tokenCount + " ";
                tokenCount++;
                data[currTokenNumber] = token.StringRepresentation;
                data[currTokenNumber + "Type"] = token.Type;
            }
        }
    }

    internal class FlowControlException : Exception
    {
        public FlowControlException()
            : base()
        {

        }
    }
}
