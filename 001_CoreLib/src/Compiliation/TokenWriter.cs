/*
 * QuotedStringTokenConstructor takes a double-quoted run that starts at nextPos and returns its
 * contents as a QuotedStringToken. Escape handling is controlled by one static flag shared by
 * every instance, and it defaults to on. The token stores the text without quotes.
 * StringRepresentation adds the quotes back, and ShortRepresentation returns the bare text.
 */
using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation
{
	/// <summary>
	/// Reads a double-quoted string token, optionally resolving escape sequences.
	/// </summary>
	public class QuotedStringTokenConstructor : TokenConstructor
	{
		private static bool useEscapes;
		static QuotedStringTokenConstructor()
		{
			UseEscapes = true;
		}

		public static bool UseEscapes
		{
			get { return useEscapes; }
			set { useEscapes = value; }
		}

		StringBuilder builder = new StringBuilder();
		public override bool ReadToken(string source, ref int nextPos, out IToken token)
		{
			if (source[nextPos] == '"')
			{
				int start = nextPos;
				nextPos++;
				builder.Clear();
				while (nextPos < source.Length && source[nextPos] != '"')
				{
					char c = source[nextPos++];
					if (c == '\\' && useEscapes)
					{
						// ReadEscapeSequence takes nextPos by ref, so it moves the position past
						// the escape itself.
						builder.Append(EscapedCharacters.ReadEscapeSequence(source, ref nextPos));
					}
					else
					{
						builder.Append(c);
					}
				}
				// A quote that is never closed is declined, so the tokenizer reports the position.
				if (nextPos >= source.Length)
				{
					// Resetting to the opening quote leaves the caller's position as if nothing
					// had been consumed.
					nextPos = start;
					token = null;
					return false;
				}
				// This skips the closing quote. For `"ab" x` at 0, the token is ab and nextPos
				// ends at 4.
				nextPos++;
				token = new QuotedStringToken(builder.ToString());
				return true;
			}
			token = null;
			return false;
		}
	}
	public struct QuotedStringToken : IToken
	{
		public QuotedStringToken(string contents)
		{
			innerData = contents;
		}
		#region IToken Members
		string innerData;
		public string StringRepresentation
		{
			get
			{
				return "\"" + innerData + "\"";
			}
		}
		public int Type { get { return CommonTokenTypes.QuotedString; } }
		public bool IsImportant { get { return true; } }
		#endregion

		public string ShortRepresentation
		{
			get { return innerData; }
		}

		public override string ToString()
		{
			return StringRepresentation;
		}
	}
}
