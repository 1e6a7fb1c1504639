using System;

namespace CoreLib
{
    /// <summary>
    /// Holds a value that is created by the given function on first use.
    /// </summary>
    public sealed class Cached<T>
    {
        private readonly Func<T> create;
        private T data;

        public Cached(Func<T> create)
        {
            this.create = create;
        }

        public bool IsLoaded { get; private set; }

        public T Data
        {
            get
            {
                if (!IsLoaded)
                {
                    data = create();
                    IsLoaded = true;
                }
                return data;
            }
        }

        public static explicit operator T(Cached<T> value)
        {
            return value.Data;
        }
    }
}
