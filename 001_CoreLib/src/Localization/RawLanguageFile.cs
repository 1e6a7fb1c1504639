using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Localization
{
	public class RawLanguageFile
	{
		/// <summary>
		/// Parse state is per thread, so constructors running on different threads do not share it.
		/// Field initializers do not run per thread, hence the null checks below.
		/// </summary>
		[ThreadStatic]
		static StringBuilder sb;
		[ThreadStatic]
		static string data;
		[ThreadStatic]
		static int length;
		[ThreadStatic]
		static int buffer;
		[ThreadStatic]
		static char c;
		[ThreadStatic]
		static List<string> currentStrings;
		List<string[]> defs = new List<string[]>();

		public RawLanguageFile(string FilePath)
		{
			if (CoreLib.Io.File.TryReadAllText(FilePath, out data) != Io.FileError.Success)
			{
				throw new Exception("error: " + FilePath);
			}

			// Each new thread sees these fields as null until they are created here.
			if (sb == null) sb = new StringBuilder(50);
			if (currentStrings == null) currentStrings = new List<string>(10);

			length = data.Length;
			buffer = 0;
			sb.Clear();
			currentStrings.Clear();
			while (true)
			{
				// A last line with no newline after it is still added. A trailing newline adds
				// nothing extra.
				if (buffer >= length)
				{//If we have collected any extra strings, force them into the collection
					if (currentStrings.Count != 0 || sb.Length != 0)
					{
						currentStrings.Add(sb.ToString());
						this.defs.Add(currentStrings.ToArray());
					}
					break;
				}
				// Fields are split at '^' and records at '\r'. The character after '\r' is skipped
				// unread, and a bare '\n' stays in the field text. For example, "a^b\r\nc" gives
				// ["a","b"] and ["c"].
				c = data[buffer++];

				//Next line
				if (c == '\r')
				{
					//Its used to move past the \n as on windows \r\n is used
					buffer++;
					//The last field has no caret after it
					currentStrings.Add(sb.ToString());
					sb.Clear();
					// An empty line gives a record with one empty field.
					this.defs.Add(currentStrings.ToArray());
					currentStrings.Clear();
				}
				else if (c == '^')
				{
					currentStrings.Add(sb.ToString());
					sb.Clear();
				}
				else
					sb.Append(c);
			}
		}
		/// <summary>
		/// Joins fields with '^' and ends each record with Environment.NewLine. Reading the result
		/// back splits only at '\r'.
		/// </summary>
		public string GetSaveString()
		{
			StringBuilder sb = new StringBuilder(5000);
			foreach (var strings in defs)
			{
				foreach (var s in strings)
				{
					sb.Append(s + "^");
				}
				// A record with no fields has no caret to remove, so only the newline is written.
				if (strings.Length != 0)
					sb.Remove(sb.Length - 1, 1); //Remove the last caret
				sb.AppendLine(); //Add a new line
			}
			return sb.ToString();
		}
	}
}
