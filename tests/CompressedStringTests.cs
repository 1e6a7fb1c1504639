/*
 * Checks that two CompressedStrings made from the same 403-character text compare and hash alike,
 * and that comparison, prefix tests, slicing and search count characters.
 */
using CoreLib;
using Xunit;

namespace MapTools.Tests
{
	/// <summary>
	/// CoreLib's CompressedString, on a text long enough to be compressed and of two-byte characters.
	/// </summary>
	public class CompressedStringTests
	{
		/// <summary>
		/// 400 copies of a non-ASCII character plus "end" make 403 characters.
		/// </summary>
		private static readonly string Text = new string('\u00e9', 400) + "end";

		[Fact]
		public void CompressedTextComparesHashesAndSlicesByItsCharacters()
		{
			var text = new CompressedString(Text);
			var same = new CompressedString(Text);

			Assert.True(text.Equals((object)same));
			Assert.Equal(text.GetHashCode(), same.GetHashCode());
			Assert.Equal(0, text.CompareTo((object)same));
			// The full text ranks above its own 300-character prefix.
			Assert.True(text.CompareTo(new string('\u00e9', 300)) > 0);
			Assert.True(text.StartsWith(new string('\u00e9', 300)));
			Assert.Equal(new string('\u00e9', 100), text.Substring(250, 100).ToString());
			// A search starting at 250 finds a match right at the start index.
			Assert.Equal(250, text.IndexOf('\u00e9', 250, 100));
			text.Dispose();
			Assert.Equal(0, text.GetHashCode());
		}
	}
}
