/*
 * Reads a delimited text file into a list of objects of type T, each filled column by column
 * through SetValue. GetData loads the whole text, lets a probe T ask for the first or second line
 * and whether to skip a header, then walks the text with a shared position, reading NumColumns
 * fields per object with the reader that DataTypes names for each column. Fields end at ';' and a
 * row ends at '\r', after which one more character is stepped over. All parsing state lives in
 * static fields, so calls for the same T share the text, position and buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CoreLib.Io
{
    [Obsolete]
    public static class CsvInterpreter<T> where T : IDataSetter, new()
    {
        const char separator = ';';
        const char newLine = '\r';
        static string initData;
        /// <summary>
        /// position is the read cursor shared by GetData, Skip, SkipLine, ReadString and ReadFloat;
        /// each advances it past what it consumes.
        /// </summary>
        static int position = 0;
        static T current;

        static char c;
        /// <summary>
        /// One buffer serves GetLine, ReadString and the string column, each clearing it before
        /// use.
        /// </summary>
        static StringBuilder sb = new StringBuilder(50);

        static int length;

        public static unsafe List<T> GetData(string path)
        {
            File.TryReadAllText(path, out initData);

            // Reset because a previous call leaves the static cursor at the end of the last text.
            position = 0;
            List<T> retList = new List<T>();

            // length has to be set before the GetLine calls below, which read it.
            length = initData.Length;
            // This T only answers Demands and SkipHeader; it isn't added to the list.
            current = new T();
            // GetLine scans from the start of the text by line index, so these calls don't move
            // position.
            if ((current.Demands & InformationDemands.FirstLine) != 0)
                current.SendDemands(GetLine(0), InformationDemands.FirstLine);
            if ((current.Demands & InformationDemands.SecondLine) != 0)
                current.SendDemands(GetLine(1), InformationDemands.SecondLine);
            // SkipLine moves past the first '\n', so the header ends at '\n' while the rows below
            // end at '\r'.
            if (current.SkipHeader)
                SkipLine();

            fixed (char* p = initData)
            {
                while (position < length)
                {
                    // A new T is added before its fields are read, so text left after the last
                    // full row still yields an object. A row with more fields than NumColumns
                    // carries the extras into the next object, since nothing realigns on row ends.
                    current = new T();
                    retList.Add(current);
                    for (int i = 0; i < current.NumColumns; i++)
                    {
                        switch (current.DataTypes[i])
                        {
                            case DataType.Skip:
                                Skip(p);
                                break;
                            case DataType.String:
                                sb.Clear();
                                while (position < length)
                                {
                                    switch (p[position++])
                                    {
                                        case separator:
                                            goto OuterBreak;
                                        case newLine:
                                            // The character after '\r' is skipped unseen, as the
                                            // '\n' of a CRLF pair.
                                            position++;
                                            goto OuterBreak;
                                        default:
                                            sb.Append(p[position - 1]);
                                            break;
                                    }
                                }
                                OuterBreak:

                                current.SetValue(i, sb.ToString());
                                break;
                            case DataType.Int:
                                // Digits accumulate left to right and characters with no case are
                                // ignored, so "1 024;" gives 1024; a '.' drops the rest of the
                                // field, so "3.75;" gives 3.
                                int num = 0;
                                while (position < length)
                                {
                                    switch (p[position++])
                                    {
                                        case '0':
                                            num *= 10;
                                            break;
                                        case '1':
                                            num = num * 10 + 1;
                                            break;
                                        case '2':
                                            num = num * 10 + 2;
                                            break;
                                        case '3':
                                            num = num * 10 + 3;
                                            break;
                                        case '4':
                                            num = num * 10 + 4;
                                            break;
                                        case '5':
                                            num = num * 10 + 5;
                                            break;
                                        case '6':
                                            num = num * 10 + 6;
                                            break;
                                        case '7':
                                            num = num * 10 + 7;
                                            break;
                                        case '8':
                                            num = num * 10 + 8;
                                            break;
                                        case '9':
                                            num = num * 10 + 9;
                                            break;
                                        case '.':
                                            Skip(p);
                                            goto Break;
                                        case separator:
                                            goto Break;
                                        case newLine:
                                            position++;
                                            goto Break;
                                        case '-':
                                            num = -num;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            Break:
                                current.SetValue(i, num);
                                break;
                            case DataType.Float:
                                // ReadFloat shares the cursor and ends the field by the same
                                // rules.
                                current.SetValue(i, ReadFloat());
                                break;
                            default:
                                break;
                        }
                    }

                }
            }

            return retList;
        }


        /// <summary>
        /// Returns the line with zero-based index val, split only on '\n', so a CRLF file leaves
        /// '\r' at the end of the result; an index past the last line gives an empty string.
        /// </summary>
        public static string GetLine(int val)
        {
            char c;
            int pos = 0;
            for (int i = 0; i < val; i++)
            {
                while (pos < length)
                {
                    c = initData[pos++];
                    if (c == '\n')
                    {
                        break;
                    }
                }
            }

            sb.Clear();
            while (pos < length)
            {
                c = initData[pos++];
                if (c == '\n')
                    return sb.ToString();
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Advances past the next ';', or past a '\r' and the character after it, without keeping
        /// the text.
        /// </summary>
        static unsafe void Skip(char* p)
        {
            while (position < length)
            {
                switch (initData[position++])
                {
                    case separator:
                        return;
                    case newLine:
                        position++;
                        return;
                    default:
                        break;
                }
            }
        }

        static unsafe void SkipLine()
        {
            fixed (char* p = initData)
            {
                while (position < length)
                {
                    if (p[position++] == '\n')
                        return;
                }
            }
        }

        /// <summary>
        /// Reads one field as text with the same end rules as the string column in GetData.
        /// </summary>
        static unsafe string ReadString(char* p)
        {
            sb.Clear();
            while (position < length)
            {
                switch (p[position++])
                {
                    case separator:
                        return sb.ToString();
                    case newLine:
                        position++;
                        return sb.ToString();
                    default:
                        sb.Append(p[position - 1]);
                        break;
                }

            }

            return sb.ToString();
        }

        static unsafe float ReadFloat()
        {
            // Digits before '.' build the whole part; after it each digit d adds d/fin with fin
            // growing 10, 100 and so on, so "12.05;" gives 12 + 0/10 + 5/100 = 12.05. '/', ':' and
            // other characters are passed over.
            float outVal = 0;
            bool before = true;
            
            int fin = 10;

            fixed (char* p = initData)
                while (position < length)
                {
                    c = p[position++];
                    switch (c)
                    {
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':

                            if (before) 
                                outVal = outVal * 10 + toNum(ref c);
                            else
                            {
                                outVal += toNum(ref c) * (1f / fin);
                                fin *= 10;
                            }
                            break;
                        case '.':
                            before = false;
                            break;
                        case separator:
                            return outVal;
                        case newLine:
                            position++;
                            return outVal;
                        // Negates the value read so far in this field.
                        case '-':
                            outVal = -outVal;
                            break;
                        case '/':
                            break;
                        case ':':
                            break;
                        default:
                            break;
                    }
                }

            return outVal;
        }

        /// <summary>
        /// Gives the value of a digit character and 0 for any other; c is passed by ref but not
        /// changed.
        /// </summary>
        public static int toNum(ref char c)
        {
            switch (c)
            {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                case '8':
                    return 8;
                case '9':
                    return 9;
                default:
                    return 0;
            }
        }

    }
}
