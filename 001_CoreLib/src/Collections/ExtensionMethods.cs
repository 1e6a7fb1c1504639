/*
 * Wraps any sequence of Haystack in an Enumerator whose second type argument, Needle, must convert
 * to Haystack.
 */
using System.Collections.Generic;
using System.Collections;

namespace CoreLib.Collections
{
    public static class ExtensionMethods
    {
        public static Enumerator<Haystack, Needle> GetEnumerator<Haystack, Needle>(this IEnumerable<Haystack> collection)
            where Needle : Haystack
        {
            return new Enumerator<Haystack, Needle>(collection);
        }
    }
}
