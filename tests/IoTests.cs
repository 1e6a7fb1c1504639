/*
 * Writes data through CoreLib's stream, file and language-file types and reads it back to check
 * the round trip. Data goes into memory streams or into files in a fresh folder per file from
 * NewFile, so no test sees another test's files. Warning 618, use of obsolete members, is turned
 * off so that those members can still be tested.
 */
using System;
using System.IO;
using CoreLib.Io;
using CoreLib.Localization;
using Xunit;

#pragma warning disable 618

namespace MapTools.Tests
{
	/// <summary>
	/// CoreLib's binary streams, tree files, line reader and language files.
	/// </summary>
	public class IoTests
	{
		/// <summary>
		/// Each call makes a new folder, so a path is never reused between tests.
		/// </summary>
		private static string NewFile(string name)
		{
			return Path.Combine(GameFolderFixture.NewFolder(), name);
		}

		[Fact]
		public void BinaryStreamReadsBackTheStringsItWrites()
		{
			var raw = new MemoryStream();
			var stream = new BinaryStream(raw);
			stream.WriteString("h\u00e9llo");
			stream.WritePaddedPascalString("ab", 4);
			// "a\nb" is three characters, and with its length byte it fills the 4-byte width
			// exactly.
			stream.WritePaddedPascalString("a\nb", 4);
			stream.WriteByte(7);

			// The first two terms fit a 4-byte prefix followed by two bytes for each of the five
			// characters. Each padded string then takes exactly 4 bytes, and the final byte takes
			// 1.
			Assert.Equal(4 + 10 + 4 + 4 + 1, raw.Length);
			stream.Position = 0;
			Assert.Equal("h\u00e9llo", stream.ReadString());
			Assert.Equal("ab", stream.ReadPaddedPascalString(4));
			// Reading expands the stored line feed to CR LF.
			Assert.Equal("a\r\nb", stream.ReadPaddedPascalString(4));
			Assert.Equal(7, stream.ReadByte());
		}

		[Fact]
		public void ReadsPastTheEndThrow()
		{
			var stream = new BinaryStream(new MemoryStream(new byte[] { 1, 2, 3, 4, 5, 6 }));

			// Little-endian: bytes 1, 2, 3, 4 read as 0x04030201, which leaves only 2 bytes for
			// the next read.
			Assert.Equal(0x04030201, stream.ReadInt32());
			Assert.Throws<EndOfStreamException>(() => stream.ReadInt32());
			stream.Position = 4;
			// From position 4 only bytes 5 and 6 remain, so a 3-byte read, or a string with no
			// terminator before the end, runs past the end.
			Assert.Throws<EndOfStreamException>(() => stream.ReadBytes(3));
			stream.Position = 4;
			Assert.Throws<EndOfStreamException>(() => stream.ReadNullTerminatedPascalString());
		}

		[Fact]
		public void ByteWriterPadsPascalStringsAndCommitsOnce()
		{
			var path = NewFile("out.bin");
			// The explicit Close followed by Dispose must still leave a single copy of the 4-byte
			// padded string in the file.
			using (var writer = new ByteWriter(path))
			{
				writer.WriteAsPaddedPascalString("ab", 4);
				writer.Close();
			}

			Assert.Equal(new byte[] { 2, (byte)'a', (byte)'b', 0 }, System.IO.File.ReadAllBytes(path));
		}

		[Fact]
		public void TreeFileSavesAndReloadsTheSameTwigsAndBranches()
		{
			var path = NewFile("tree.txt");
			// The input mixes a bare-value twig and a key = value branch with uneven spacing. Save
			// writes back to the same path, which the reload then parses.
			System.IO.File.WriteAllText(path, "list={a b}\nbranch = { key = value }\n");
			var tree = new TreeParser(path);
			Assert.Equal(new[] { "a", "b" }, tree.GetTwigValues("list"));

			tree.Save();
			var reloaded = new TreeParser(path);

			Assert.Equal(new[] { "a", "b" }, reloaded.GetTwigValues("list"));
			Assert.Equal("value", reloaded.GetBranch("branch").GetLeafValue("key"));
		}

		[Fact]
		public void CleanLinesOfAMissingFileIsAnError()
		{
			// A missing file surfaces as an IOException rather than as an empty result. The
			// namespace is written out because System.IO.File is also in scope.
			Assert.Throws<IOException>(() => CoreLib.Io.File.ReadAndCleanLines(NewFile("missing.txt")));
		}

		[Fact]
		public void LanguageFileKeepsTheLastFieldOfEachLine()
		{
			var path = NewFile("text.csv");
			// The input uses CR LF and has no final newline. The saved text ends every line,
			// including the last, with Environment.NewLine. Parsing the file a second time gives
			// the same string.
			System.IO.File.WriteAllText(path, "KEY1^one^uno\r\nKEY2^two^dos");
			var expected = "KEY1^one^uno" + Environment.NewLine + "KEY2^two^dos" + Environment.NewLine;

			Assert.Equal(expected, new RawLanguageFile(path).GetSaveString());
			Assert.Equal(expected, new RawLanguageFile(path).GetSaveString());
		}
	}
}
