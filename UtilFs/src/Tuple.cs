/*
 * Small helpers for F# callers. They replace one slot of a two- or three-element ValueTuple
 * through an F# function, add tuples position by position and search strings for characters. They
 * also map the result of an F# async workflow and build formatted error values in a two-case
 * choice.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static class VTuple3
    {
        public static ValueTuple<TOut, T2, T3> mapFst<TIn, TOut, T2, T3>(FSharpFunc<TIn, TOut> f, ValueTuple<TIn, T2, T3> tuple)
        {
            var (x, y, z) = tuple;
            return (f.Invoke(x), y, z);
        }

        public static ValueTuple<T1, TOut, T3> mapSnd<TIn, TOut, T1, T3>(FSharpFunc<TIn, TOut> f, ValueTuple<T1, TIn, T3> tuple)
        {
            var (x, y, z) = tuple;
            return (x, f.Invoke(y), z);
        }

        public static ValueTuple<T1, T2, TOut> mapThrd<TIn, TOut, T1, T2>(FSharpFunc<TIn, TOut> f, ValueTuple<T1, T2, TIn> tuple)
        {
            var (x, y, z) = tuple;
            return (x, y, f.Invoke(z));
        }

        /// <summary>
        /// Adds position by position, so (1,2,3) and (10,20,30) give (11,22,33).
        /// </summary>
        public static ValueTuple<int, int, int> sum(ValueTuple<int, int, int> first, ValueTuple<int, int, int> second)
        {
            var (x2, y2, z2) = first;
            var (x, y, z) = second;
            return (x2 + x, y2 + y, z2 + z);
        }
    }

    public static class VTuple2
    {
        public static T1 fst<T1, T2>(ValueTuple<T1, T2> tuple) => tuple.Item1;

        public static T2 snd<T1, T2>(ValueTuple<T1, T2> tuple) => tuple.Item2;

        public static ValueTuple<TOut, T2> mapFst<TIn, TOut, T2>(FSharpFunc<TIn, TOut> f, ValueTuple<TIn, T2> tuple)
        {
            var (x, y) = tuple;
            return (f.Invoke(x), y);
        }

        public static ValueTuple<T1, TOut> mapSnd<TIn, TOut, T1>(FSharpFunc<TIn, TOut> f, ValueTuple<T1, TIn> tuple)
        {
            var (x, y) = tuple;
            return (x, f.Invoke(y));
        }

        public static ValueTuple<int, int> sum(ValueTuple<int, int> first, ValueTuple<int, int> second)
        {
            var (x2, y2) = first;
            var (x, y) = second;
            return (x2 + x, y2 + y);
        }
    }

    public static class String
    {
        public static int findIndex(FSharpFunc<char, bool> f, string s)
        {
            var found = -1;
            var i = 0;

            // Stops at the first match, so a digit test on "ab3c4" returns 2.
            while (found == -1 && i < s.Length)
            {
                if (f.Invoke(s[i])) found = i;

                i = i + 1;
            }

            // When no character matches, including on an empty string, this throws
            // InvalidOperationException.
            if (found == -1) throw new InvalidOperationException("no character found");

            return found;
        }

        public static FSharpOption<int> tryFindIndex(FSharpFunc<char, bool> f, string s)
        {
            var found = -1;
            var i = 0;

            while (found == -1 && i < s.Length)
            {
                if (f.Invoke(s[i])) found = i;

                i = i + 1;
            }

            // F# represents None for this option type as null.
            return found == -1 ? null : FSharpOption<int>.Some(found);
        }

        /// <summary>
        /// Scans from the end, so it finds the last occurrence: 'a' in "banana" gives Some 5, and
        /// an empty string gives None.
        /// </summary>
        public static FSharpOption<int> tryFindIndexOfBack(char c, string s)
        {
            FSharpOption<int> found = null;
            var searching = true;
            var i = s.Length - 1;

            while (searching && i >= 0)
            {
                if (s[i] == c)
                {
                    found = FSharpOption<int>.Some(i);
                    searching = false;
                }

                i = i - 1;
            }

            return found;
        }
    }

    public static class Async
    {
        public static FSharpAsync<TResult> map<TSource, TResult>(FSharpFunc<TSource, TResult> f, FSharpAsync<TSource> ax)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // Delay keeps ax from starting until the returned workflow runs; Bind then waits for
            // its result, and Return wraps f's output.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<TResult>>.FromConverter(_ =>
                builder.Bind(ax, FSharpFunc<TSource, FSharpAsync<TResult>>.FromConverter(x =>
                    builder.Return(f.Invoke(x))))));
        }
    }

    public static class Choice
    {
        public static TFormat errf<TFormat, TValue>(PrintfFormat<TFormat, Unit, string, FSharpChoice<TValue, string>> fmt)
        {
            // The format's arguments are collected and formatted into a message, which becomes the
            // Choice2Of2 case; a "bad %d" format applied to 3 gives Choice2Of2 "bad 3".
            return PrintfModule.PrintFormatToStringThen(
                FSharpFunc<string, FSharpChoice<TValue, string>>.FromConverter(message => FSharpChoice<TValue, string>.NewChoice2Of2(message)),
                fmt);
        }
    }
}
