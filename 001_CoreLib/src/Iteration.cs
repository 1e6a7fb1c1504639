/*
 * Helpers that call a delegate a given number of times.
 */
using System;

namespace CoreLib
{
    public static class Iteration
    {
        public static void Repeat<T>(T item, Action<T> action, int count)
        {
            if (action == null) throw new ArgumentNullException("action");
            if (count < 0) throw new ArgumentOutOfRangeException("count must be >= 0");
            for (int i = 0; i < count; i++)
            {
                action(item);
            }
        }

        /// <summary>
        /// Unlike the generic overload, this one checks nothing: a negative count runs the action
        /// zero times, and a null action fails only when it is first called.
        /// </summary>
        public static void Repeat(Action action, int count)
        {
            for (int i = 0; i < count; i++)
            {
                action();
            }
        }
    }
}
