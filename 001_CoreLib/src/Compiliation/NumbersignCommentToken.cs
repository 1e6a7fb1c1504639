/*
 * Reads a comment that begins with '#' and runs up to the end of its line, and wraps the text
 * after the '#' in a token that reports itself as an unimportant comment. One StringBuilder is
 * cleared and reused on every call, so calls on one instance share that buffer.
 */
using System;
using System.Text;

namespace CoreLib.Compiliation {
  public sealed class NumbersignCommentTokenConstructor : TokenConstructor {
    public override bool ReadToken(string source, ref int nextPos, out IToken token) {
      if (source[nextPos] == '#') {
        nextPos++;

        builder.Clear();
        // The loop stops before the '\n', so nextPos is left on the newline (or at source.Length)
        // for another constructor to read; for "# abc\n" the comment text is " abc".
        while (nextPos < source.Length && source[nextPos] != '\n') {
          builder.Append(source[nextPos]);
          nextPos++;
        }

        token = new NumbersignCommentToken(builder.ToString());
        return true;
      } else {
        token = null;
        return false;
      }
    }

    private StringBuilder builder = new StringBuilder();
  }

  public struct NumbersignCommentToken : IToken {
    public NumbersignCommentToken(string comment)
      : this() {
      Comment = comment;
    }

    public override string ToString() { return StringRepresentation; }

    #region Variables and Properties

    public string Comment { get; private set; }

    public string StringRepresentation {
      // Puts back the '#' that ReadToken skipped.
      get { return "#" + Comment; }
    }

    public int Type { get { return CommonTokenTypes.Comment; } }
    public bool IsImportant { get { return false; } }
    public string ShortRepresentation {
      get { return Comment; }
    }

    #endregion
  }
}
