using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CoreLib.Compiliation.Dorrarix {
  /// <summary>
  /// Represents a structure in a Dorrarix tree.
  /// </summary>
  public class Branch : TreePart, IEnumerable<Branch> {
    #region Constructors

    /// <summary>
    /// Initializes a new Dorrarix branch with a specified key.
    /// </summary>
    /// <param name="key">The key of the branch.</param>
    public Branch(string key)
      : base(key) {
      // The lists start empty and have private setters, so Branches, Twigs and Leaves are never
      // null on a constructed branch and the lookups below can iterate without null checks.
      Branches = new List<Branch>();
      Twigs = new List<Twig>();
      Leaves = new List<Leaf>();
    }

    #endregion

    #region Data Methods
    #region Leaf

    /// <summary>
    /// Attempts to return the value of the first leaf found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the leaf to return the value of.</param>
    /// <returns>The value of the leaf. If no leaf is found, returns null.</returns>
    public string TryGetLeafValue(string key) {
      // Keys match with ordinal, case-insensitive comparison, and the first match in insertion
      // order wins. Later leaves with the same key are reachable only through GetLeafValues or
      // GetLeaves.
      foreach (var leaf in Leaves) {
        if (string.Equals(leaf.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return leaf.Value;
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the value of the first leaf found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the leaf to return the value of.</param>
    /// <returns>The value of the leaf.</returns>
    /// <exception cref="CoreLib.Compiliation.Dorrarix.StructureNotFoundException">The leaf with the specified key could not be found.</exception>
    public string GetLeafValue(string key) {
      var val = TryGetLeafValue(key);

      // A leaf whose stored value is null looks the same as a missing leaf, so it also throws
      // here.
      if (val == null) {
        throw new StructureNotFoundException(this, typeof(Leaf), key);
      }

      return val;
    }

    /// <summary>
    /// Gets the values of all leaves found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the leaf to return the value of.</param>
    /// <returns>The values of all found leaves.</returns>
    public IEnumerable<string> GetLeafValues(string key) {
      // This query is deferred and runs when enumerated. Leaves added before that point are
      // included, and changing Leaves during enumeration throws.
      return Leaves.Where(leaf => string.Equals(leaf.Key, key, StringComparison.OrdinalIgnoreCase))
        .Select(leaf => leaf.Value);
    }

    /// <summary>
    /// Gets the values of all leaves in this branch.
    /// </summary>
    /// <returns>The values of all found leaves.</returns>
    public IEnumerable<string> GetLeafValues() {
      return Leaves.Select(leaf => leaf.Value);
    }

    /// <summary>
    /// Gets all leaves in this branch with the specified key.
    /// </summary>
    /// <param name="key">The key of the leaf to return.</param>
    /// <returns>The found leaves.</returns>
    public IEnumerable<Leaf> GetLeaves(string key) {
      return Leaves.Where(leaf => string.Equals(leaf.Key, key, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Gets all leaves in this branch.
    /// </summary>
    /// <returns>The found leaves.</returns>
    public IEnumerable<Leaf> GetLeaves() {
      // The identity Select hides the list itself, so the result cannot be cast back to List<Leaf>
      // and changed.
      return Leaves.Select(leaf => leaf);
    }

    /// <summary>
    /// Determines wether a leaf with a specified key is in this branch.
    /// </summary>
    /// <param name="key">The key to seek.</param>
    /// <returns>Wether a leaf with the specified key was found.</returns>
    public bool ContainsLeaf(string key) {
      foreach (var leaf in Leaves) {
        if (string.Equals(leaf.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
      }

      return false;
    }

    #endregion

    #region Branch

    /// <summary>
    /// Attempts to return the first branch found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the branch to return.</param>
    /// <returns>The specified branch. If no branch was found, returns null.</returns>
    public Branch TryGetBranch(string key) {
      foreach (var branch in Branches) {
        if (string.Equals(branch.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return branch;
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the first branch found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the branch to return.</param>
    /// <returns>The specified branch.</returns>
    /// <exception cref="CoreLib.Compiliation.Dorrarix.StructureNotFoundException">The specified branch could not be found.</exception>
    public Branch GetBranch(string key) {
      var branch = TryGetBranch(key);

      if (branch == null) {
        throw new StructureNotFoundException(this, typeof(Branch), key);
      }

      return branch;
    }

    /// <summary>
    /// Gets all branches in this branch found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the branches to return.</param>
    /// <returns>The found branches.</returns>
    public IEnumerable<Branch> GetBranches(string key) {
      return Branches.Where(branch => string.Equals(branch.Key, key, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Gets all branches in this branch.
    /// </summary>
    /// <returns>The found branches.</returns>
    public IEnumerable<Branch> GetBranches() {
      return Branches.Select(branch => branch);
    }

    /// <summary>
    /// Determines wether a branch with a specified key is in this branch.
    /// </summary>
    /// <param name="key">The key to seek.</param>
    /// <returns>Wether a branch with the specified key was found.</returns>
    public bool ContainsBranch(string key) {
      foreach (var branch in Branches) {
        if (string.Equals(branch.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
      }

      return false;
    }

    #endregion

    #region Twig

    /// <summary>
    /// Gets the first twig found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the twig to return.</param>
    /// <returns>The specified twig.</returns>
    /// <exception cref="CoreLib.Compiliation.Dorrarix.StructureNotFoundException">The specified twig could not be found.</exception>
    public List<string> GetTwigValues(string key) {
      var val = TryGetTwigValues(key);
      if (val == null) {
        throw new StructureNotFoundException(this, typeof(Twig), key);
      }
      return val;
    }

    /// <summary>
    /// Attempts to return the first twig found with the specified key in this branch.
    /// </summary>
    /// <param name="key">The key of the twig to return.</param>
    /// <returns>The specified twig. If no twig was found, returns null.</returns>
    public List<string> TryGetTwigValues(string key) {
      foreach (var twig in Twigs) {
        if (string.Equals(twig.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return twig.Values;
        }
      }

      return null;
    }

    /// <summary>
    /// Gets all twigs in this branch.
    /// </summary>
    /// <returns>The twigs.</returns>
    public IEnumerable<Twig> GetTwigs() {
      return Twigs.Select(twig => twig);
    }

    /// <summary>
    /// Determines wether a twig with a specified key is in this branch.
    /// </summary>
    /// <param name="key">The key to seek.</param>
    /// <returns>Wether a twig with the specified key was found.</returns>
    public bool ContainsTwig(string key) {
      foreach (var twig in Twigs) {
        if (string.Equals(twig.Key, key, StringComparison.OrdinalIgnoreCase)) {
          return true;
        }
      }

      return false;
    }

    #endregion
    #endregion

    #region Parser Methods

    /// <inheritdoc />
    public override void GetSaveString(ref StringBuilder source, int depth) {
      source.Append('\t', depth);
      source.Append(Key);

      // The one-line form is used only when the branch holds nothing but at most four leaves. An
      // empty branch writes "key = { }", and three leaves are written space-separated between the
      // braces.
      if (Twigs.Count == 0 && Branches.Count == 0 && Leaves.Count <= 4) {
        source.Append(" = { ");

        foreach (var leaf in Leaves) {
          leaf.GetShortSaveString(source);
          source.Append(' ');
        }

        source.AppendLine("}");
      } else {
        // Children are written as twigs, then branches, then leaves, each one tab deeper. The
        // reader accepts children in any order, so this order affects only layout.
        source.Append(" = { \r\n");
        foreach (var twig in Twigs) {
          twig.GetSaveString(ref source, depth + 1);
        }

        foreach (var branch in Branches) {
          branch.GetSaveString(ref source, depth + 1);
        }

        foreach (var leaf in Leaves) {
          leaf.GetSaveString(ref source, depth + 1);
        }

        // The closing brace is indented to the same depth as the key line.
        for (int i = 0; i < depth; ++i) {
          source.Append("\t");
        }

        source.AppendLine("}");
      }
    }

    /// <summary>
    /// Reads the next branch from the reader.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    /// <returns>Returns the next branch.</returns>
    public static Branch MakeBranch(TokenizedReader reader) {
      // This method expects NextIsBranch to have returned true. It peeks four tokens only to spot
      // the "key = { {" form.
      var tokens = reader.GetNext(4);

      if (tokens[0].Type == CommonTokenTypes.String &&
        tokens[1].Type == CommonTokenTypes.EqualsSign &&
        tokens[2].Type == CommonTokenTypes.OpenBracket &&
        tokens[3].Type == CommonTokenTypes.OpenBracket) {
        // Sneaky root branch

        var branch = new Branch(tokens[0].ShortRepresentation);

        // Consumes the key, '=' and both opening brackets.
        reader.AdvanceNext(4);

        // Every child must be a recognised branch, leaf or twig. Anything else raises
        // FlowControlException, which DorrarixReader turns into UndefinedStructureException.
        while (reader.ThisOrNextUseful().Type != CommonTokenTypes.CloseBracket) {
          if (NextIsBranch(reader)) {
            branch.Branches.Add(MakeBranch(reader));
          } else if (Leaf.NextIsLeaf(reader)) {
            branch.Leaves.Add(Leaf.MakeLeaf(reader));
          } else if (Twig.NextIsTwig(reader)) {
            branch.Twigs.Add(Twig.MakeTwig(reader));
          } else {
            throw new FlowControlException();
          }
        }

        // Consumes two tokens, one for each opening bracket of the double-bracket form.
        reader.MoveNext();
        reader.MoveNext();

        return branch;
      } else {
        // Consumes the key, '=' and '{'. The key is taken from the first token.
        var next = reader.AdvanceNext(3);
        var varToken = next[0];

        var branch = new Branch(varToken.ShortRepresentation);

        while (reader.ThisOrNextUseful().Type != CommonTokenTypes.CloseBracket) {
          if (NextIsBranch(reader)) {
            branch.Branches.Add(MakeBranch(reader));
          } else if (Leaf.NextIsLeaf(reader)) {
            branch.Leaves.Add(Leaf.MakeLeaf(reader));
          } else if (Twig.NextIsTwig(reader)) {
            branch.Twigs.Add(Twig.MakeTwig(reader));
          } else {
            throw new FlowControlException();
          }
        }

        // Consumes the single closing bracket.
        reader.MoveNext();

        return branch;
      }
    }
    #region NextIs***

    /// <summary>
    /// Determines wether the reader's next token(s) are a branch.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    /// <returns>Wether the next content is a branch.</returns>
    public static bool NextIsBranch(TokenizedReader reader) {
      // Five tokens are needed to tell "key = { a = ..." apart from other forms. A null result
      // means this is not a branch.
      var tokens = reader.GetNext(5);

      if (tokens == null) {
        return false;
      } else if (tokens[0].Type == CommonTokenTypes.String &&
        tokens[1].Type == CommonTokenTypes.EqualsSign &&
        tokens[2].Type == CommonTokenTypes.OpenBracket &&
        tokens[3].Type == CommonTokenTypes.OpenBracket) {
        // Sneaky root branch

        return true;
      }

      var varToken = tokens[0];
      var assignToken = tokens[1];
      var openBranchToken = tokens[2];
      var firstInside = tokens[3];
      var secondInside = tokens[4];

      // The array can be present while single entries are null, so each token is checked before
      // its Type is read.
      if (varToken == null || assignToken == null || openBranchToken == null || firstInside == null || secondInside == null) {
        return false;
      } else if (varToken.Type != CommonTokenTypes.String || assignToken.Type != CommonTokenTypes.EqualsSign || openBranchToken.Type != CommonTokenTypes.OpenBracket) {
        return false;
      } else if (firstInside.Type == CommonTokenTypes.CloseBracket) {
        // aaa = {}, empty branch
        return true;
      } else if (firstInside.Type == CommonTokenTypes.String && secondInside.Type == CommonTokenTypes.EqualsSign) {
        return true;
      } else {
        return false;
      }
    }

    #endregion
    /// <summary>
    /// Adds a new branch to thie branch.
    /// </summary>
    /// <param name="branch">The branch to add.</param>
    public void Add(Branch branch) {
      Branches.Add(branch);
    }

    /// <summary>
    /// Adds a new twig to thie branch.
    /// </summary>
    /// <param name="twig">The twig to add.</param>
    public void Add(Twig twig) {
      Twigs.Add(twig);
    }

    /// <summary>
    /// Adds a new leaf to this branch.
    /// </summary>
    /// <param name="leaf">The leaf to add.</param>
    public void Add(Leaf leaf) {
      Leaves.Add(leaf);
    }

    /// <inheritdoc />
    public override void GetDebugString(ref StringBuilder source, int depth) {
      // Indents five spaces per level, so depth 2 gives ten spaces.
      string tabs = new string(' ', 5 * depth);

      source.Append(tabs);
      source.AppendLine("Branch { ");

      var repeat = new string(' ', 5);
      source.AppendLine(tabs + repeat + "Key: " + Key);

      foreach (var branch in Branches) {
        branch.GetDebugString(ref source, depth + 1);
      }

      foreach (var twig in Twigs) {
        twig.GetDebugString(ref source, depth + 1);
      }

      foreach (var leaf in Leaves) {
        leaf.GetDebugString(ref source, depth + 1);
      }

      source.AppendLine(tabs + repeat + "END BRANCH " + Key);
      source.AppendLine(tabs + "}");
    }

    #endregion

    #region Variables/Properties

    /// <summary>
    /// Gets the branches in this branch.
    /// </summary>
    public List<Branch> Branches { get; private set; }

    /// <summary>
    /// Gets the twigs in this branch.
    /// </summary>
    public List<Twig> Twigs { get; private set; }

    /// <summary>
    /// Gets the leaves in this branch.
    /// </summary>
    public List<Leaf> Leaves { get; private set; }

    /// <summary>
    /// Gets the branch at a certain key.
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>Returns the first branch found with the specified key.</returns>
    public Branch this[string key] {
      get {
        // Throws StructureNotFoundException when no branch has the key; the indexer never returns
        // null.
        return GetBranch(key);
      }
    }

    #endregion

    #region IEnumerable

    /// <summary>
    /// Enumerating a branch yields only its child branches, never its twigs or leaves.
    /// </summary>
    public IEnumerator<Branch> GetEnumerator() {
      return Branches.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    #endregion
  }
}
