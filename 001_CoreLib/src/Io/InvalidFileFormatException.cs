/*
 * Describes a file that failed a format check, storing the details both as read-only properties
 * and as entries in the exception's Data dictionary. Handlers that only inspect Data still see
 * them. The four-argument constructor chains to the five-argument one with no extra information.
 */
using System;

namespace CoreLib.Io
{
    /// <summary>
    /// Class of exception that indicates an invalid file format.
    /// </summary>
    public class InvalidFileFormatException : Exception
    {
        public string Format { get; private set; }
        public string Path { get; private set; }
        public string Expected { get; private set; }
        public string Actual { get; private set; }
        public string OtherInformation { get; private set; }

        public InvalidFileFormatException(string format, string path, string expected, string actual, string otherInformation)
            : base("A file that was being read did not have the correct file format.")
        {
            Format = format;
            Path = path;
            Expected = expected;
            Actual = actual;
            OtherInformation = otherInformation;
            Data["Format"] = format;
            Data["Path"] = path;
            Data["Expected"] = expected;
            Data["Actual"] = actual;
            // Only a non-null otherInformation gets a Data entry, while the other four keys are
            // always set, even to null.
            if (otherInformation != null)
                Data["Other information"] = otherInformation;
        }

        public InvalidFileFormatException(string format, string path, string expected, string actual)
            : this(format, path, expected, actual, null)
        {
        }
    }
}
