/*
 * Parses a resource made of numbered text records into a map from record number to text, and
 * serves lookups by the named record constants. The constructor reads records until an end
 * position fixed from the resource's Length, merging repeats and filing unlisted numbers together,
 * then seeks to that end position whatever the records consumed. GetInfo answers with an empty
 * string for a record that wasn't present.
 */
using System.Collections.Generic;

namespace CoreLib.Graphics.Photoshop
{
    public sealed class FileInfoResource : Resource
    {
        public const int Title = 5;
        public const int Urgency = 10;
        public const int Categories = 15;
        public const int SupplementaryCategories = 20;
        public const int Keywords = 25;
        public const int Instructions = 40;
        public const int DateCreated = 55;
        public const int Author = 80;
        public const int AuthorTitle = 85;
        public const int City = 90;
        public const int Region = 95;
        public const int Country = 101;
        public const int OrigTrans = 103;
        public const int Headline = 105;
        public const int Credit = 110;
        public const int Source = 115;
        public const int Copyright = 116;
        public const int Caption = 120;
        public const int Writer = 122;
        /// <summary>
        /// A record number not in the list below is stored under key 0. Repeated records, such as
        /// several keywords, are joined with ", ".
        /// </summary>
        Dictionary<int, string> data = new Dictionary<int, string>(7);

        public FileInfoResource(Io.ByteReader stream) : base(stream)
        {
            // The end is computed before the 9-byte skip below, one past Length bytes from the
            // current position; for example Position 100 and Length 40 give 141.
            int endPos = stream.Position + Length + 1;
            stream.Position += 9;

            while (stream.Position < endPos)
            {
                // Each record is a one-byte number, a big-endian 16-bit length and a Pascal string
                // read with that length, followed by 2 bytes that are stepped over at the end of
                // the loop.
                byte recordNum = stream.ReadByte();
                short dataLength = stream.ReadInt16BigEndian();
                string value = stream.ReadPascalString(dataLength);
                int key;

                // Every listed constant maps to itself and anything else to 0, so the key equals
                // recordNum only for the known numbers.
                switch (recordNum)
                {
                    case Title:
                        key = Title;
                        break;
                    case Urgency:
                        key = Urgency;
                        break;
                    case Categories:
                        key = Categories;
                        break;
                    case SupplementaryCategories:
                        key = SupplementaryCategories;
                        break;
                    case Keywords:
                        key = Keywords;
                        break;
                    case Instructions:
                        key = Instructions;
                        break;
                    case DateCreated:
                        key = DateCreated;
                        break;
                    case Author:
                        key = Author;
                        break;
                    case AuthorTitle:
                        key = AuthorTitle;
                        break;
                    case City:
                        key = City;
                        break;
                    case Region:
                        key = Region;
                        break;
                    case Country:
                        key = Country;
                        break;
                    case OrigTrans:
                        key = OrigTrans;
                        break;
                    case Headline:
                        key = Headline;
                        break;
                    case Credit:
                        key = Credit;
                        break;
                    case Source:
                        key = Source;
                        break;
                    case Copyright:
                        key = Copyright;
                        break;
                    case Caption:
                        key = Caption;
                        break;
                    case Writer:
                        key = Writer;
                        break;
                    default:
                        key = 0;
                        break;
                }

                // Records are merged in stream order, so Keywords records "a" then "b" leave "a,
                // b" under 25.
                data[key] = data.ContainsKey(key) ? data[key] + ", " + value : value;
                stream.Position += 2;
            }

            // Seeking to endPos makes the next read start at the same place even if the last
            // record ran past it or stopped short of it.
            stream.Position = endPos;
        }

        /// <summary>
        /// GetInfo(0) returns the joined text of all unlisted records.
        /// </summary>
        public string GetInfo(int value)
        {
            if (!data.ContainsKey(value))
                return "";
            return data[value];
        }

        public override short Id => 1028;

        /// <summary>
        /// Returns a fixed label, not the record contents.
        /// </summary>
        public override string ToString()
        {
            return "FileInfo";
        }
    }
}
