using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CoreLib.Io;

namespace CoreLib.Compiliation.Dorrarix {
  /// <summary>
  /// Represents a file structured with Dorrarix.
  /// </summary>
  public sealed class DorrarixReader : Branch {
    #region Constructors

    /// <summary>
    /// Initializes a new Dorrarix data reader, with a string list of data.
    /// </summary>
    /// <param name="data">Raw string data.</param>
    public DorrarixReader(params string[] data)
      : this(data.AsEnumerable()) {
    }

    /// <summary>
    /// Initializes a new Dorrarix data reader, with an enumerable list of strings as data.
    /// </summary>
    /// <param name="dataList">String data list.</param>
    public DorrarixReader(IEnumerable<string> dataList)
      : base("root") {
      // '@' gets token type 10001, which differs from type 10000, the type the define substitution
      // below looks for.
      TokenConstructor[] builders = new TokenConstructor[] {
        new NumbersignCommentTokenConstructor(),
        new MultilineCommentTokenConstructor(),
        new WhitespaceTokenConstructor(),
        new SimpleTokenConstructor('=', new SimpleToken('=', CommonTokenTypes.EqualsSign)),
        new SimpleTokenConstructor('{', new SimpleToken('{', CommonTokenTypes.OpenBracket)),
        new SimpleTokenConstructor('}', new SimpleToken('}', CommonTokenTypes.CloseBracket)),
        new SimpleTokenConstructor('@', new SimpleToken('@', 10001)),
        new StringTokenConstructor(),
        new QuotedStringTokenConstructor(),
        new PointerTokenConstructor(),
      };

      TokenizedData tokens = new TokenizedData(builders, dataList, false);
      // The defines are collected from the tokens before Clean runs. Substitution then works on
      // the cleaned tokens.
      var defines = new DefineCollection(tokens);

      tokens.Clean();

      foreach (var def in defines) {
        // Every type 10000 token whose short form equals a define key is replaced by that define's
        // data.
        tokens.Replace(token => token.Type == 10000 && token.ShortRepresentation == def.Key, def.Data);
      }

      // A type 10000 token left after substitution had no matching define. The error quotes the
      // first input string that contains it; if no string does, First throws
      // InvalidOperationException.
      foreach (var token in tokens) {
        if (token.Type == 10000) {
          throw new PointerDestinationNotFoundException(token.ShortRepresentation, dataList.First(str => str.Contains(token.StringRepresentation)));
        }
      }

      TokenizedReader reader = new TokenizedReader(tokens);

      // Top-level items are parsed with the same precedence as inside a branch (branch, then leaf,
      // then twig) until no tokens remain.
      while (reader.PeekNext() != null) {
        try
        {
          if (Branch.NextIsBranch(reader))
          {
            Add(Branch.MakeBranch(reader));
          }
          else if (Leaf.NextIsLeaf(reader))
          {
            Add(Leaf.MakeLeaf(reader));
          }
          else if (Twig.NextIsTwig(reader))
          {
            Add(Twig.MakeTwig(reader));
          }
          else
          {
            throw new UndefinedStructureException(true, tokens, this, reader.CurrentPosition);
          }
        }
        catch (FlowControlException)
        {
          // A FlowControlException from nested parsing is reported with the reader's current
          // position.
          throw new UndefinedStructureException(true, tokens, this, reader.CurrentPosition);
        }
      }
    }

    /// <summary>
    /// Initializes a new, empty Dorrarix data reader.
    /// </summary>
    public DorrarixReader()
      : base("root") {
    }

    /// <summary>
    /// Initializes a new Dorrarix data reader from a Dorrarix source file.
    /// </summary>
    /// <param name="path">The path of the source file.</param>
    /// <returns>The Ramxit structure.</returns>
    /// <exception cref="System.ArgumentException">path was an empty string (""). -or- path contained one or more of the invalid characters defined in GetInvalidPathChars.</exception>
    /// <exception cref="System.ArgumentNullException">path is a null reference (Nothing in Visual Basic).</exception>
    /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid (for example, it is on an unmapped drive).</exception>
    /// <exception cref="System.IO.IOException">An I/O error occurred while opening the file. -or- Unable to read from the file specified by myfilename.</exception>
    /// <exception cref="System.IO.PathTooLongException">path exceeds the maximum number of characters defined by the system. For example, for file-based operations, if the path exceeds 259 characters or file names exceed 255 characters.</exception>
    /// <exception cref="System.Security.SecurityException">The caller does not have the required permission to perform this operation.</exception>
    /// <exception cref="System.UnauthorizedAccessException">The caller does not have the to file. A parent directory does not exist. Microsoft .NET Framework 2.0: This exception is also thrown when the file is marked as read-only and write-only access is specified. -or- path is a directory. -or- path specified a file that is hidden.</exception>
    /// <exception cref="System.Xml.XmlException">path was empty or contained invalid Dorrarix code.</exception>
    public static DorrarixReader FromFile(string path) {
      try {
        // The whole file is passed as one string to the params constructor.
        return new DorrarixReader(Io.File.ReadAllText(path));
      } catch (ParserException ex) {
        // The existing entries are copied out, cleared and added back after "File name", so the
        // file name is the first entry added.
        var list = new List<System.Collections.DictionaryEntry>();

        foreach (System.Collections.DictionaryEntry o in ex.Data) {
          list.Add(o);
        }

        ex.Data.Clear();
        ex.Data["File name"] = path;
        foreach(var o in list) {
            ex.Data[o.Key] = o.Value;
        }

        // A bare throw keeps the original stack trace of the parser exception.
        throw;
      }
    }

    #endregion

    #region Writing

    /// <summary>
    /// The root is written without its own "root = {" wrapper, with its children at depth 0. This
    /// matches the constructor, which parses top-level items directly.
    /// </summary>
    public void GetSaveString(StringBuilder builder) {
      foreach (var twig in Twigs) {
        twig.GetSaveString(ref builder, 0);
      }

      foreach (var branch in Branches) {
        branch.GetSaveString(ref builder, 0);
      }

      foreach (var leaf in Leaves) {
        leaf.GetSaveString(ref builder, 0);
      }
    }

    /// <summary>
    /// Saves the current structure to a file.
    /// </summary>
    /// <param name="path">File to save to.</param>
    /// <exception cref="System.ArgumentException">path was an empty string (""). -or- path contained one or more of the invalid characters defined in GetInvalidPathChars.</exception>
    /// <exception cref="System.ArgumentNullException">path is a null reference (Nothing in Visual Basic).</exception>
    /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid (for example, it is on an unmapped drive).</exception>
    /// <exception cref="System.IO.IOException">An I/O error occurred while opening the file. -or- Unable to read from the file specified by myfilename.</exception>
    /// <exception cref="System.IO.PathTooLongException">path exceeds the maximum number of characters defined by the system. For example, for file-based operations, if the path exceeds 259 characters or file names exceed 255 characters.</exception>
    /// <exception cref="System.Security.SecurityException">The caller does not have the required permission to perform this operation.</exception>
    /// <exception cref="System.UnauthorizedAccessException">The caller does not have the to file. A parent directory does not exist. Microsoft .NET Framework 2.0: This exception is also thrown when the file is marked as read-only and write-only access is specified. -or- path is a directory. -or- path specified a file that is hidden.</exception>
    public void Save(string path) {
      StringBuilder write = new StringBuilder();
      GetSaveString(write);
      // StreamWriter with a path overwrites any existing file and writes UTF-8 by default.
      using (StreamWriter writer = new StreamWriter(path)) {
        writer.Write(write.ToString());
      }
    }

    #endregion
  }
}
