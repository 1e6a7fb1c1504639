/*
 * Holds a tree of keyed branches, twigs (named lists of words) and leaves (key-value pairs),
 * parses it from a text file and writes it back. TreeParser is the root branch, with depth -1. Its
 * ParseAll walks the text one character at a time in four modes, keeping open branches on a stack
 * so that new parts go to the innermost one and take its nesting depth. Parse state lives in
 * thread-static fields shared with static helpers that only work inside ParseAll. Saving calls
 * GetSaveString down the tree, indenting each part by its depth.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System;

namespace CoreLib.Io
{
    /// <summary>
    /// Key and Depth are fixed at construction, and Depth is the nesting level used to indent when
    /// saving.
    /// </summary>
    public abstract class TreePart
    {
        public readonly string Key;
        public readonly int Depth;
        public abstract void GetSaveString(ref StringBuilder source);
        public TreePart(string Key, int Depth)
        {
            this.Key = Key;
            this.Depth = Depth;
        }
        public override string ToString()
        {
            return Key;
        }
    }

    public class Branch : TreePart
    {
        /// <summary>
        /// Children are kept in three lists by kind, so when saving, their order relative to each
        /// other in the source is not kept.
        /// </summary>
        public List<Branch> Branches = new List<Branch>();
        public List<Twig> Twigs = new List<Twig>();
        public List<Leaf> Leaves = new List<Leaf>();

        public Branch(string Key, int Depth) : base(Key, Depth) { }

        /// <summary>
        /// Lookups here match keys with ordinal case-insensitive comparison and take the first
        /// match when keys repeat. A missing leaf gives "? " followed by the key instead of null.
        /// </summary>
        public string GetLeafValue(string key)
        {
            for (int i = 0; i < Leaves.Count; i++)
            {
                if (string.Equals(Leaves[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return Leaves[i].Value;
                }
            }
            return "? " + key;
        }

        public string[] GetLeafValues(string key)
        {
            var list = from leaf in Leaves where string.Equals(leaf.Key, key, StringComparison.OrdinalIgnoreCase) select leaf.Value;
            return list.ToArray();
        }

        public Branch GetBranch(string key)
        {
            for (int i = 0; i < Branches.Count; i++)
            {
                if (string.Equals(Branches[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return Branches[i];
                }
            }
            // The fallback branch is new and is not added to Branches, so changes made to it are
            // lost and chained lookups on it find nothing.
            return new Branch("", 0);
        }

        public Branch[] GetBranches(string key)
        {
            var list = from branch in Branches where string.Equals(branch.Key, key, StringComparison.OrdinalIgnoreCase) select branch;
            return list.ToArray();
        }

        public bool ContainsBranch(string key)
        {
            for (int i = 0; i < Branches.Count; i++)
            {
                if (string.Equals(Branches[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsLeaf(string key)
        {
            for (int i = 0; i < Leaves.Count; i++)
            {
                if (string.Equals(Leaves[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public bool TryGetLeaf(string key, out Leaf result)
        {
            for (int i = 0; i < Leaves.Count; i++)
            {
                if (string.Equals(Leaves[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    result = Leaves[i];
                    return true;
                }
            }
            result = null;
            return false;
        }

        public List<string> GetTwigValues(string key)
        {
            for (int i = 0; i < Twigs.Count; i++)
            {
                // Twig keys alone are matched under the current culture, so under some cultures
                // their matching can differ from the other lookups.
                if (string.Equals(Twigs[i].Key, key, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The twig's own list is returned, so edits to it change the tree; a missing
                    // twig gives a fresh empty list.
                    return Twigs[i].values;
                }
            }
            return new List<string>();
        }

        public override void GetSaveString(ref StringBuilder source)
        {
            // Depth sets the indent, and the root's depth of -1 writes no tabs and no braces of
            // its own, so a saved file reads back with the same root.
            for (int j = 0; j < Depth; j++)// extra level on main
            {
                source.Append("\t");
            }
            if (Depth >= 0)
            {
                source.Append(Key);
                source.Append(" = { \r\n");
            }
            foreach (Twig t in Twigs)
            {
                t.GetSaveString(ref source);
            }
            foreach (Branch b in Branches)
                b.GetSaveString(ref source);
            foreach (Leaf l in Leaves)
                l.GetSaveString(ref source);
            for (int j = 0; j < Depth; j++)// extra level on main
            {
                source.Append("\t");
            }
            if (Depth >= 0)
                source.Append("}\r\n");
        }
    }

#pragma warning disable 0618
    /// <summary>
    /// A TreeParser is itself the root branch. The path constructor parses at once, while the
    /// parameterless one leaves Path null and the tree empty.
    /// </summary>
    [Obsolete("Use dorrarix instead")]
    public class TreeParser : Branch
    {
        public readonly string Path;
        public readonly string Name;
        private static char[] ValidInput = new char[] { '_', '-', '.' };

        public TreeParser() : base("", 0) { }
        public TreeParser(string Path) : base("root", -1)
        {
            this.Path = Path;
            Name = Path.Split('\\')[Path.Split('\\').Length - 1].Split('.')[0];
            string Data = File.ReadAllText(Path);
            ParseAll(ref Data);
        }

        public void Save()
        {
            // Overwrites the file at Path with the serialised tree, using \r\n line ends.
            StringBuilder sb = new StringBuilder();
            GetSaveString(ref sb);
            File.WriteAllText(Path, sb.ToString());
        }


        /// <summary>
        /// These fields are per thread, so parses on different threads do not share them. ParseAll
        /// sets them before the helpers read them and clears data and stack when done, so the
        /// helpers throw a null reference outside a parse.
        /// </summary>
        [ThreadStatic]
        private static string data;
        [ThreadStatic]
        private static int parseLocation;
        [ThreadStatic]
        private static Stack<Branch> stack;
        private void ParseAll(ref string Data)
        {
            parseLocation = 0;

            data = Data;

            stack = new Stack<Branch>();


            // left holds the key being read and right its value. leftFilled is true while the next
            // word is a key and turns false after '='. isMaybeBranch marks an open '{' whose
            // contents are not yet known to be a branch or a twig.
            string left = "";
            string right = "";
            bool leftFilled = true;
            bool isMaybeBranch = false;

            char t;
            // This placeholder never receives values, since TwigParse mode is entered only after a
            // real twig replaces it.
            Twig twig = new Twig("", 0);
            StringBuilder current = new StringBuilder();

            ParseMode mode = ParseMode.Normal;

            // The root sits at the bottom of the stack, so parts created directly under it get
            // depth stack.Count - 1 = 0.
            stack.Push(this);
            while (parseLocation < data.Length)
            {
                t = data[parseLocation++];

                switch (mode)
                {
                    // Quoted text is taken verbatim up to the next double quote, with no escape
                    // handling, and becomes a leaf under the current key.
                    case ParseMode.Quote:
                        if (t == '"')
                        {
                            right = current.ToString();
                            mode = ParseMode.Normal;

                            AddLeaf(ref left, ref right);
                            isMaybeBranch = false;
                            leftFilled = true;
                            current.Clear();
                        }
                        else current.Append(t);
                        break;
                    case ParseMode.Comment:
                        if (t == '\n')
                            mode = ParseMode.Normal;
                        break;
                    // Twig values are split on whitespace and may hold any other character except
                    // '}'. That brace ends the twig without popping the stack, since twigs are
                    // never pushed.
                    case ParseMode.TwigParse:
                        if (t == '}')
                        {
                            // A last value right before the brace ends here too.
                            if (current.Length != 0)
                            {
                                twig.values.Add(current.ToString());
                                current.Clear();
                            }
                            mode = ParseMode.Normal;
                            break;
                        }
                        if (char.IsWhiteSpace(t))
                        {
                            if (current.Length != 0)
                            {
                                twig.values.Add(current.ToString());
                                current.Clear();
                            }
                        }
                        else current.Append(t);
                        break;
                    default:
                        switch (t)
                        {
                            // '#' starts a comment only in normal mode; inside quotes or twig
                            // values it is kept as text.
                            case '#'://Comment line
                                mode = ParseMode.Comment;
                                break;
                            case '{':
                                // A '{' followed only by whitespace and '}' makes an empty twig at
                                // once, and ClosesEmpty consumes that '}'.
                                if (ClosesEmpty())
                                {
                                    Twig twigAdd = new Twig(left, stack.Count - 1);
                                    stack.Peek().Twigs.Add(twigAdd);
                                    left = "";
                                    right = "";
                                    leftFilled = true;
                                    isMaybeBranch = false;
                                    continue;
                                }
                                isMaybeBranch = true;
                                break;
                            case '}':
                                // An unmatched '}' pops the root itself, and the next Peek then
                                // throws InvalidOperationException.
                                stack.Pop();
                                leftFilled = true;
                                isMaybeBranch = false;
                                break;
                            case '=':
                                // '=' only switches to reading the value, and continue skips the
                                // leaf check below.
                                leftFilled = false;
                                continue;
                            case '"':
                                mode = ParseMode.Quote;
                                continue;
                            default:
                                if (char.IsLetterOrDigit(t) || ValidInput.Contains(t))//Read normal text
                                {
                                    if (!leftFilled && !isMaybeBranch && right.Length != 0)//String
                                    {
                                        parseLocation--;
                                        AddLeaf(ref left, ref right);
                                        isMaybeBranch = false;
                                        leftFilled = true;
                                    }
                                    // After '{', the first word is read and HasEqual looks ahead.
                                    // '=' before the next word means a branch, as in { a = 1 },
                                    // while another word means a twig, as in { a b }. Either way
                                    // parseLocation is rewound to the word's start.
                                    if (!leftFilled && isMaybeBranch)
                                    {
                                        int tempindex = --parseLocation;
                                        right = NextPart();
                                        if (HasEqual()) //Branch
                                        {
                                            // For a branch, the word is read again below as the
                                            // first key inside it.
                                            parseLocation = tempindex;
                                            Branch Parent = new Branch(left.ToString(), stack.Count - 1);
                                            stack.Peek().Branches.Add(Parent);
                                            stack.Push(Parent);
                                            left = "";
                                            right = "";
                                        }
                                        else//Twig
                                        {
                                            parseLocation = tempindex;
                                            twig = new Twig(left, stack.Count - 1);
                                            stack.Peek().Twigs.Add(twig);
                                            left = "";
                                            right = "";
                                            // The twig parser starts on the first value's first
                                            // character.
                                            mode = ParseMode.TwigParse;
                                            leftFilled = true;
                                            isMaybeBranch = false;
                                            continue;
                                        }
                                        leftFilled = true;
                                        isMaybeBranch = false;
                                    }
                                    // Steps back one character, so NextPart starts at or before
                                    // the word's first character and, after skipping whitespace or
                                    // dropping a '{', reads the whole word.
                                    parseLocation--;
                                    if (leftFilled)
                                    {
                                        left = NextPart();
                                    }
                                    else
                                    {
                                        right = NextPart();
                                    }
                                }
                                break;
                        }
                        // A filled key and value make a leaf. Stepping back one first lets the
                        // main loop see the character NextPart consumed after the value, so x = 5}
                        // still closes its branch.
                        if (left.Length != 0 && right.Length != 0)
                        {
                            parseLocation--;
                            AddLeaf(ref left, ref right);
                            isMaybeBranch = false;
                            leftFilled = true;
                        }
                        break;
                }
            }
            data = null;
            stack = null;
        }
        /// <summary>
        /// Reads one word of letters, digits and '_', '-', '.' after skipping leading whitespace. A
        /// space or '}' ends the word and is consumed, while '=' ends it and is left for the
        /// caller. Any other character is dropped, so a,b reads as ab.
        /// </summary>
        private static string NextPart()
        {
            StringBuilder NextPart = new StringBuilder(20);
            char cCharacter;
            int dataLength = data.Length;
            while (parseLocation < dataLength)
            {
                cCharacter = data[parseLocation++];
                if (char.IsLetterOrDigit(cCharacter) || ValidInput.Contains(cCharacter))
                {
                    NextPart.Append(cCharacter);
                }
                else if (char.IsWhiteSpace(cCharacter))
                {
                    if (NextPart.Length == 0)
                    {
                        continue;
                    }
                    else break;
                }
                if (cCharacter == '}')
                {
                    break;
                }
                else if (cCharacter == '=')
                {
                    parseLocation--;
                    break;
                }
            }
            return NextPart.ToString();
        }
        /// <summary>
        /// Skips anything up to '=' (consumed, gives true) or a letter, digit or '_' (left unread,
        /// gives false); reaching the end gives false.
        /// </summary>
        private static bool HasEqual()
        {

            while (parseLocation < data.Length)
            {
                char cCharacter = data[parseLocation++];
                if (cCharacter == '=') return true;
                else if (char.IsLetterOrDigit(cCharacter) || cCharacter == '_')
                {
                    parseLocation--;
                    return false;
                }
            }
            return false;
        }
        private static void AddLeaf(ref string Left, ref string Right)
        {
            // Depth comes from the stack height and the leaf goes to the innermost open branch;
            // both strings are cleared for the next pair.
            Leaf temp = new Leaf(Left, Right, stack.Count - 1);
            stack.Peek().Leaves.Add(temp);
            Left = "";
            Right = "";
        }
        /// <summary>
        /// Skips whitespace. A '}' is consumed and gives true; any other character is left unread
        /// and gives false.
        /// </summary>
        public static bool ClosesEmpty()
        {
            while (parseLocation < data.Length)
            {
                var ch = data[parseLocation++];

                if (ch == '}')
                {
                    return true;
                }
                else if (!char.IsWhiteSpace(ch) || ch == '"')
                {
                    parseLocation--;
                    return false;
                }
            }
            return false;
        }
        private enum ParseMode : byte
        {
            Normal,
            Quote,
            Comment,
            TwigParse,
        }
    }
    #pragma warning restore 0618
    public class Leaf : TreePart
    {
        public string Value;
        public Leaf(string key, string value, int depth) : base(key, depth)
        {
            Value = value;
        }
        /// <summary>
        /// Writes one line, Key = Value, indented by Depth tabs, with the value unquoted.
        /// </summary>
        public override void GetSaveString(ref StringBuilder parts)
        {
            for (int j = 0; j < Depth; j++)// extra level on main
            {
                parts.Append("\t");
            }
            parts.Append(Key);
            parts.Append(" = ");
            parts.Append(Value);
            parts.Append("\r\n");
        }
    }
}
