using System;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.XHTML
{
	/// <summary>
	/// Handles tokens such as comments, CDATA sections, and the document type tag.
	/// </summary>
	public sealed class EmptyTokenConstructor : TokenConstructor
	{
		#region Properties

		private StringBuilder builder = new StringBuilder();

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Reads a token and advances the position of the parsing engine.
		/// </summary>
		/// <param name="source">The source string to parse.</param>
		/// <param name="nextPos">The next position.</param>
		/// <param name="token">The constructed token.</param>
		/// <returns>True if a token was found, false otherwise.</returns>
		public override bool ReadToken(string source, ref int nextPos, out CoreLib.Compiliation.IToken token)
		{
			char currentChar = source[nextPos];
			if (currentChar == '<' && source[nextPos + 1] == '!')
			{
				nextPos += 2;
				// The builder is a field shared across calls, so it is cleared before each use.
				builder.Clear();

				if (string.CompareOrdinal(source, nextPos, "[CDATA[", 0, 7) == 0)
				{
					nextPos += 7;
					int endCDataPos = source.IndexOf("]]>", nextPos);
					if (endCDataPos == -1)
						throw new TokenizerException("A CDATA section is not closed.");
					// CDATA content is returned as a StringToken without the brackets, and reading
					// resumes just after "]]>".
					token = new StringToken(source.Substring(nextPos, endCDataPos - nextPos));
					nextPos = endCDataPos + 3;
					return true;
				}
				else if (string.CompareOrdinal(source, nextPos, "--", 0, 2) == 0) //Comments
				{
					nextPos += 2;
					int endCommentPos = source.IndexOf("-->", nextPos);
					if (endCommentPos == -1)
						throw new TokenizerException("A comment is not closed.");
					// The comment token keeps the leading "--" and trailing "--", so its
					// StringRepresentation rebuilds the full "<!--...-->".
					token = new EmptyToken(source.Substring(nextPos - 2, endCommentPos - nextPos + 4));
					nextPos = endCommentPos + 3;
					return true;
				}
				else if (string.CompareOrdinal(source, nextPos, "DOCTYPE", 0, 7) == 0)
				{
					int endTagPos = source.IndexOf('>', nextPos);
					// Keeps "DOCTYPE" and everything up to, but not including, the closing '>'.
					token = new EmptyToken(source.Substring(nextPos, endTagPos - nextPos));
					nextPos = endTagPos + 1;
					return true;
				}
				else
				{
					// Any other "<!" form is read up to the next '>', which is skipped.
					while (nextPos < source.Length && source[nextPos] != '>')
					{
						builder.Append(source[nextPos]);
						++nextPos;
					}
					++nextPos;
					token = new EmptyToken(builder.ToString());
					return true;
				}
			}
			else
			{
				token = null;
				return false;
			}
		}

		#endregion //Methods
	}
}
