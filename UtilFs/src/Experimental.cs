/*
 * Models inclusive integer ranges as an immutable value type with bound-by-bound equality,
 * ordering by minimum and then maximum, and a hash built from both bounds. A module of functions
 * builds, tests and combines these ranges. An interval counts as empty whenever its maximum is
 * below its minimum, and the module functions test that condition directly rather than comparing
 * against one shared empty value. make rejects reversed bounds, while tryMake and makeSafe turn
 * them into ValueNone or the shared empty value. intersect and merge pass only ordered bounds back
 * into make.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static partial class Experimental
    {
        /// An immutable data structure representing the range of ordered values
        /// that are greater than or equal to a minimum value and less than or equal
        /// to a maximum value.
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public struct ClosedInterval : IEquatable<ClosedInterval>, IStructuralEquatable, IComparable<ClosedInterval>, IComparable, IStructuralComparable
        {
            internal int minimum;
            internal int maximum;

            /// <summary>
            /// Stores the bounds as given with no ordering check, so reversed bounds produce an
            /// empty interval; make is the checked path.
            /// </summary>
            public ClosedInterval(int min, int max)
            {
                minimum = min;
                maximum = max;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int min => minimum;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int max => maximum;

            public bool IsEmpty => maximum < minimum;

            /// <summary>
            /// Counts members inclusively, so [3,7] has size 7 - 3 + 1 = 5 and [4,4] has size 1,
            /// while any reversed pair has size 0.
            /// </summary>
            public int Size => maximum < minimum ? 0 : maximum - minimum + 1;

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ClosedInterval, string>>(
                    new PrintfFormat<FSharpFunc<ClosedInterval, string>, Unit, string, string, ClosedInterval>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by minimum first and looks at maximum only on a tie, so [1,9] sorts before
            /// [2,3], and [1,3] before [1,5].
            /// </summary>
            public int CompareTo(ClosedInterval obj)
            {
                if (minimum < obj.minimum)
                {
                    return -1;
                }

                if (minimum > obj.minimum)
                {
                    return 1;
                }

                if (maximum < obj.maximum)
                {
                    return -1;
                }

                return maximum > obj.maximum ? 1 : 0;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((ClosedInterval)obj);
            }

            /// <summary>
            /// The supplied comparer is not consulted; the result always matches the typed
            /// CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((ClosedInterval)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int acc = 0;
                // Starts from zero and folds in maximum, then minimum, each time adding a fixed
                // constant to the bound plus shifted copies of the running value.
                acc = unchecked((int)0x9e3779b9) + (maximum + ((acc << 6) + (acc >> 2)));
                acc = unchecked((int)0x9e3779b9) + (minimum + ((acc << 6) + (acc >> 2)));
                return acc;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is ClosedInterval other))
                {
                    return false;
                }

                // Equal only when both bounds match, so two different empty intervals such as
                // [5,2] and [9,0] are not equal.
                return minimum == other.minimum && maximum == other.maximum;
            }

            public bool Equals(ClosedInterval obj)
            {
                return minimum == obj.minimum && maximum == obj.maximum;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is ClosedInterval other))
                {
                    return false;
                }

                return Equals(other);
            }
        }

        public static partial class ClosedIntervalModule
        {
            /// A value representing an empty `ClosedInterval`.
            public static ClosedInterval empty { get; } = new ClosedInterval(int.MaxValue, int.MinValue);

            /// <summary>
            /// Reversed bounds throw ArgumentException; equal bounds give a single-element
            /// interval.
            /// </summary>
            public static ClosedInterval make(int min, int max)
            {
                if (min > max)
                {
                    throw new ArgumentException("min must not be greater than max");
                }

                return new ClosedInterval(min, max);
            }

            public static FSharpValueOption<ClosedInterval> tryMake(int min, int max)
            {
                if (min > max)
                {
                    return FSharpValueOption<ClosedInterval>.ValueNone;
                }

                return FSharpValueOption<ClosedInterval>.NewValueSome(make(min, max));
            }

            /// <summary>
            /// Returns the shared empty value for reversed bounds, so makeSafe(5, 2) gives empty
            /// rather than [5,2].
            /// </summary>
            public static ClosedInterval makeSafe(int min, int max)
            {
                FSharpValueOption<ClosedInterval> safe = tryMake(min, max);

                if (safe.IsNone)
                {
                    return empty;
                }

                return safe.Item;
            }

            /// Determine if a `ClosedInterval` is empty (min > max)
            public static bool isEmpty(ClosedInterval interval) => interval.max < interval.min;

            /// Returns the elements of this `ClosedInterval` as an array.
            public static int[] toArray(ClosedInterval interval)
            {
                // An empty interval yields a zero-length array; otherwise the F# range min..1..max
                // lists every member in ascending order, so [2,5] gives 2, 3, 4, 5.
                if (interval.max < interval.min)
                {
                    return new int[0];
                }

                return SeqModule.ToArray(Operators.OperatorIntrinsics.RangeInt32(interval.min, 1, interval.max));
            }

            /// Returns true if x is between min and max inclusively
            public static bool includes(int x, ClosedInterval interval)
            {
                // For an empty interval both tests cannot hold at once, so no value is included.
                return x >= interval.min && x <= interval.max;
            }

            /// <summary>
            /// An empty first interval is contained in anything, while a non-empty one is never
            /// contained in an empty second interval, because its bounds cannot satisfy both
            /// comparisons.
            /// </summary>
            public static bool contains(ClosedInterval subsetCandidate, ClosedInterval supersetCandidate)
            {
                return subsetCandidate.max < subsetCandidate.min
                    || (subsetCandidate.min >= supersetCandidate.min
                        && subsetCandidate.max <= supersetCandidate.max);
            }

            /// <summary>
            /// Both intervals must be non-empty and share at least one value; touching ends count,
            /// so [1,3] and [3,6] intersect.
            /// </summary>
            public static bool intersects(ClosedInterval interval1, ClosedInterval interval2)
            {
                return interval1.max >= interval1.min
                    && interval2.max >= interval2.min
                    && interval2.max >= interval1.min
                    && interval2.min <= interval1.max;
            }

            public static ClosedInterval intersect(ClosedInterval interval1, ClosedInterval interval2)
            {
                if (intersects(interval1, interval2))
                {
                    // The larger minimum and the smaller maximum give the overlap, so [1,5] with
                    // [4,9] gives [4,5]; intersects has already ensured these are ordered, so make
                    // will not throw.
                    var min = interval1.min < interval2.min ? interval2.min : interval1.min;
                    var max = interval1.max < interval2.max ? interval1.max : interval2.max;

                    return make(min, max);
                }

                return empty;
            }

            public static FSharpValueOption<ClosedInterval> tryIntersect(ClosedInterval interval1, ClosedInterval interval2)
            {
                if (intersects(interval1, interval2))
                {
                    var min = interval1.min < interval2.min ? interval2.min : interval1.min;
                    var max = interval1.max < interval2.max ? interval1.max : interval2.max;

                    return FSharpValueOption<ClosedInterval>.NewValueSome(make(min, max));
                }

                return FSharpValueOption<ClosedInterval>.ValueNone;
            }

            /// <summary>
            /// An empty side leaves the other unchanged; otherwise the result spans from the
            /// smaller minimum to the larger maximum and covers any gap, so [1,2] and [5,6] merge
            /// to [1,6].
            /// </summary>
            public static ClosedInterval merge(ClosedInterval interval1, ClosedInterval interval2)
            {
                if (interval1.max < interval1.min)
                {
                    return interval2;
                }

                if (interval2.max < interval2.min)
                {
                    return interval1;
                }

                var min = interval1.min < interval2.min ? interval1.min : interval2.min;
                var max = interval1.max < interval2.max ? interval2.max : interval1.max;

                return make(min, max);
            }

            /// <summary>
            /// Moves both bounds by n and builds the value directly rather than through make.
            /// </summary>
            public static ClosedInterval shift(int n, ClosedInterval interval)
            {
                return new ClosedInterval(interval.min + n, interval.max + n);
            }
        }
    }
}
