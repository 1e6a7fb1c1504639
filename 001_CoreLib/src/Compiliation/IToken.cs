using System;

namespace CoreLib.Compiliation
{
	/// <summary>
	/// Defines common variables for a token.
	/// </summary>
	public interface IToken
	{
		/// <summary>
		/// Gets the string that the token contains.
		/// </summary>
		string StringRepresentation { get; }

		/// <summary>
		/// Gets the type of the token, determinted by a constructor.
		/// </summary>
		int Type { get; }

		/// <summary>
		/// Gets whether or not the token is important. Tokens that are not important should be lost in structure translation.
		/// </summary>
		bool IsImportant { get; }

		/// <summary>
		/// Gets a shortened version of the token string.
		/// </summary>
		string ShortRepresentation { get; }
	}
}
