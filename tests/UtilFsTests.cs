/*
 * Exercises the UtilFs F# helper library from C# through xUnit facts, one per area: date parsing
 * and minute counts, closed integer intervals, parsing and lookup helpers, the option builder,
 * read-only arrays, tuples, string search, async and choice helpers, union-find and value options.
 * F# lambdas are built with the local Fn wrapper, and an F# None shows up in C# as null, which is
 * why many checks use Assert.Null. The facts share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using UtilFs;
using Xunit;
using static UtilFs.Experimental;

namespace Tests
{
    public class UtilFsTests
    {
        /// <summary>
        /// Wraps a C# delegate as an FSharpFunc so curried F# functions such as map, bind and
        /// findIndex can be called with C# lambdas.
        /// </summary>
        static FSharpFunc<T, TResult> Fn<T, TResult>(Func<T, TResult> f) => FSharpFunc<T, TResult>.FromConverter(x => f(x));

        [Fact]
        public void DateTimeParsesExactFormatAndCountsMinutes()
        {
            // tryParse takes the exact format first and returns a parser, so input missing the
            // time part yields None (null).
            var parse = UtilFs.DateTime.tryParse("yyyy-MM-dd HH:mm");
            Assert.Equal(new System.DateTime(2024, 1, 10, 13, 45, 0), parse.Invoke("2024-01-10 13:45").Value);
            Assert.Null(parse.Invoke("2024-01-10"));
            Assert.Equal(new System.DateTime(2024, 1, 7), UtilFs.DateTime.toLastSunday(new System.DateTime(2024, 1, 10, 13, 45, 0)));
            // 825 is 13 × 60 + 45, the minutes elapsed since midnight of that day.
            Assert.Equal(825, UtilFs.DateTime.toIntMinute(new System.DateTime(2024, 1, 10, 13, 45, 0)));
            // 1500 is 1440 + 60: one full day plus one hour, which matches counting minutes from
            // the preceding Sunday midnight, 2024-01-07, that toLastSunday returns.
            Assert.Equal(1500, UtilFs.DateTime.toInt(new System.DateTime(2024, 1, 8, 1, 0, 0)));
            // 2024 is a leap year, so February 29 is valid, and the time of day is dropped along
            // with the day.
            Assert.Equal(new System.DateTime(2024, 2, 1), UtilFs.DateTime.firstDayOfMonth(new System.DateTime(2024, 2, 29, 23, 0, 0)));
        }

        [Fact]
        public void ClosedIntervalMakeRefusesInvertedBounds()
        {
            Assert.Equal(new ClosedInterval(3, 5), ClosedIntervalModule.make(3, 5));
            // The three constructors differ only on inverted bounds: make throws, tryMake returns
            // None and makeSafe returns the empty interval; equal bounds are accepted as a
            // one-point interval.
            Assert.Throws<ArgumentException>(() => ClosedIntervalModule.make(5, 3));
            Assert.True(ClosedIntervalModule.tryMake(5, 3).IsNone);
            Assert.Equal(new ClosedInterval(3, 3), ClosedIntervalModule.tryMake(3, 3).Value);
            Assert.Equal(ClosedIntervalModule.empty, ClosedIntervalModule.makeSafe(5, 3));
            Assert.Equal(new ClosedInterval(3, 5), ClosedIntervalModule.makeSafe(3, 5));
        }

        [Fact]
        public void ClosedIntervalIntersectsMergesAndContains()
        {
            var a = new ClosedInterval(1, 4);
            var b = new ClosedInterval(3, 6);
            var c = new ClosedInterval(5, 6);
            Assert.True(ClosedIntervalModule.intersects(a, b));
            // Bounds 4 and 5 are adjacent but share no integer, so the intervals do not intersect;
            // intersect then gives empty and tryIntersect gives None.
            Assert.False(ClosedIntervalModule.intersects(a, c));
            Assert.False(ClosedIntervalModule.intersects(ClosedIntervalModule.empty, a));
            Assert.Equal(new ClosedInterval(3, 4), ClosedIntervalModule.intersect(a, b));
            Assert.Equal(ClosedIntervalModule.empty, ClosedIntervalModule.intersect(a, c));
            Assert.Equal(new ClosedInterval(3, 4), ClosedIntervalModule.tryIntersect(a, b).Value);
            Assert.True(ClosedIntervalModule.tryIntersect(a, c).IsNone);
            // merge returns the span from the smaller minimum to the larger maximum, covering the
            // gap at 5 between the two inputs, and the empty interval acts as its identity.
            Assert.Equal(new ClosedInterval(1, 6), ClosedIntervalModule.merge(a, c));
            Assert.Equal(a, ClosedIntervalModule.merge(ClosedIntervalModule.empty, a));
            // contains(x, y) asks whether x lies inside y: (5, 6) lies within (3, 6), but (1, 4)
            // does not, and empty lies within anything.
            Assert.True(ClosedIntervalModule.contains(c, b));
            Assert.False(ClosedIntervalModule.contains(a, b));
            Assert.True(ClosedIntervalModule.contains(ClosedIntervalModule.empty, c));
            // toArray lists every integer from min to max inclusive.
            Assert.Equal(new[] { 2, 3, 4 }, ClosedIntervalModule.toArray(new ClosedInterval(2, 4)));
            Assert.Empty(ClosedIntervalModule.toArray(ClosedIntervalModule.empty));
        }

        [Fact]
        public void ClosedIntervalOrdersByMinimumThenMaximumAndPrintsBothBounds()
        {
            // Comparison looks at the minimum first, so (1, 9) sorts before (2, 3) despite its
            // larger maximum; only equal minimums fall back to the maximum.
            Assert.True(new ClosedInterval(1, 9).CompareTo(new ClosedInterval(2, 3)) < 0);
            Assert.True(new ClosedInterval(1, 4).CompareTo(new ClosedInterval(1, 3)) > 0);
            Assert.Equal(0, new ClosedInterval(1, 3).CompareTo(new ClosedInterval(1, 3)));
            var text = new ClosedInterval(3, 5).ToString();
            Assert.Contains("min = 3", text);
            Assert.Contains("max = 5", text);
        }

        [Fact]
        public void GeneralParsesThroughTryParseWith()
        {
            Assert.Equal(12, General.tryParseInt.Invoke("12").Value);
            Assert.Null(General.tryParseInt.Invoke("abc"));
            Assert.Equal(99999999999L, General.tryParseInt64.Invoke("99999999999").Value);
            Assert.Equal(7u, General.tryParseUInt.Invoke("7").Value);
            // The test expects surrounding spaces to be accepted and "yes" to be rejected, so the
            // underlying parse decides which words count as booleans.
            Assert.True(General.tryParseBool.Invoke(" true ").Value);
            Assert.Null(General.tryParseBool.Invoke("yes"));
            Assert.Equal(Guid.Empty, General.tryParseGuid.Invoke(Guid.Empty.ToString()).Value);
            // The default parser must be the very same function instance, not merely one that
            // behaves alike.
            Assert.Same(General.tryParseInt, General.defaultTryParseInt);
        }

        [Fact]
        public void GeneralLooksUpComparesAndSwaps()
        {
            var map = new Dictionary<string, int> { ["a"] = 1 };
            Assert.Equal(1, General.TryGetValue(map, "a").Value);
            Assert.True(General.TryGetValue(map, "b").IsNone);
            var x = new List<int>();
            // isSameObject checks reference identity, so two distinct empty lists are not the same
            // even though they hold equal contents.
            Assert.True(General.isSameObject<List<int>>().Invoke(x).Invoke(x));
            Assert.False(General.isSameObject<List<int>>().Invoke(x).Invoke(new List<int>()));
            int first = 1, second = 2;
            General.swap(ref first, ref second);
            Assert.Equal((2, 1), (first, second));
        }

        [Fact]
        public void MaybeChainsSomeAndStopsAtNone()
        {
            var maybe = Option.maybe;
            var some = maybe.Bind(FSharpOption<int>.Some(2), Fn<int, FSharpOption<int>>(a =>
                maybe.Bind(FSharpOption<int>.Some(3), Fn<int, FSharpOption<int>>(b => maybe.Return(a + b)))));
            Assert.Equal(5, some.Value);
            var called = false;
            // Binding on Zero (None) must short-circuit: the continuation is never invoked, which
            // the called flag confirms.
            var none = maybe.Bind(maybe.Zero<int>(), Fn<int, FSharpOption<int>>(a => { called = true; return maybe.ReturnFrom(FSharpOption<int>.Some(a)); }));
            Assert.Null(none);
            Assert.False(called);
            Assert.Equal(4, Option.attempt(Fn<Unit, int>(_ => 4)).Value);
            // attempt turns a thrown exception into None rather than letting it propagate.
            Assert.Null(Option.attempt(Fn<Unit, int>(_ => throw new InvalidOperationException())));
        }

        [Fact]
        public void ROArrayMapsComparesAndPrintsElements()
        {
            var array = new ROArray<int>(new[] { 1, 2, 3 });
            var doubled = ROArray.map(Fn<int, int>(x => x * 2), array);
            Assert.Equal(new ROArray<int>(new[] { 2, 4, 6 }), doubled);
            // Equality and hashing are structural, so separately built arrays with equal elements
            // compare equal and share a hash code.
            Assert.Equal(array.GetHashCode(), new ROArray<int>(new[] { 1, 2, 3 }).GetHashCode());
            Assert.NotEqual(array, new ROArray<int>(new[] { 1, 2 }));
            // Comparison is by elements in order: 1 is less than 2, so the original sorts before
            // the doubled array.
            Assert.True(array.CompareTo(doubled) < 0);
            // Mapping over a default instance throws ArgumentNullException rather than yielding an
            // empty result.
            Assert.Throws<ArgumentNullException>(() => ROArray.map(Fn<int, int>(x => x), default(ROArray<int>)));
            Assert.Contains("[|1; 2; 3|]", array.ToString());
        }

        [Fact]
        public void TuplesMapAndSum()
        {
            // Each map replaces only its own component; the third-position mapper is named
            // mapThrd.
            Assert.Equal((2, "a", 'c'), VTuple3.mapFst(Fn<int, int>(x => x + 1), (1, "a", 'c')));
            Assert.Equal((1, "ab", 'c'), VTuple3.mapSnd(Fn<string, string>(x => x + "b"), (1, "a", 'c')));
            Assert.Equal((1, "a", 'd'), VTuple3.mapThrd(Fn<char, char>(x => 'd'), (1, "a", 'c')));
            // sum adds component by component, so (1, 2, 3) plus (10, 20, 30) is (11, 22, 33).
            Assert.Equal((11, 22, 33), VTuple3.sum((1, 2, 3), (10, 20, 30)));
            Assert.Equal(1, VTuple2.fst((1, "a")));
            Assert.Equal("a", VTuple2.snd((1, "a")));
            Assert.Equal(("1", "a"), VTuple2.mapFst(Fn<int, string>(x => x.ToString()), (1, "a")));
            Assert.Equal((1, 1), VTuple2.mapSnd(Fn<string, int>(x => x.Length), (1, "a")));
            Assert.Equal((4, 6), VTuple2.sum((1, 2), (3, 4)));
        }

        [Fact]
        public void StringFindsIndexes()
        {
            var isDigit = Fn<char, bool>(char.IsDigit);
            Assert.Equal(2, UtilFs.String.findIndex(isDigit, "ab1c2"));
            // findIndex throws InvalidOperationException when no character matches, whereas
            // tryFindIndex returns None, including on an empty string.
            Assert.Throws<InvalidOperationException>(() => UtilFs.String.findIndex(isDigit, "abc"));
            Assert.Equal(2, UtilFs.String.tryFindIndex(isDigit, "ab1c2").Value);
            Assert.Null(UtilFs.String.tryFindIndex(isDigit, ""));
            // tryFindIndexOfBack returns the last occurrence: in "abca1" the final 'a' is at index
            // 3, not 0.
            Assert.Equal(3, UtilFs.String.tryFindIndexOfBack('a', "abca1").Value);
            Assert.Null(UtilFs.String.tryFindIndexOfBack('z', "abc"));
        }

        [Fact]
        public void AsyncMapRunsAndChoiceErrfFormatsTheError()
        {
            var runs = 0;
            var mapped = Async.map(Fn<int, int>(x => { runs++; return x * 10; }), ExtraTopLevelOperators.DefaultAsyncBuilder.Return(4));
            // Async.map is lazy: the mapping function has not run when the async is built, and
            // runs only once the async is executed below.
            Assert.Equal(0, runs);
            Assert.Equal(40, FSharpAsync.RunSynchronously(mapped, null, null));
            // errf formats its printf-style message and puts the result in the second, error case
            // of the choice.
            var error = Choice.errf<FSharpFunc<int, FSharpChoice<string, string>>, string>(
                new PrintfFormat<FSharpFunc<int, FSharpChoice<string, string>>, Unit, string, FSharpChoice<string, string>>("bad %d")).Invoke(5);
            Assert.Equal(FSharpChoice<string, string>.NewChoice2Of2("bad 5"), error);
        }

        [Fact]
        public void UnionFindJoinsComponents()
        {
            var unionFind = new UnionFind(6);
            unionFind.Union(0, 1);
            unionFind.Union(2, 1);
            unionFind.Union(3, 4);
            unionFind.Union(0, 2);
            // Joins 0-1, 2-1 and 0-2 chain 0, 1 and 2 into one set; 3-4 form another, and 5 stays
            // alone.
            Assert.Equal(unionFind.Find(0), unionFind.Find(2));
            Assert.NotEqual(unionFind.Find(0), unionFind.Find(3));
            // Only the list of components is sorted here; the expected strings also fix ascending
            // order within each component.
            var components = unionFind.GetComponents().Select(c => string.Join(",", c)).OrderBy(c => c);
            Assert.Equal(new[] { "0,1,2", "3,4", "5" }, components);
        }

        [Fact]
        public void ValueOptionHelpersFallBackOnlyWhenNone()
        {
            var some = FSharpValueOption<int>.NewValueSome(1);
            var none = FSharpValueOption<int>.ValueNone;
            Assert.Equal(1, UtilFs.ValueOption.toOption(some).Value);
            Assert.Null(UtilFs.ValueOption.toOption(none));
            Assert.Equal(9, UtilFs.ValueOption.getOrElse(9, none));
            // The lazy fallback would throw if called, so this proves it is skipped when the
            // option is Some.
            Assert.Equal(1, UtilFs.ValueOption.getOrElseLazy(Fn<Unit, int>(_ => throw new InvalidOperationException()), some));
            Assert.Equal(9, UtilFs.ValueOption.getOrElseLazy(Fn<Unit, int>(_ => 9), none));
            // orElse keeps the existing Some and ignores the alternative; only ValueNone falls
            // back.
            Assert.Equal(some, UtilFs.ValueOption.orElse(FSharpValueOption<int>.NewValueSome(2), some));
            Assert.Equal(2, UtilFs.ValueOption.orElseLazy(Fn<Unit, FSharpValueOption<int>>(_ => FSharpValueOption<int>.NewValueSome(2)), none).Value);
            Assert.Null(UtilFs.ValueOption.bindRef(Fn<int, FSharpOption<string>>(x => FSharpOption<string>.Some("x")), none));
            var seen = 0;
            UtilFs.ValueOption.ifIsSome(Fn<int, Unit>(x => { seen = x; return null; }), some);
            // ifIsSome does nothing for ValueNone, so seen keeps the 1 set by the previous call.
            UtilFs.ValueOption.ifIsSome(Fn<int, Unit>(x => { seen = -1; return null; }), none);
            Assert.Equal(1, seen);
        }
    }
}
