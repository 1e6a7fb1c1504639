/*
 * Writes text to a file under the current working directory through one StreamWriter. Output stays
 * buffered until Save, Dispose or the finalizer flushes it. Dispose also closes the file and stops
 * the finalizer from running.
 */
using System;
using System.IO;

namespace CoreLib
{
    public sealed class Logger : IDisposable
    {
        StreamWriter writer;
        string path;
        public Logger(string path)
        {
            // The argument is always joined to the current directory with "/", so it must be a
            // relative path; the directory is read once, at construction.
            path = Environment.CurrentDirectory + "/" + path;
            this.path = path;
            // false means an existing file at this path is overwritten, not appended to.
            this.writer = new StreamWriter(path, false);
        }

        public void Save()
        {
            writer.Flush();
        }

        public void Dispose()
        {
            writer.Flush();
            writer.Dispose();
            GC.SuppressFinalize(this);
        }

        ~Logger()
        {
            if (writer != null)
            {
                try
                {
                    writer.Flush();
                    writer.Dispose();
                }
                catch (ObjectDisposedException)
                {
                    /* We do not want an uncatchable exception here. */
                }
            }
        }

        /// <summary>
        /// Each writing method copies the field to a local before the null check and passes its
        /// arguments unchanged to the matching StreamWriter method.
        /// </summary>
        public void Write(string value)
        {
            var w = this.writer;
            if (w != null) w.Write(value);
        }

        public void WriteLine()
        {
            var w = this.writer;
            if (w != null) w.WriteLine();
        }

        public void WriteLine(string value)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(value);
        }

        public void WriteLine(string format, object arg0)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(format, arg0);
        }

        public void WriteLine(string format, object arg0, object arg1)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(format, arg0, arg1);
        }

        public void WriteLine(string format, object arg0, object arg1, object arg2)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(format, arg0, arg1, arg2);
        }

        public void WriteLine(string format, params object[] args)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(format, args);
        }

        public void WriteLine(object value)
        {
            var w = this.writer;
            if (w != null) w.WriteLine(value);
        }
    }
}
