using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CoreLib;

namespace CoreLib.Io
{
    /// <summary>
    /// A file I/O class.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so concurrent Try calls on different
        /// threads do not overwrite each other's result.
        /// </summary>
        [ThreadStatic]
        private static FileError currentError;

        /// <summary>
        /// Attempts to read the entire text of a file and store it in <paramref name="text"/>
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="text">Where to store the contents of the file. If the function fails, <paramref name="text"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllText(string path, out string text)
        {
            //delegates to safer overload
            return TryReadAllText(path, Encoding.UTF8, out text);
        }

        /// <summary>
        /// Attempts to read the entire text of a file and store it in <paramref name="text"/> using
        /// the specified <paramref name="encoding"/>.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <param name="text">Where to store the contents of the file. If the function fails, <paramref name="text"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllText(string path, Encoding encoding, out string text)
        {
            // CheckPath only tests existence. A file removed or locked after this check still
            // fails inside the try below and reports UnknownError.
            currentError = CheckPath(path);
            if (currentError != FileError.Success)
            {
                text = null;
                return currentError;
            }

            try
            {
                // ReadAllText honours a byte order mark in the file; the given encoding applies
                // only when none is present.
                text = System.IO.File.ReadAllText(path, encoding);
            }
            catch
            {
                text = null;
                return FileError.UnknownError;
            }
            return FileError.Success;
        }

        /// <summary>
        /// Unlike the Try overloads, this reads as UTF-8 and lets any exception reach the caller.
        /// </summary>
        public static string ReadAllText(string path)
        {
            //delegates to safer overload
            return ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Reads all text from the file stored at <paramref name="path"/>.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <returns>The file's text.</returns>
        public static string ReadAllText(string path, Encoding encoding)
        {
            // There is no existence check here; a missing file throws FileNotFoundException.
            return System.IO.File.ReadAllText(path, encoding);
        }

        /// <summary>
        /// Attempts to read all the lines of a file and store them in <paramref name="lines"/>
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="lines">Where to store the lines of the file. If the function fails, <paramref name="lines"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllLines(string path, out List<string> lines)
        {
            //delegates to safer overload
            return TryReadAllLines(path, 10, Encoding.UTF8, out lines);
        }

        /// <summary>
        /// Attempts to read all the lines of a file and store them in <paramref name="lines"/> using the specified
        /// <paramref name="encoding"/>.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <param name="lines">Where to store the lines of the file. If the function fails, <paramref name="lines"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllLines(string path, Encoding encoding, out List<string> lines)
        {
            // A capacity of 10 is only a starting size; the list grows as lines are added.
            return TryReadAllLines(path, 10, encoding, out lines);
        }

        /// <summary>
        /// Attempts to read all the lines of a file and store them in <paramref name="lines"/>, using
        /// the specified <paramref name="lineCountEstimate"/> to initialize the buffer.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="lineCountEstimate">An approximation of the number of lines in the file, used to initialize the return buffer.</param>
        /// <param name="lines">Where to store the lines of the file. If the function fails, <paramref name="lines"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllLines(string path, int lineCountEstimate, out List<string> lines)
        {
            //delegates to safer overload
            return TryReadAllLines(path, lineCountEstimate, Encoding.UTF8, out lines);
        }

        /// <summary>
        /// Attempts to read all the lines of a file and store them in <paramref name="lines"/>, using
        /// the specified <paramref name="lineCountEstimate"/> to initialize the buffer and
        /// the specified <paramref name="encoding"/> to read the file.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="lineCountEstimate">An approximation of the number of lines in the file, used to initialize the return buffer.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <param name="lines">Where to store the lines of the file. If the function fails, <paramref name="lines"/> will be null.</param>
        /// <returns>The operation's success status.</returns>
        public static FileError TryReadAllLines(string path, int lineCountEstimate, Encoding encoding, out List<string> lines)
        {
            currentError = CheckPath(path);
            if (currentError != FileError.Success)
            {
                lines = null;
                return currentError;
            }

            try
            {
                // The estimate only sets the initial capacity. A negative estimate throws inside
                // the try and is reported as UnknownError.
                lines = new List<string>(lineCountEstimate);
                string currentLine;
                using (StreamReader stream = new StreamReader(path, encoding))
                {
                    // ReadLine splits on \n, \r or \r\n and drops the terminator. A trailing
                    // newline does not add an empty last line, so "a\nb\n" gives two lines.
                    while ((currentLine = stream.ReadLine()) != null)
                    {
                        lines.Add(currentLine);
                    }
                }
                // Returning inside using still disposes the reader before the caller gets the
                // list.
                return FileError.Success;
            }
            catch
            {
                // Any lines already read are discarded so a failure never returns a partial list.
                lines = null;
                return FileError.UnknownError;
            }
        }

        public static List<string> ReadAllLines(string path)
        {
            //delegates to safer overload
            return ReadAllLines(path, 10, Encoding.UTF8);
        }

        /// <summary>
        /// Reads all lines from the file stored at <paramref name="path"/>
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <returns>The file's lines.</returns>
        public static List<string> ReadAllLines(string path, Encoding encoding)
        {
            return ReadAllLines(path, 10, encoding);
        }

        /// <summary>
        /// Reads all lines from the file stored at <paramref name="path"/>, using the
        /// specified <paramref name="lineCountEstimate"/> to initialize the buffer.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="lineCountEstimate">An approximation of the number of lines in the file, used to initialize the return value.</param>
        /// <returns>The file's lines.</returns>
        public static List<string> ReadAllLines(string path, int lineCountEstimate)
        {
            return ReadAllLines(path, lineCountEstimate, Encoding.UTF8);
        }

        /// <summary>
        /// Reads all lines from the file stored at <paramref name="path"/>, using the
        /// specified <paramref name="lineCountEstimate"/> to initialize the buffer and
        /// the specified <paramref name="encoding"/> to read the file.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="lineCountEstimate">>An approximation of the number of lines in the file, used to initialize the return value.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <returns>The file's lines.</returns>
        //WARNING: can still throw exceptions
        public static List<string> ReadAllLines(string path, int lineCountEstimate, Encoding encoding)
        {
            // A negative estimate throws ArgumentOutOfRangeException here, before the file is
            // opened.
            List<string> lines = new List<string>(lineCountEstimate);
            string currentLine;
            using (StreamReader stream = new StreamReader(path, encoding))
            {
                while ((currentLine = stream.ReadLine()) != null)
                {
                    lines.Add(currentLine);
                }
            }
            return lines;
        }

        /// <summary>
        /// Writes all the text in <paramref name="contents"/> to the file stored at <paramref name="path"/>.
        /// If the file is already present, its existing data is overwritten.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="contents">The string to write.</param>
        public static void WriteAllText(string path, string contents)
        {
            // This overwrites any existing file and creates one that is missing.
            System.IO.File.WriteAllText(path, contents);
        }

        /// <summary>
        /// Gets whether a file exists at the specified <paramref name="path"/>.
        /// </summary>
        /// <param name="path">The path to reference.</param>
        /// <returns>Whether a file exists at the specified <paramref name="path"/>.</returns>
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// Reads and preprocesses all the lines in a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>A list of processed lines.</returns>
        public static List<string> ReadAndCleanLines(string path)
        {
            //delegates to safer overload
            return ReadAndCleanLines(path, Encoding.UTF8);
        }

        /// <summary>
        /// Reads and preprocesses all the lines in a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <param name="encoding">The encoding to read the file as.</param>
        /// <returns>A list of processed lines.</returns>
        public static List<string> ReadAndCleanLines(string path, Encoding encoding)
        {
            List<string> lines;
            // A file that can't be read is reported, as ReadAllText reports it.
            if (TryReadAllLines(path, encoding, out lines) != FileError.Success)
                throw new IOException(currentError + ": " + path);

            lines = lines.ConvertAll(s => s.Trim());

            // Stepping i back after RemoveAt keeps the next element from being skipped. For ["",
            // "", "a"], both empty lines are removed.
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Length == 0)
                {
                    lines.RemoveAt(i);
                    i--;
                }
            }

            // This runs after empty lines are gone, so lines[i][0] always has a character to read.
            // Lines starting with '#' are dropped.
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i][0] == '#')
                {
                    lines.RemoveAt(i);
                    i--;
                }
            }

            return lines;
        }

        /// <summary>
        /// Checks that a file exists at a path. This does not check
        /// whether its contents are valid or correctly formatted according to some format;
        /// for that, you have to call a function that loads a specific type of file.
        /// </summary>
        /// <param name="path">The path to check.</param>
        /// <returns>A descriptor of the operation's result. Value will only equal Success or FileNotFound.</returns>
        public static FileError CheckPath(string path)
        {
            // File.Exists also returns false for null, empty or invalid paths, directories and
            // unreadable locations, and all of these map to FileNotFound.
            if (!System.IO.File.Exists(path))
                return FileError.FileNotFound;
            else
                return FileError.Success;
        }
    }
}
