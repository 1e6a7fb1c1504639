/*
 * Carries a script's text together with the attributes of the tag that opened it, exposing the
 * text as both its short and string form; it always reports itself as important and returns one
 * fixed type code.
 */
using System;
using System.Collections.Generic;

namespace CoreLib.Compiliation.XHTML
{
    public struct ScriptToken : IToken
    {
        public Dictionary<string, string> Attributes { get; private set; }
        public string Script { get; private set; }

        public ScriptToken(string script, Dictionary<string, string> attributes)
            : this()
        {
            Script = script;
            Attributes = attributes;
        }

        public string StringRepresentation
        {
            get { return ShortRepresentation; }
        }

        public int Type
        {
            get { return 20004; }
        }

        public bool IsImportant
        {
            get { return true; }
        }

        public string ShortRepresentation
        {
            get { return Script; }
        }
    }
}
