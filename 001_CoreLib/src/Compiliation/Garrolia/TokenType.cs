/*
 * Int token codes: Whitespace and String reuse the common values 10 and 20, and Literal is 3.
 */
using System;

namespace CoreLib.Compiliation.Garrolia
{
	public static class TokenType
	{
		public const int Whitespace = CoreLib.Compiliation.CommonTokenTypes.Whitespace;
		public const int String = CoreLib.Compiliation.CommonTokenTypes.String;
		public const int Literal = 3;
	}

	/// <summary>
	/// Symbol kinds numbered from zero, separate from the int codes above.
	/// </summary>
	public enum TokenTypeA
	{
		Whitespace,
		String,
		Literal,
		AreEqual,
		NotEqual,
		GreaterThan,
		LessThan,
		GreaterOrEqualThan,
		LessOrEqualThan,
		Not,
		PlusSign,
		MinusSign,
		MultiplySign,
		RemainderSign,
		DivisionSign,
		DotSign,
		OpeningParentheses,
		ClosingParentheses,
	}
}
