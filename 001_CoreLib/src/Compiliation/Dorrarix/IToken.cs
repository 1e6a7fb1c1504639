/*
 * Declares fixed one-character tokens for the Dorrarix compilation code and the exception type for
 * parse errors. Each token is a stateless struct whose properties return constants: the character
 * it stands for, its TokenType, and IsImportant as true. ParseException adds nothing to Exception
 * beyond the three usual constructors.
 */
using System;

namespace CoreLib.Compiliation.Dorrarix
{
	public struct EqualsToken :IToken
	{
		public string StringRepresentation { get { return "="; } }
		public TokenType Type { get { return TokenType.Equals; } }
		public bool IsImportant{ get { return true; } }
		/// <summary>
		/// With no fields, all instances are equal and cheap to copy; this returns the same
		/// constant as StringRepresentation.
		/// </summary>
		public string ShortRepresentation{ get { return StringRepresentation; } }
	}

	public struct OpeningBracketToken :IToken
	{
		public string StringRepresentation { get { return "{"; } }
		public TokenType Type { get { return TokenType.OpenBracket; } }
		public bool IsImportant{ get { return true; } }
		public string ShortRepresentation{ get { return StringRepresentation; } }
	}

	public struct ClosingBracketToken :IToken
	{
		public string StringRepresentation { get { return "}"; } }
		public TokenType Type { get { return TokenType.CloseBracket; } }
		public bool IsImportant{ get { return true; } }
		public string ShortRepresentation{ get { return StringRepresentation; } }
	}

	public struct BorderToken :IToken
	{
		public string StringRepresentation { get { return "@"; } }
		public TokenType Type { get { return TokenType.Boundary; } }
		public bool IsImportant{ get { return true; } }
		public string ShortRepresentation{ get { return StringRepresentation; } }
	}

	public class ParseException :Exception
	{
		public ParseException() : base()
		{
		}

		public ParseException (string message) : base (message)
		{
		}

		public ParseException (string message, Exception innerException) : base (message, innerException)
		{
		}
	}		
}
