/*
 * Wraps an array in a value type whose equality, ordering and hashing are structural over the
 * elements. It delegates to the F# generic comparison, equality and hash routines rather than
 * comparing array references. The overloads that take an IComparer or IEqualityComparer pass it
 * through to those routines, and the others use the F# generic defaults.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace UtilFs
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct ROArray<T> : IEquatable<ROArray<T>>, IStructuralEquatable, IComparable<ROArray<T>>, IComparable, IStructuralComparable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal T[] items;

        /// <summary>
        /// Stores the given array itself; no copy is made here.
        /// </summary>
        public ROArray(T[] raw)
        {
            items = raw;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        internal T[] raw => items;

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ROArray<T>, string>>(
                new PrintfFormat<FSharpFunc<ROArray<T>, string>, Unit, string, string, ROArray<T>>("%+A")).Invoke(this);
        }

        public int CompareTo(ROArray<T> obj)
        {
            // Compares the wrapped arrays element by element with the F# generic comparer.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T[]>(LanguagePrimitives.GenericComparer, items, obj.items);
        }

        public int CompareTo(object obj)
        {
            var other = (ROArray<T>)obj;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T[]>(LanguagePrimitives.GenericComparer, items, other.items);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (ROArray<T>)obj;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<T[]>(comp, items, other.items);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int acc = 0;
            int hash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<T[]>(comp, items);
            // Starting from zero, mixes the array's structural hash with a fixed constant once.
            acc = unchecked((int)0x9e3779b9) + (hash + ((acc << 6) + (acc >> 2)));
            return acc;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is ROArray<T> other))
            {
                return false;
            }

            // The result depends on the wrapped arrays' contents under the supplied comparer, not
            // on whether both hold the same array.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<T[]>(comp, items, other.items);
        }

        public bool Equals(ROArray<T> obj)
        {
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<T[]>(items, obj.items);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ROArray<T> other))
            {
                return false;
            }

            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<T[]>(items, other.items);
        }
    }
}
