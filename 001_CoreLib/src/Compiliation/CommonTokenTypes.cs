using System;

namespace CoreLib.Compiliation
{
	/// <summary>
	/// Contains common token types found in many languages.
	/// </summary>
	public static class CommonTokenTypes
	{
		/// <summary>
		/// Type of token that is whitespace (such as tabs [ \t ] and spaces [ \s ]).
		/// </summary>
		/// <remarks>New lines [ \n \r ] are not classified as Whitespace.</remarks>
		public const int Whitespace = 10;
		
		/// <summary>
		/// Type of token that is a comment. Can be single-line or multi-line.
		/// </summary>
		public const int Comment = 11; // "//" "/* */"
		
		/// <summary>
		/// Type of token that is an unquoted string (literal). String can not contain any whitespace and can not start with a digit. Only letters are allowed.
		/// </summary>
		public const int String = 20; // abc
		
		/// <summary>
		/// Type of token that is a quoted string. Double quotes (") are only used.
		/// </summary>
		public const int QuotedString = 21; // "abc"
		
		/// <summary>
		/// Type of token that is a single-quoted string. Single quotes (') are only used.
		/// </summary>
		public const int SingleQuotedString = 22; // 'abc'
		
		/// <summary>
		/// Type of token that is an identifier. An identifier is a string that starts with a letter or a number and contains letters, numbers, and/or underscores.
		/// </summary>
		public const int Identifier = 23; // abc or 1abc or _abc or 1abc
		
		/// <summary>
		/// Type of token that is an integer. An integer is a string of whole numbers with an optional negation sign. Constist of [ \-0-9 ].
		/// </summary>
		public const int Integer = 24; // 123
		
		/// <summary>
		/// Type of token that is a decimal. A decmimal is a string of whole numbers with an optional negation sign. Works exactly like Integers with an extra dot (.) in the middle. Consists of [ .\-0-9 ].
		/// </summary>
		public const int Decimal = 25; // 123.456

		//Character identifiers
		/// <summary>
		/// Type of token that is an equals sign [ = ].
		/// </summary>
		public const int EqualsSign = 30; // =
		
		/// <summary>
		/// Type of token that is an opening bracket [ [ ].
		/// </summary>
		public const int OpenBracket = 31; // [
		
		/// <summary>
		/// Type of token that is a closing bracket [ ] ].
		/// </summary>
		public const int CloseBracket = 32; // ]
		
		/// <summary>
		/// Type of token that is an opening angle bracket [ &lt; ].
		/// </summary>
		public const int OpenAngleBracket = 33; // <
		
		/// <summary>
		/// Type of token that is a closing angle bracket [ &gt; ].
		/// </summary>
		public const int CloseAngleBracket = 34; // >
		
		/// <summary>
		/// Type of token that is a forward slash [ / ].
		/// </summary>
		public const int ForwardSlash = 35; // /
		
		/// <summary>
		/// Type of token that is a backward slash [ \ ].
		/// </summary>
		public const int Backslash = 36; // \
	}
}
