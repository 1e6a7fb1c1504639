using System;

namespace CoreLib
{
    /// <summary>
    /// The program's log, written to log.txt in the working folder. It is opened by Load or by
    /// the first write, and may be written from any thread.
    /// </summary>
    public static class Log
    {
        public const string FileName = "log.txt";
        private static readonly object sync = new object();
        private static Logger logger;

        public static void Load()
        {
            lock (sync)
            {
                if (logger == null)
                    logger = new Logger(FileName);
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                if (logger != null)
                    logger.Save();
            }
        }

        public static void Write(string value)
        {
            Load();
            lock (sync) logger.Write(value);
        }

        public static void WriteLine(string value)
        {
            Load();
            lock (sync) logger.WriteLine(value);
        }

        public static void WriteLine(string format, params object[] args)
        {
            Load();
            lock (sync) logger.WriteLine(format, args);
        }

        public static void WriteException(Exception ex)
        {
            WriteLine(ex.ToString());
        }
    }
}
