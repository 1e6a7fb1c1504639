/*
 * Twig is a tree part that holds a key and a flat list of string values, saved in the form `key =
 * { a b }`. NextIsTwig only peeks at upcoming tokens to decide whether the reader is at that form,
 * and MakeTwig then consumes it. GetSaveString indents with one tab per depth level, while
 * GetDebugString indents with five spaces per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix
{ 
	public sealed class Twig : TreePart
	{
		public List<string> Values { get; private set; } 

		public Twig(string key)
			: base(key)
		{
			Values = new List<string>();
		}
		 

		public override void GetSaveString(ref StringBuilder source, int depth)
		{
			for (int j = 0; j < depth; j++)
			{
				source.Append("\t");
			}
			source.Append(Key);
			source.Append(" = { ");
			foreach (var val in Values)
			{
				source.Append(val + " ");
			}
			source.Append("}\r\n");
		}

		  

		public static Twig MakeTwig(TokenizedReader reader)
		{
			//First token would be the key to the tag, the 2nd one is a equals detilimiter
			IToken[] next = reader.AdvanceNext(2);
			IToken nameToken = next[0];
			Twig twig = new Twig(nameToken.ShortRepresentation);
			while (reader.MoveNext())
			{
				if (reader.CurrentToken.Type == CommonTokenTypes.CloseBracket) break;
				twig.Values.Add(reader.CurrentToken.ShortRepresentation);
			}
			//Move past the opening curly
			reader.MoveNext();
			return twig;
		}
		public static bool NextIsTwig(TokenizedReader reader)
		{
			//Short tag
			IToken[] next = reader.GetNext(5);
			if (next == null)
			{
				next = reader.GetNext(4);
				if (next != null && next[0].Type == CommonTokenTypes.String && next[1].Type == CommonTokenTypes.EqualsSign
					&& next[2].Type == CommonTokenTypes.OpenBracket && next[3].Type == CommonTokenTypes.CloseBracket)
				{
					return true;
				}
				return false;
			}
			IToken key = next[0];
			IToken equals = next[1];
			IToken spacer = next[2];
			IToken token = next[3];
			IToken extra = next[4];
			if (key == null || equals == null || spacer == null || token == null || extra == null) return false;
			if (key.Type != CommonTokenTypes.String || equals.Type != CommonTokenTypes.EqualsSign || spacer.Type != CommonTokenTypes.OpenBracket) return false;

			// Both `k = { }` and `k = { a }` are accepted. A value must be followed by another
			// value or a close bracket.
			if (token.Type == CommonTokenTypes.CloseBracket) return true;

			if (token.Type == CommonTokenTypes.String || token.Type == CommonTokenTypes.QuotedString)
			{
				if (extra.Type == CommonTokenTypes.String || extra.Type == CommonTokenTypes.QuotedString || extra.Type == CommonTokenTypes.CloseBracket)
				{
					return true;
				}
			}
			return false;
		}
		 
		 
		public override void GetDebugString(ref StringBuilder source, int depth)
		{
			string spacer = new string(' ', depth * 5);
			source.Append(spacer);
			source.Append("Twig { ");
			source.Append("Key: " + Key + " ");
			source.Append("Values: { ");
			source.Append(string.Join(", ", Values.ToArray()));
			source.AppendLine(" } } ");
		}
	} 

}
