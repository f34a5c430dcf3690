/*
 * Wraps an array in a serializable struct; the constructor stores the given array reference and
 * rawArrayUnsafe returns that same array.
 */
using System;
using Microsoft.FSharp.Core;

namespace UtilFs.Collections
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public struct TypedIndexArray<T>
    {
        internal T[] items;

        public TypedIndexArray(T[] items)
        {
            this.items = items;
        }

        public T[] rawArrayUnsafe => items;
    }
}
