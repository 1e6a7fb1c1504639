/*
 * Holds a backslash-separated path as an array of segments. The path is split when constructed and
 * rejoined with backslashes by ToString. Implicit conversions let strings and paths be used in
 * place of each other, and Append, Concat and + all join the segment arrays of two paths.
 */
using System;
using System.Linq;

namespace CoreLib.Io
{
    /// <summary>
    /// A full file name with path and extension
    /// </summary>
    public struct FilePath
    {
        string[] parts;
        public FilePath(string path)
        {
            // RemoveEmptyEntries drops empty segments, so leading, trailing or doubled backslashes
            // vanish: \a\\b\ becomes segments a and b and prints as a\b.
            string[] src = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            parts = new string[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                parts[i] = src[i];
            }
        }
        /// <summary>
        /// The index counts segments left after empty ones are dropped.
        /// </summary>
        public string this[int index]
        {
            get { return parts[index]; }
        }
        public FilePath Append(FilePath path)
        {
            return this + path;
        }
        public FilePath Append(string path)
        {
            return this + path;
        }
        public override string ToString()
        {
            string[] src = new string[parts.Length];
            for (int i = 0; i < src.Length; i++)
            {
                src[i] = parts[i];
            }
            return string.Join("\\", src);
        }
        public static implicit operator String(FilePath path)
        {
            return path.ToString();
        }
        public static implicit operator FilePath(string path)
        {
            return new FilePath(path);
        }
        public static FilePath operator +(FilePath first, FilePath second)
        {
            // Segments of first come before those of second, so a\b + c gives a\b\c.
            FilePath path = new FilePath();
            path.parts = new string[first.parts.Length + second.parts.Length];
            for (int i = 0; i < first.parts.Length; i++)
            {
                path.parts[i] = first.parts[i];
            }
            for (int i = 0; i < second.parts.Length; i++)
            {
                path.parts[i + first.parts.Length] = second.parts[i];
            }
            return path;
        }
        public static FilePath Concat(FilePath first, FilePath second)
        {
            return first + second;
        }
    }
}
