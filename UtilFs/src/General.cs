/*
 * Small helpers for F#-style code: dictionary lookups as value options, a curried
 * reference-equality test, value-tuple accessors, and string parsers that turn .NET TryParse
 * results into F# options. Each parser is built once, as a static property, by wrapping a function
 * that returns (success, value) in tryParseWith, which hands the pair to ofTryResult. The default*
 * properties hold the same function instances as the parsers they copy.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace UtilFs
{
    public static partial class General
    {
        /// <summary>
        /// Gives ValueSome with the stored value when the key exists, otherwise ValueNone.
        /// </summary>
        public static FSharpValueOption<TValue> TryGetValue<TKey, TValue>(IDictionary<TKey, TValue> @this, TKey key)
        {
            if (@this.TryGetValue(key, out TValue value))
            {
                return FSharpValueOption<TValue>.NewValueSome(value);
            }

            return FSharpValueOption<TValue>.ValueNone;
        }

        /// <summary>
        /// Same lookup for a concrete Dictionary, forwarded to the IDictionary overload.
        /// </summary>
        public static FSharpValueOption<TValue> trygetValue<TKey, TValue>(Dictionary<TKey, TValue> @this, TKey key) => TryGetValue(@this, key);

        /// <summary>
        /// Curried: the first call fixes x, and the returned function checks whether y is the very
        /// same reference, ignoring any Equals override.
        /// </summary>
        public static FSharpFunc<T, FSharpFunc<T, bool>> isSameObject<T>() where T : class
        => FSharpFunc<T, FSharpFunc<T, bool>>.FromConverter(x =>
            FSharpFunc<T, bool>.FromConverter(y => object.ReferenceEquals(x, y)));

        public static T valfst<T, TItem2>(ValueTuple<T, TItem2> tuple) => 
        tuple.Item1;

        public static TItem2 valsnd<T, TItem2>(ValueTuple<T, TItem2> tuple) => 
         tuple.Item2;

        /// <summary>
        /// The value half of the tuple is ignored whenever the success flag is false.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<T>> tryParseWith<T>(FSharpFunc<string, Tuple<bool, T>> tryParseFunc) => 
            FSharpFunc<string, FSharpOption<T>>.FromConverter((string x) => {
            Tuple<bool, T> result = tryParseFunc.Invoke(x);
            return General.ofTryResult(result.Item1, result.Item2);
        });

        /// <summary>
        /// Null stands for F# None here.
        /// </summary>
        public static FSharpOption<T> ofTryResult<T>(bool success, T value) => success ? FSharpOption<T>.Some(value) : null;

        /// <summary>
        /// int.TryParse with the current culture: "12" gives Some 12, while "1.5" or "" gives None.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<int>> tryParseInt { get; } = 
            tryParseWith(FSharpFunc<string, Tuple<bool, int>>.FromConverter((str) => { int res; return new Tuple<bool, int>(int.TryParse(str, out res), res); }));

        /// <summary>
        /// Static initializers run in textual order, so tryParseInt is already assigned here;
        /// placing this line above it would copy null.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<int>> tryParseInt32 { get; } = tryParseInt;

        public static FSharpFunc<string, FSharpOption<long>> tryParseInt64 { get; } =
            tryParseWith(FSharpFunc<string, Tuple<bool, long>>.FromConverter((str) => { long res; return new Tuple<bool, long>(long.TryParse(str, out res), res); }));

        public static FSharpFunc<string, FSharpOption<uint>> tryParseUInt { get; } =
            tryParseWith(FSharpFunc<string, Tuple<bool, uint>>.FromConverter((str) => { uint res; return new Tuple<bool, uint>(uint.TryParse(str, out res), res); }));

        /// <summary>
        /// double.TryParse follows the current culture, so the decimal separator that parses
        /// depends on it.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<double>> tryParseFloat { get; } =
            tryParseWith(FSharpFunc<string, Tuple<bool, double>>.FromConverter((str) => { double res; return new Tuple<bool, double>(double.TryParse(str, out res), res); }));

        /// <summary>
        /// "true" and "false" parse in any letter case; "1" gives None.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<bool>> tryParseBool { get; } =
            tryParseWith(FSharpFunc<string, Tuple<bool, bool>>.FromConverter((str) => { bool res; return new Tuple<bool, bool>(bool.TryParse(str, out res), res); }));

        public static FSharpFunc<string, FSharpOption<Guid>> tryParseGuid { get; } =
            tryParseWith(FSharpFunc<string, Tuple<bool, Guid>>.FromConverter((str) => { Guid res; return new Tuple<bool, Guid>(Guid.TryParse(str, out res), res); }));

        /// <summary>
        /// Each default* value depends on the property it copies being declared earlier in this
        /// file.
        /// </summary>
        public static FSharpFunc<string, FSharpOption<int>> defaultTryParseInt { get; } = tryParseInt;

        public static FSharpFunc<string, FSharpOption<int>> defaultTryParseInt32 { get; } = tryParseInt32;

        public static FSharpFunc<string, FSharpOption<long>> defaultTryParseInt64 { get; } = tryParseInt64;

        public static FSharpFunc<string, FSharpOption<uint>> defaultTryParseUInt { get; } = tryParseUInt;

        public static FSharpFunc<string, FSharpOption<double>> defaultTryParseFloat { get; } = tryParseFloat;

        public static FSharpFunc<string, FSharpOption<bool>> defaultTryParseBool { get; } = tryParseBool;

        public static void swap<T>(ref T x, ref T y)
        {
            // Exchanges the two caller variables through a temporary.
            T a = x;
            x = y;
            y = a;
        }

        public static bool isOk<T, TError>(FSharpResult<T, TError> a) => a.IsOk;

        public static bool isError<T, TError>(FSharpResult<T, TError> a) => a.IsError;
    }
}
