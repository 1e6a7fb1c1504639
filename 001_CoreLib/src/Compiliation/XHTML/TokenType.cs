using System;

namespace CoreLib.Compiliation.XHTML
{
	/// <summary>
	/// Contains common token types found in XHTML or XML text.
	/// </summary>
	public static class TokenType
	{
		/// <summary>
		/// Type of token that is whitespace (such as spaces, tabs, and new lines).
		/// </summary>
		public const int Whitespace = CoreLib.Compiliation.CommonTokenTypes.Whitespace;
		
		/// <summary>
		/// Type of token that is an XML comment.
		/// </summary>
		public const int Comment = 20000;
		
		/// <summary>
		/// Type of token that contains tags. Tokens of this type are complex tokens that inturn contain many different tokens.
		/// </summary>
		public const int Tag = 20001;
		
		/// <summary>
		/// Type of token that contains text literals. These are simple strings of text.
		/// </summary>
		public const int Literal = 20002;
		
		/// <summary>
		/// Type of token that contains tags that consist of "data" and the greater than sign. These tags are CDATA, DOCTYPE, and &lt;!...&gt;. With the exception of CDATA, these tags are not important and should be discarded after the reading stage.
		/// </summary>
		public const int Empty = 20003;
		
		/// <summary>
		/// Internal use only.
		/// </summary>
		public const int Script = 20004;
	}
}
