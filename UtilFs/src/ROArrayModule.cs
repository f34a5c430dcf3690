/*
 * Maps a function over a read-only array by reading its raw backing array, filling a new array of
 * the same length in index order, and wrapping that result.
 */
using System;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static class ROArray
    {
        public static ROArray<TResult> map<T, TResult>(FSharpFunc<T, TResult> f, ROArray<T> c)
        {
            T[] array = c.raw;
            // A null backing array throws before f is ever called.
            if (array == null)
                throw new ArgumentNullException(nameof(array));
            var array2 = new TResult[array.Length];
            for (int i = 0; i < array2.Length; i++)
                array2[i] = f.Invoke(array[i]);
            return new ROArray<TResult>(array2);
        }
    }
}
