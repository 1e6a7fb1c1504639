/*
 * Holds text either as a plain string or, when it is longer than CompressionBreakEven characters,
 * as GZip-compressed UTF-8 bytes. Each public constructor sets exactly one of the two fields, and
 * Dispose clears both. Most members inflate the whole text through ToString() and pass the call on
 * to System.String, wrapping the result in a new CompressedString where the return type asks for
 * one. Members that need only a leading range call the private ToString(int), which stops
 * inflating early. The implicit conversions to and from string let the static helpers hand
 * CompressedString values straight to string APIs.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Runtime.ConstrainedExecution;

using System.IO;
using System.IO.Compression;

namespace CoreLib
{
    /// <summary>
    /// The IComparable, IConvertible, IEnumerable and IEquatable members all work on the inflated
    /// text, so each call on a compressed instance pays for a decompression.
    /// </summary>
    public sealed class CompressedString : IComparable, ICloneable, IConvertible, IComparable<string>, IEnumerable<char>, IEquatable<string>, IDisposable
    {
        /// <summary>
        /// Built from an empty string, so it holds its text in str and never has data. The instance
        /// is shared, so Dispose on it clears it for every user.
        /// </summary>
        public static readonly CompressedString Empty = new CompressedString(string.Empty);
        /// <summary>
        /// Compared against the length in UTF-16 chars. At the default of 350, a 350-char string
        /// stays plain and a 351-char one is compressed. A change affects only instances built
        /// afterwards.
        /// </summary>
        public static int CompressionBreakEven = 350;

        /// <summary>
        /// GZip output of the UTF-8 text; null whenever str is in use and after Dispose.
        /// </summary>
        byte[] data;
        /// <summary>
        /// The text itself when it is short enough; null when data is in use and after Dispose.
        /// </summary>
        string str;

        /// <summary>
        /// Used only by Copy, which then assigns both fields from another instance.
        /// </summary>
        CompressedString() { }
        /// <summary>
        /// Each of these overloads builds a string with the matching System.String constructor and
        /// then applies the same size rule as CompressedString(string).
        /// </summary>
        public CompressedString(char[] value) : this(new string(value)) { }
        public unsafe CompressedString(char* value) : this(new string(value)) { }
        public unsafe CompressedString(sbyte* value) : this(new string(value)) { }
        public unsafe CompressedString(char* value, int startIndex, int length) : this(new string(value, startIndex, length)) { }
        public unsafe CompressedString(sbyte* value, int startIndex, int length) : this(new string(value, startIndex, length)) { }
        public unsafe CompressedString(sbyte* value, int startIndex, int length, Encoding enc) : this(new string(value, startIndex, length, enc)) { }
        public CompressedString(char c, int count) : this(new string(c, count)) { }
        public CompressedString(char[] value, int startIndex, int length) : this(new string(value, startIndex, length)) { }
        /// <summary>
        /// Any null text throws, so a live instance never holds null in both fields.
        /// </summary>
        public CompressedString(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Only texts strictly longer than the break-even value get compressed; an empty string
            // always stays plain.
            if (value.Length > CompressionBreakEven)
            {
                // The whole text is encoded up front, so the peak memory use briefly holds the
                // string, its UTF-8 bytes and the compressed output.
                byte[] buffer = Encoding.UTF8.GetBytes(value);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The GZipStream has to be disposed before ms.ToArray runs, because disposing
                    // it writes the final block and the GZip footer. leaveOpen is false, so this
                    // also closes ms, but MemoryStream.ToArray still works after close.
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, false))
                    {
                        zip.Write(buffer, 0, buffer.Length);
                    }
                    data = ms.ToArray();
                }
            }
            else
                str = value;
        }

        /// <summary>
        /// Partial decompression: it stops once the UTF-8 produced holds more than length whole
        /// characters, so the result may be only a prefix. Callers pass the index they need to
        /// reach. The uncompressed path always returns the full string.
        /// </summary>
        private string ToString(int length)
        {
            // On the uncompressed path the full string comes back, so the caller's string method
            // checks its own index range against the real length.
            if (this.str != null)
                return this.str;

            string result;
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (MemoryStream ms2 = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress, false))
                    {
                        // Uses a smaller buffer than ToString() so the stop test runs more often,
                        // which keeps the overshoot past the needed bytes small.
                        byte[] buffer = new byte[256];
                        int offset = 0;
                        int len;
                        // offset stays 0, so each Read refills the buffer from its start, and only
                        // the len bytes it reports are copied out.
                        while ((len = zip.Read(buffer, offset, buffer.Length)) > 0)
                        {
                            ms2.Write(buffer, 0, len);

                            // A character takes at most three bytes, and a cut one at most three
                            // more, so this many bytes hold more than length whole characters.
                            if (ms2.Length > 3L * (length + 1))
                            {
                                // The example case: with length 5 the loop stops once more than 18
                                // bytes are inflated. Breaking out leaves the rest of the payload
                                // unread, and disposing zip discards it.
                                break;
                            }
                        }
                    }
                    // A multi-byte sequence cut off at the break decodes to a replacement
                    // character at the end. The size test keeps that character past the needed
                    // prefix.
                    result = Encoding.UTF8.GetString(ms2.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// Inflates the whole payload again on every call. Nothing is cached, so repeated calls on
        /// a compressed instance each allocate a new string.
        /// </summary>
        public override string ToString()
        {
            if (this.str != null)
                return this.str;

            string result;

            using (MemoryStream ms = new MemoryStream(this.data))
            {
                using (MemoryStream ms2 = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress, false))
                    {
                        byte[] buffer = new byte[1024];
                        int offset = 0;
                        int len;
                        while ((len = zip.Read(buffer, offset, buffer.Length)) > 0)
                        {
                            ms2.Write(buffer, 0, len);
                        }
                    }
                    result = Encoding.UTF8.GetString(ms2.ToArray());
                }
            }
            return result;
        }

        /// <summary>
        /// String.ToString(IFormatProvider) ignores the provider and returns the same text, so this
        /// only inflates when needed.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            if (str != null)
                return str.ToString(provider);
            return this.ToString().ToString(provider);
        }

        public int CompareTo(object obj)
        {
            // Another CompressedString is turned into its text so that String.CompareTo(object)
            // sees a string. A null obj gives 1, and any other non-string type makes
            // String.CompareTo throw ArgumentException.
            return this.ToString().CompareTo(obj is CompressedString ? obj.ToString() : obj);
        }

        public object Clone()
        {
            // The clone shares the same data array or string reference. Nothing writes into the
            // array, and Dispose on either instance only nulls that instance's own fields.
            return this.MemberwiseClone();
        }

        public TypeCode GetTypeCode()
        {
            // Reports String because every IConvertible member below converts the inflated text
            // exactly as a string would.
            return TypeCode.String;
        }

        /// <summary>
        /// Each explicit IConvertible member inflates the text and forwards to the string's own
        /// conversion, so parse errors and overflow come from System.String's implementation.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToBoolean(provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToByte(provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToChar(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToDateTime(provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToDecimal(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToDouble(provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToInt16(provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToInt32(provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToInt64(provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToSByte(provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToSingle(provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return this.ToString(provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToType(conversionType, provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToUInt16(provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToUInt32(provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)this.ToString()).ToUInt64(provider);
        }

        public int CompareTo(string other)
        {
            // Unlike String.CompareTo(string), which returns 1 for null, this throws, because
            // other.Length is needed for the prefix size.
            if (other == null)
                throw new ArgumentNullException("other");

            // Only other.Length + 1 characters are needed for the comparison to see whether this
            // text is longer than other.
            return this.ToString(other.Length + 1).CompareTo(other);
        }


        public IEnumerator<char> GetEnumerator()
        {
            // Enumerates a fully inflated copy, so later Dispose calls do not affect an
            // enumeration already under way.
            return this.ToString().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)this.ToString()).GetEnumerator();
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        public bool Equals(string other)
        {
            // Ordinal comparison of the full text; a null other gives false.
            return this.ToString().Equals(other);
        }


        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        public override bool Equals(object obj)
        {
            // Unwraps a CompressedString so the comparison is between texts; a non-string object
            // gives false.
            return this.ToString().Equals(obj is CompressedString ? obj.ToString() : obj);
        }

        public static bool Equals(CompressedString a, CompressedString b)
        {
            // Same-reference or both-null cases return true before any inflation.
            if (object.ReferenceEquals(a, b))
                return true;

            if (a == null || b == null)
                return false;

            // Uses culture-sensitive string.Compare, so two texts can count as equal here while
            // the instance Equals, which is ordinal, reports them as different.
            return string.Compare(a.ToString(), b.ToString()) == 0;
        }

        public bool Equals(string value, StringComparison comparisonType)
        {
            return this.ToString().Equals(value, comparisonType);
        }

        public static bool Equals(string a, string b, StringComparison comparisonType)
        {
            if (ReferenceEquals(a, b))
                return true;

            if (a == null || b == null)
                return false;

            return string.Compare(a, b, comparisonType) == 0;
        }

        public static int Compare(CompressedString strA, CompressedString strB)
        {
            // Each CompressedString argument converts to string through the implicit operator,
            // fully inflating it; a null argument becomes a null string, which string.Compare
            // sorts before any text.
            return string.Compare(strA, strB);
        }
        public static int Compare(CompressedString strA, CompressedString strB, bool ignoreCase)
        {
            return string.Compare(strA, strB, ignoreCase);
        }
        public static int Compare(CompressedString strA, CompressedString strB, StringComparison comparisonType)
        {
            return string.Compare(strA, strB, comparisonType);
        }
        public static int Compare(CompressedString strA, CompressedString strB, bool ignoreCase, CultureInfo culture)
        {
            return string.Compare(strA, strB, ignoreCase, culture);
        }
        /// <summary>
        /// The indexed overloads still inflate both texts completely, even though only length chars
        /// take part in the comparison.
        /// </summary>
        public static int Compare(CompressedString strA, int indexA, CompressedString strB, int indexB, int length)
        {
            return string.Compare(strA, indexA, strB, indexB, length);
        }
        public static int Compare(CompressedString strA, int indexA, CompressedString strB, int indexB, int length, bool ignoreCase)
        {
            return string.Compare(strA, indexA, strB, indexB, length, ignoreCase);
        }
        public static int Compare(CompressedString strA, int indexA, CompressedString strB, int indexB, int length, StringComparison comparisonType)
        {
            return string.Compare(strA, indexA, strB, indexB, length, comparisonType);
        }
        public static int Compare(CompressedString strA, int indexA, CompressedString strB, int indexB, int length, bool ignoreCase, CultureInfo culture)
        {
            return string.Compare(strA, indexA, strB, indexB, length, ignoreCase, culture);
        }
        public static int CompareOrdinal(CompressedString strA, CompressedString strB)
        {
            return string.CompareOrdinal(strA, strB);
        }
        public static int CompareOrdinal(CompressedString strA, int indexA, CompressedString strB, int indexB, int length)
        {
            return string.CompareOrdinal(strA, indexA, strB, indexB, length);
        }

        public static CompressedString Concat(params object[] args)
        {
            // The string result converts back through the implicit operator, so a long result is
            // compressed.
            return string.Concat(args);
        }
        /// <summary>
        /// These Concat overloads return plain string and never compress; the two string-only ones
        /// use +, which treats null as empty.
        /// </summary>
        public static string Concat(object arg0)
        {
            return string.Concat(arg0);
        }
        public static string Concat(params string[] values)
        {
            return string.Concat(values);
        }
        public static string Concat(object arg0, object arg1)
        {
            return string.Concat(arg0, arg1);
        }
        public static string Concat(string str0, string str1)
        {
            return str0 + str1;
        }

        public static string Concat(object arg0, object arg1, object arg2)
        {
            return string.Concat(arg0, arg1, arg2);
        }

        public static string Concat(string str0, string str1, string str2)
        {
            return str0 + str1 + str2;
        }
        public bool Contains(string value)
        {
            return this.ToString().Contains(value);
        }
        public static CompressedString Copy(CompressedString str)
        {
            // Shares the source's byte array and string rather than re-encoding. str must not be
            // null, or reading str.data throws NullReferenceException.
            return new CompressedString() { data = str.data, str = str.str };
        }
        public bool EndsWith(string value)
        {
            // Needs the end of the text, so the whole payload is always inflated.
            return this.ToString().EndsWith(value);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public bool EndsWith(string value, StringComparison comparisonType)
        {
            return this.ToString().EndsWith(value, comparisonType);
        }
        public bool EndsWith(string value, bool ignoreCase, CultureInfo culture)
        {
            return this.ToString().EndsWith(value, ignoreCase, culture);
        }
        public static CompressedString Format(string format, params object[] args)
        {
            // Each Format result is a plain string converted to CompressedString by the implicit
            // operator, so the size rule decides whether it is compressed.
            return string.Format(format, args);
        }
        public static CompressedString Format(string format, object arg0)
        {
            return string.Format(format, arg0);
        }
        public static CompressedString Format(IFormatProvider provider, string format, params object[] args)
        {
            return string.Format(provider, format, args);
        }
        public static CompressedString Format(string format, object arg0, object arg1)
        {
            return string.Format(format, arg0, arg1);
        }

        public static CompressedString Format(string format, object arg0, object arg1, object arg2)
        {
            return string.Format(format, arg0, arg1, arg2);
        }
        public int IndexOf(char value)
        {
            // Searches with no count may have to scan to the end of the text, so they inflate
            // everything.
            return this.ToString().IndexOf(value);
        }
        public int IndexOf(string value)
        {
            return this.ToString().IndexOf(value);
        }
        public int IndexOf(char value, int startIndex)
        {
            return this.ToString().IndexOf(value, startIndex);
        }
        public int IndexOf(string value, int startIndex)
        {
            return this.ToString().IndexOf(value, startIndex);
        }
        public int IndexOf(string value, StringComparison comparisonType)
        {
            return this.ToString().IndexOf(value, comparisonType);
        }
        public int IndexOf(char value, int startIndex, int count)
        {
            // Only the first startIndex + count chars are inflated. For example, startIndex 10 and
            // count 5 stop once more than 48 bytes are out. If the text is shorter, the full
            // string comes back, and IndexOf throws for the bad range just as it would on a
            // string.
            return this.ToString(startIndex + count).IndexOf(value, startIndex, count);
        }
        public int IndexOf(string value, int startIndex, int count)
        {
            return this.ToString(startIndex + count).IndexOf(value, startIndex, count);
        }
        public int IndexOf(string value, int startIndex, StringComparison comparisonType)
        {
            // There is no count here, so the search may run to the end of the text, and the full
            // text is needed.
            return this.ToString().IndexOf(value, startIndex, comparisonType);
        }
        public int IndexOf(string value, int startIndex, int count, StringComparison comparisonType)
        {
            return this.ToString(startIndex + count).IndexOf(value, startIndex, count, comparisonType);
        }
        public int IndexOfAny(char[] anyOf)
        {
            return this.ToString().IndexOfAny(anyOf);
        }
        public int IndexOfAny(char[] anyOf, int startIndex)
        {
            return this.ToString().IndexOfAny(anyOf, startIndex);
        }
        public int IndexOfAny(char[] anyOf, int startIndex, int count)
        {
            // Bounded like the ranged IndexOf: only startIndex + count chars are inflated.
            return this.ToString(startIndex + count).IndexOfAny(anyOf, startIndex, count);
        }
        public CompressedString Insert(int startIndex, string value)
        {
            // Each edit builds a fresh instance from the edited text, so the result is compressed
            // or plain by its own length.
            return new CompressedString(this.ToString().Insert(startIndex, value));
        }
        public bool IsNormalized()
        {
            return this.ToString().IsNormalized();
        }
        public bool IsNormalized(NormalizationForm normalizationForm)
        {
            return this.ToString().IsNormalized(normalizationForm);
        }
        public CompressedString Normalize()
        {
            return new CompressedString(this.ToString().Normalize());
        }
        /// <summary>
        /// Declared to return string, so the CompressedString built here converts straight back
        /// through the implicit operator, inflating again if it was compressed.
        /// </summary>
        public string Normalize(NormalizationForm normalizationForm)
        {
            return new CompressedString(this.ToString().Normalize(normalizationForm));
        }
        public static bool IsNullOrEmpty(CompressedString value)
        {
            // A disposed instance, with both fields null, counts as empty, as does a null
            // reference.
            if (value == null)
                return true;
            if (value.data == null && value.str == null)
                return true;

            // ToString(1) inflates only the first few bytes, enough to tell whether any char
            // exists.
            return string.IsNullOrEmpty(value.ToString(1));
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static CompressedString Join(string separator, string[] value)
        {
            return new CompressedString(string.Join(separator, value));
        }
        public static CompressedString Join(string separator, string[] value, int startIndex, int count)
        {
            return new CompressedString(string.Join(separator, value, startIndex, count));
        }
        /// <summary>
        /// The CompressedString separator converts to its full text through the implicit operator
        /// before string.Join sees it.
        /// </summary>
        public static CompressedString Join(CompressedString separator, string[] value)
        {
            return new CompressedString(string.Join(separator, value));
        }
        public static CompressedString Join(CompressedString separator, string[] value, int startIndex, int count)
        {
            return new CompressedString(string.Join(separator, value, startIndex, count));
        }
        public static CompressedString Join(string separator, CompressedString[] value)
        {
            // The whole array is converted, even for the startIndex/count overloads. Null elements
            // stay null, and string.Join writes them as empty.
            string[] buffer = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
                buffer[i] = (string)value[i];

            return new CompressedString(string.Join(separator, buffer));
        }
        public static CompressedString Join(string separator, CompressedString[] value, int startIndex, int count)
        {
            string[] buffer = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
                buffer[i] = (string)value[i];

            // string.Join checks startIndex and count against the converted array and throws for
            // an out-of-range pair.
            return new CompressedString(string.Join(separator, buffer, startIndex, count));
        }
        public static CompressedString Join(CompressedString separator, CompressedString[] value)
        {
            string[] buffer = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
                buffer[i] = (string)value[i];

            return new CompressedString(string.Join(separator, buffer));
        }
        public static CompressedString Join(CompressedString separator, CompressedString[] value, int startIndex, int count)
        {
            string[] buffer = new string[value.Length];
            for (int i = 0; i < value.Length; i++)
                buffer[i] = (string)value[i];

            return new CompressedString(string.Join(separator, buffer, startIndex, count));
        }

        public int LastIndexOf(char value)
        {
            // Every LastIndexOf overload, the ranged ones included, inflates the whole text,
            // because the search starts from the back.
            return this.ToString().LastIndexOf(value);
        }
        public int LastIndexOf(string value)
        {
            return this.ToString().LastIndexOf(value);
        }
        public int LastIndexOf(char value, int startIndex)
        {
            return this.ToString().LastIndexOf(value, startIndex);
        }
        public int LastIndexOf(string value, int startIndex)
        {
            return this.ToString().LastIndexOf(value, startIndex);
        }
        public int LastIndexOf(string value, StringComparison comparisonType)
        {
            return this.ToString().LastIndexOf(value, comparisonType);
        }
        public int LastIndexOf(char value, int startIndex, int count)
        {
            return this.ToString().LastIndexOf(value, startIndex, count);

        }
        public int LastIndexOf(string value, int startIndex, int count)
        {
            return this.ToString().LastIndexOf(value, startIndex, count);
        }
        public int LastIndexOf(string value, int startIndex, StringComparison comparisonType)
        {
            return this.ToString().LastIndexOf(value, startIndex, comparisonType);
        }
        public int LastIndexOf(string value, int startIndex, int count, StringComparison comparisonType)
        {
            return this.ToString().LastIndexOf(value, startIndex, count, comparisonType);
        }
        public int LastIndexOfAny(char[] anyOf)
        {
            // Same as LastIndexOf: the full text is inflated before searching from the end.
            return this.ToString().LastIndexOfAny(anyOf);
        }
        public int LastIndexOfAny(char[] anyOf, int startIndex)
        {
            return this.ToString().LastIndexOfAny(anyOf, startIndex);
        }
        public int LastIndexOfAny(char[] anyOf, int startIndex, int count)
        {
            return this.ToString().LastIndexOfAny(anyOf, startIndex, count);
        }
        /// <summary>
        /// A compressed instance hashes by its text, like an uncompressed one; a disposed one
        /// hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.str != null)
                return this.str.GetHashCode();

            // Reached only when str is null, so a null data here means the instance was disposed.
            if (this.data == null)
                return 0;

            // Hashes the inflated text, so compressed and plain instances of the same text hash
            // alike.
            return this.ToString().GetHashCode();
        }

        public static implicit operator string(CompressedString cs)
        {
            // A null instance maps to a null string; otherwise each conversion fully inflates the
            // text.
            if (cs == null)
                return null;
            return cs.ToString();
        }
        public static implicit operator CompressedString(string cs)
        {
            // A null string stays null instead of throwing, unlike the constructor; any other text
            // follows the size rule.
            if (cs == null)
                return null;
            return new CompressedString(cs);
        }

        public CompressedString PadLeft(int totalWidth)
        {
            // Only this PadLeft overload returns CompressedString. The other padding, Remove and
            // Replace overloads are typed string, so their new instances convert straight back to
            // plain text.
            return new CompressedString(this.ToString().PadLeft(totalWidth));
        }
        public string PadLeft(int totalWidth, char paddingChar)
        {
            return new CompressedString(this.ToString().PadLeft(totalWidth, paddingChar));
        }
        public string PadRight(int totalWidth)
        {
            return new CompressedString(this.ToString().PadRight(totalWidth));
        }
        public string PadRight(int totalWidth, char paddingChar)
        {
            return new CompressedString(this.ToString().PadRight(totalWidth, paddingChar));
        }
        public string Remove(int startIndex)
        {
            return new CompressedString(this.ToString().Remove(startIndex));
        }
        public string Remove(int startIndex, int count)
        {
            return new CompressedString(this.ToString().Remove(startIndex, count));
        }
        public string Replace(char oldChar, char newChar)
        {
            return new CompressedString(this.ToString().Replace(oldChar, newChar));
        }
        public string Replace(string oldValue, string newValue)
        {
            return new CompressedString(this.ToString().Replace(oldValue, newValue));
        }
        public CompressedString[] Split(params char[] separator)
        {
            // Each piece is wrapped on its own, so only pieces longer than CompressionBreakEven
            // end up compressed.
            string[] temp = this.ToString().Split(separator);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }

        public CompressedString[] Split(char[] separator, int count)
        {
            string[] temp = this.ToString().Split(separator, count);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public CompressedString[] Split(char[] separator, StringSplitOptions options)
        {
            string[] temp = this.ToString().Split(separator, options);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public CompressedString[] Split(string[] separator, StringSplitOptions options)
        {
            string[] temp = this.ToString().Split(separator, options);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public CompressedString[] Split(char[] separator, int count, StringSplitOptions options)
        {
            string[] temp = this.ToString().Split(separator, count, options);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public CompressedString[] Split(string[] separator, int count, StringSplitOptions options)
        {
            string[] temp = this.ToString().Split(separator, count, options);
            CompressedString[] result = new CompressedString[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = new CompressedString(temp[i]);
            }
            return result;
        }
        /// <summary>
        /// Only enough is inflated to hold value.Length characters.
        /// </summary>
        public bool StartsWith(string value)
        {
            // Checked here because value.Length is needed to size the partial inflation before
            // string.StartsWith could report the null.
            if (value == null)
                throw new ArgumentNullException("value");

            // For value "ab", inflation stops once more than 9 bytes are out, and the prefix is
            // then compared.
            return this.ToString(value.Length).StartsWith(value);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool StartsWith(string value, StringComparison comparisonType)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return this.ToString(value.Length).StartsWith(value, comparisonType);
        }
        public bool StartsWith(string value, bool ignoreCase, CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return this.ToString(value.Length).StartsWith(value, ignoreCase, culture);
        }
        public CompressedString Substring(int startIndex)
        {
            // Without a length the substring runs to the end, so the whole text is inflated.
            return new CompressedString(this.ToString().Substring(startIndex));
        }
        /// <summary>
        /// Inflation stops after startIndex + length characters instead of the whole payload.
        /// </summary>
        public CompressedString Substring(int startIndex, int length)
        {
            // For example, startIndex 2 and length 3 call ToString(5), which stops after more than
            // 18 bytes. Substring then checks the range against what was decoded.
            return new CompressedString(this.ToString(startIndex + length).Substring(startIndex, length));
        }
        public char[] ToCharArray()
        {
            return this.ToString().ToCharArray();
        }
        public char[] ToCharArray(int startIndex, int length)
        {
            // Bounded like Substring: only startIndex + length chars are inflated.
            return this.ToString(startIndex + length).ToCharArray(startIndex, length);
        }
        public string ToLower()
        {
            // The case-mapping and trim methods return plain strings; their results are not
            // recompressed.
            return this.ToString().ToLower();
        }

        public string ToLower(CultureInfo culture)
        {
            return this.ToString().ToLower(culture);
        }

        public string ToLowerInvariant()
        {
            return this.ToString().ToLowerInvariant();
        }

        public string ToUpper()
        {
            return this.ToString().ToUpper();
        }
        public string ToUpper(CultureInfo culture)
        {
            return this.ToString().ToUpper(culture);
        }
        public string ToUpperInvariant()
        {
            return this.ToString().ToUpperInvariant();
        }
        public string Trim()
        {
            return this.ToString().Trim();
        }
        public string Trim(params char[] trimChars)
        {
            return this.ToString().Trim(trimChars);
        }

        public string TrimEnd(params char[] trimChars)
        {
            return this.ToString().TrimEnd(trimChars);
        }
        public string TrimStart(params char[] trimChars)
        {
            return this.ToString().TrimStart(trimChars);
        }

        /// <summary>
        /// After this, GetHashCode returns 0 and IsNullOrEmpty reports true. ToString() constructs
        /// a MemoryStream from the null data, which throws ArgumentNullException.
        /// </summary>
        public void Dispose()
        {
            this.data = null;
            this.str = null;
        }
    }
}
