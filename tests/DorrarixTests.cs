/*
 * Tests the Dorrarix reader on the generated objects.txt and on short inline texts. The tests
 * cover branches, leaves, twigs, comments and defines that $ pointers expand, plus the errors for
 * an unclosed comment and an undefined pointer. The game folder fixture is shared through the
 * "Game folder" collection.
 */
using System.IO;
using System.Linq;
using CoreLib.Compiliation;
using CoreLib.Compiliation.Dorrarix;
using Xunit;

namespace MapTools.Tests
{
	/// <summary>
	/// The Dorrarix parse that the ObjectEditor reads objects.txt with.
	/// </summary>
	[Collection("Game folder")]
	public class DorrarixTests
	{
		private readonly GameFolderFixture game;

		public DorrarixTests(GameFolderFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void ObjectsFileReadsIntoBranchesLeavesAndDefines()
		{
			// The game folder generator wrote objects.txt into the fixture's working folder, so
			// the expected values are those it writes.
			var reader = new DorrarixReader(File.ReadAllText(Path.Combine(game.WorkingFolder, "objects.txt")));
			var objects = reader.GetBranches("object").ToArray();

			Assert.Equal("1", reader.GetLeafValue("ProvinceNameColumn"));
			Assert.Equal(new[] { "castle", "port" }, objects.Select(o => o.GetLeafValue("name")));
			var images = objects[0].GetBranches("image").ToArray();
			Assert.Equal(2, images.Length);
			Assert.Equal("gfx/castle.png", images[1].GetLeafValue("path"));
			Assert.Equal("16", images[1].GetBranch("bounds").GetLeafValue("x"));
			var color = images[1].GetBranch("transparency").GetBranch("color");
			// The color branch has no keys of its own; R, G and B come from the MAGENTA define
			// that $MAGENTA points to.
			Assert.Equal(new[] { "255", "0", "255" }, new[] { color.GetLeafValue("R"), color.GetLeafValue("G"), color.GetLeafValue("B") });
			Assert.Equal("yes", objects[1].GetLeafValue("ViewAllAtOnce"));
		}

		[Fact]
		public void TwigsCommentsAndALeafAtTheEndAreRead()
		{
			// The text holds an empty block comment, a twig of bare and quoted words, a line
			// comment ended by a newline, and a final leaf with no newline after it.
			var reader = new DorrarixReader("/**/ list = { a b \"c d\" } # note\nbranch = { key = value }\nlast = \"end\"");

			Assert.Equal(new[] { "a", "b", "c d" }, reader.GetTwigValues("list"));
			Assert.Equal("value", reader.GetBranch("branch").GetLeafValue("key"));
			Assert.Equal("end", reader.GetLeafValue("last"));
		}

		[Fact]
		public void UnclosedCommentIsATokenizerError()
		{
			Assert.Throws<CoreLib.Compiliation.Dorrarix.TokenMatchNotFoundException>(() => new DorrarixReader("a = b /* open"));
		}

		[Fact]
		public void ReaderToleratesRemovedTokensAndTheEnd()
		{
			var builders = new TokenConstructor[] { new WhitespaceTokenConstructor(), new SimpleTokenConstructor('@', new SimpleToken('@', 10001)), new StringTokenConstructor() };
			var defined = new TokenizedData(builders, false, "@ x y");
			// Removes a token so the reader meets a null entry, and building the reader must not
			// throw.
			defined[1] = null;
			new TokenizedReader(defined);

			var reader = new TokenizedReader(new TokenizedData(builders, false, "a"));
			Assert.Equal("a", reader.AdvanceNext(1)[0].ShortRepresentation);
			// Once the only token is consumed, nothing useful is left.
			Assert.Null(reader.ThisOrNextUseful());
		}

		[Fact]
		public void PointerToAnUndefinedNameIsAnError()
		{
			var error = Assert.Throws<PointerDestinationNotFoundException>(() => new DorrarixReader("@ DEFINE known a = b @\nx = { $unknown }"));

			Assert.Equal("unknown", error.Name);
		}
	}
}
