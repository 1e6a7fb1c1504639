/*
 * Reads a whole file into memory when constructed. It then returns the text one piece at a time,
 * splitting it at each '\0' character.
 */
using System;
using System.Text;

namespace CoreLib.Io
{
    public class StringReader
    {
        /// <summary>
        /// A ThreadStatic initializer runs only on the first thread to use the class. On any other
        /// thread sb starts as null, which is why the code checks for null before using it.
        /// </summary>
        [ThreadStatic]
        static StringBuilder sb = new StringBuilder(50);
        string data;
        int Length;
        int buffer;
        string current;

        public StringReader(string FilePath)
        {
            // Any result other than Success throws a plain Exception whose message is the file
            // path.
            if (File.TryReadAllText(FilePath, out data) != FileError.Success)
                throw new Exception(FilePath);
            Length = data.Length;
            if (sb == null)
                sb = new StringBuilder(50);
            sb.Clear();
        }

        [ThreadStatic]
        static char c;
        public string ReadNextString()
        {
            // Null signals that the end of the text has been reached.
            if (buffer >= Length)
                return null;
            if (sb == null)
                sb = new StringBuilder(50);
            sb.Clear();
            while (true)
            {
                if (buffer >= Length)
                    break;
                c = data[buffer++];
                // The '\0' is consumed but not returned. For example, "ab\0cd" gives "ab", then
                // "cd", then null.
                if (c == '\0')
                    break;
                sb.Append(c);
            }
            current = sb.ToString();
            return current;
        }
        public string CurrentString
        {
            get
            {
                return current;
            }
        }
        /// <summary>
        /// This drops the text and the last string read, so CurrentString returns null afterwards.
        /// </summary>
        public void Close()
        {
            data = null;
            current = null;
        }
    }
}
