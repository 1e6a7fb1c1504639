/*
 * Percent-encodes reserved characters and turns spaces into '+', and decodes both back.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace CoreLib.Compiliation
{
	/// <summary>
	/// Encodes a string to application/x-www-form-urlencoded format.
	/// </summary>
	public static class PercentEncoder
	{
		/// <summary>
		/// Each of these is written as '%' plus its uppercase hex code, e.g. '/' becomes %2F. Every
		/// other character passes through unchanged, except space.
		/// </summary>
		private static char[] specialChars = new char[] { '!', '*', '\'', '(', ')', ';', ':', '@', '&', '=', '+', '$', ',', '/', '?', '%', '#', '[', ']' };

		/// <summary>
		/// Encodes the specified string.
		/// </summary>
		/// <param name="value">The string to encode.</param>
		/// <returns>An encoded version of the inputted string.</returns>
		public static string Encode(string value)
		{
			StringBuilder builder = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (specialChars.Contains(c))
				{
					builder.Append('%');
					byte b = (byte)c;
					// Every listed character is at least 0x21, so the unpadded "X" format always
					// yields two digits.
					builder.Append((b).ToString("X"));
				}
				else if (c == ' ')
				{
					builder.Append('+');
				}
				else
					builder.Append(c);
			}
			return builder.ToString();
		}

		public static string Decode(string value)
		{
			StringBuilder builder = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; ++i)
			{
				if (value[i] == '%')
				{
					// Each '%' needs two hex digits after it: Substring throws if fewer than two
					// characters remain, and byte.Parse throws FormatException on non-hex text.
					byte b = byte.Parse(value.Substring(i + 1, 2), NumberStyles.AllowHexSpecifier);
					// This moves i onto the second digit; the loop's ++i then steps past it.
					i += 2;
					builder.Append((char)b);
				}
				else if (value[i] == '+')
					builder.Append(' ');
				else
					builder.Append(value[i]);
			}
			return builder.ToString();
		}
	}
}
