/*
 * Gives each distinct key a consecutive integer the first time it is seen, starting from a chosen
 * number, and keeps it so later requests for the same key get the same integer.
 * AutoIncrementDictionary holds a dictionary from key to number plus a counter for the next
 * number. GetOrIncrement is the only member that adds entries. The indexer, TryGet, Count,
 * LastAssignedValue, enumeration and GetInvertedArray only read them. The enums below are plain
 * option lists with no behaviour of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using UtilFs;
using UtilFs.Collections;

namespace Primavera
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Helpers
    {
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class AutoIncrementDictionary<TKey> : IEnumerable<KeyValuePair<TKey, int>>
        {
            /// <summary>
            /// Kept after construction only so LastAssignedValue can tell whether any number has
            /// been handed out yet.
            /// </summary>
            internal int firstValue;
            internal Dictionary<TKey, int> dictionary;
            /// <summary>
            /// Next number to hand out; it only grows, by one for each new key.
            /// </summary>
            internal int counter;

            public AutoIncrementDictionary(int firstValue)
            {
                this.firstValue = firstValue;
                this.counter = firstValue;
                this.dictionary = new Dictionary<TKey, int>();
            }

            /// <summary>
            /// Returns the stored number for a known key; otherwise stores the current counter for
            /// that key and advances the counter. With firstValue 0, the keys a, b, a give 0, 1, 0
            /// and leave the counter at 2.
            /// </summary>
            public int GetOrIncrement(TKey key)
            {
                FSharpValueOption<int> intoption = General.TryGetValue(dictionary, key);
                if (intoption.IsSome)
                    return intoption.Item;
                int value;
                dictionary[key] = value = this.counter++;
                return value;
            }
            /// <summary>
            /// Read-only lookup that throws KeyNotFoundException for a key that was never numbered,
            /// unlike TryGet, which returns ValueNone.
            /// </summary>
            public int this[TKey key]
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                get => dictionary[key];
            }

            public FSharpValueOption<int> TryGet(TKey key)
            {
                return General.TryGetValue(dictionary, key);
            }

            public int Count => dictionary.Count;

            /// <summary>
            /// ValueNone until some key has been numbered, then counter minus one: for example 1
            /// after keys a and b with firstValue 0.
            /// </summary>
            public FSharpValueOption<int> LastAssignedValue => this.counter == firstValue
                                                                   ? FSharpValueOption<int>.ValueNone
                                                                   : FSharpValueOption<int>.NewValueSome(counter - 1);

            public TypedIndexArray<TKey> GetInvertedArray()
            {
                // Each key is written at the position equal to its number, in an array of length
                // Count, so the numbers must lie between 0 and Count-1.
                TypedIndexArray<TKey> typedIndexArray = new TypedIndexArray<TKey>(ArrayModule.ZeroCreate<TKey>(dictionary.Count));
                foreach (KeyValuePair<TKey, int> keyValuePair in dictionary)
                {
                    int index = keyValuePair.Value;
                    typedIndexArray.rawArrayUnsafe[index] = keyValuePair.Key;
                }

                return typedIndexArray;
            }

            IEnumerator<KeyValuePair<TKey, int>> IEnumerable<KeyValuePair<TKey, int>>.GetEnumerator()
            {
                return this.dictionary.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.dictionary.GetEnumerator();
            }
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum CalendarType
    {
        Base,
        Project,
        Resource,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum ActivityType
    {
        TaskDependent,
        StartMilestone,
        FinishMilestone,
        LevelOfEffort,
        WBSSummary,
        ResourceDependent,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum RelationshipType
    {
        FS,
        SS,
        FF,
        SF,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum PercentCompleteType
    {
        Duration,
        Physical,
        Units,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum StartToStartLagMode
    {
        EarlyStart,
        ActualStart,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum LagCalendarMode
    {
        PredActivity,
        SuccActivity,
        TwentyFourHour,
        ProjectDefault,
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum ProgressedSchedulingMode
    {
        RetainedLogic,
        ProgressOverride,
        ActualDates,
    }
}
