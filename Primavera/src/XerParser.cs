/*
 * Reads project information and schedules from a file path and returns each outcome as an F#
 * Result instead of letting exceptions escape. ParseProjectInfos and ParseSchedule each run an
 * internal parser inside a try block and map what it throws to an error union: a
 * ParseProjectInfosErrorException or ParseScheduleErrorException hands over the error case it
 * carries, and any other exception becomes Unknown. ParseSchedule also passes a fresh
 * RunningStatistics into the parse and, on success, freezes those counters into an
 * AdvancedScheduleFeatureStats stored in Output beside the Schedule. The span helpers cut one
 * entry out of a record line using an offset table and parse it as an int, double, string or
 * exact-format DateTime; the optional variants turn an empty entry into ValueNone. The nested
 * union and record types compare structurally, and the small FSharpFunc subclasses serve as
 * predicates, key selectors and unit converters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Primavera;
using ExtraTopLevelOperators = Microsoft.FSharp.Core.ExtraTopLevelOperators;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;
using Unit = Microsoft.FSharp.Core.Unit;

namespace Primavera
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class XerParser
    {
        /// <summary>
        /// Error union returned by ParseProjectInfos, with exactly two cases: FileNotFound holding
        /// a FileNotFoundException and Unknown holding any other Exception. The constructor is
        /// internal, so code outside the assembly cannot add cases and builds values through
        /// NewFileNotFound and NewUnknown. Equality and hashing are structural: two errors match
        /// when they are the same case and their held exceptions compare equal under F# generic
        /// equality.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class ParseProjectInfosError : IEquatable<ParseProjectInfosError>, IStructuralEquatable
        {
            [DebuggerNonUserCode]
            internal ParseProjectInfosError()
            {
            }

            /// <summary>
            /// Wraps the given exception as case 0 without inspecting it; a null item is stored as
            /// it is.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static ParseProjectInfosError NewFileNotFound(FileNotFoundException item)
            {
                return new ParseProjectInfosError.FileNotFound(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsFileNotFound
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is ParseProjectInfosError.FileNotFound;
                }
            }

            /// <summary>
            /// Wraps any exception as case 1. ParseProjectInfos uses this for every caught
            /// exception that is not a ParseProjectInfosErrorException.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static ParseProjectInfosError NewUnknown(Exception item)
            {
                return new ParseProjectInfosError.Unknown(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsUnknown
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is ParseProjectInfosError.Unknown;
                }
            }

            /// <summary>
            /// Case index read by Equals and GetHashCode. Unknown gives 1 and everything else gives
            /// 0, so FileNotFound is 0. Adding a third case would need a new branch here and in
            /// both Equals overloads and GetHashCode, which all treat "not Unknown" as
            /// FileNotFound.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    if (this is ParseProjectInfosError.Unknown)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                // Debugger text built with F# structured %A formatting; the DebuggerDisplay
                // attribute on the type calls this method.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ParseProjectInfosError, string>>(new PrintfFormat<FSharpFunc<ParseProjectInfosError, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ParseProjectInfosError, string>>(new PrintfFormat<FSharpFunc<ParseProjectInfosError, string>, Unit, string, string, ParseProjectInfosError>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Seeds num with the case index and mixes in the held exception's hash as num =
            /// constant + itemHash + (num &lt;&lt; 6) + (num &gt;&gt; 2). For FileNotFound the seed
            /// 0 adds nothing, giving constant + itemHash; for Unknown the seed 1 adds (1 &lt;&lt;
            /// 6) + (1 &gt;&gt; 2) = 64 + 0 = 64, so the two cases hash apart even when their
            /// exceptions hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (this is ParseProjectInfosError.FileNotFound)
                    {
                        ParseProjectInfosError.FileNotFound fileNotFound = (ParseProjectInfosError.FileNotFound)this;
                        num = 0;
                        num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FileNotFoundException>(comp, fileNotFound.item) + ((num << 6) + (num >> 2)));
                    }
                    else
                    {
                        ParseProjectInfosError.Unknown unknown = (ParseProjectInfosError.Unknown)this;
                        num = 1;
                        num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, unknown.item) + ((num << 6) + (num >> 2)));
                    }
                    return num;
                }
                return 0;
            }

            /// <summary>
            /// Uses the F# generic equality comparer, so the plain GetHashCode agrees with
            /// Equals(object, IEqualityComparer) called with that same comparer.
            /// </summary>
            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality under a caller-supplied comparer: obj must be a
            /// ParseProjectInfosError of the same case, and then the two held exceptions are
            /// compared with comp. A null obj or an object of another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    ParseProjectInfosError parseProjectInfosError = obj as ParseProjectInfosError;
                    if (parseProjectInfosError != null)
                    {
                        // Case indices are computed the same way as Tag; different indices end the
                        // test with false before either side is cast to a case class.
                        int num = (!(this is ParseProjectInfosError.Unknown)) ? 0 : 1;
                        int num2 = (!(parseProjectInfosError is ParseProjectInfosError.Unknown)) ? 0 : 1;
                        if (num == num2)
                        {
                            // Matching indices guarantee that casting parseProjectInfosError to
                            // the same case class as this succeeds.
                            if (this is ParseProjectInfosError.FileNotFound)
                            {
                                ParseProjectInfosError.FileNotFound fileNotFound = (ParseProjectInfosError.FileNotFound)this;
                                ParseProjectInfosError.FileNotFound fileNotFound2 = (ParseProjectInfosError.FileNotFound)parseProjectInfosError;
                                result = HashCompare.GenericEqualityWithComparerIntrinsic<FileNotFoundException>(comp, fileNotFound.item, fileNotFound2.item);
                            }
                            else
                            {
                                ParseProjectInfosError.Unknown unknown = (ParseProjectInfosError.Unknown)this;
                                ParseProjectInfosError.Unknown unknown2 = (ParseProjectInfosError.Unknown)parseProjectInfosError;
                                result = HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, unknown.item, unknown2.item);
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Same case-then-item test as the comparer overload, but the exceptions are compared
            /// with F# generic equality without an explicit comparer.
            /// </summary>
            public bool Equals(ParseProjectInfosError obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num = (!(this is ParseProjectInfosError.Unknown)) ? 0 : 1;
                        int num2 = (!(obj is ParseProjectInfosError.Unknown)) ? 0 : 1;
                        if (num == num2)
                        {
                            if (this is ParseProjectInfosError.FileNotFound)
                            {
                                ParseProjectInfosError.FileNotFound fileNotFound = (ParseProjectInfosError.FileNotFound)this;
                                ParseProjectInfosError.FileNotFound fileNotFound2 = (ParseProjectInfosError.FileNotFound)obj;
                                result = HashCompare.GenericEqualityERIntrinsic<FileNotFoundException>(fileNotFound.item, fileNotFound2.item);
                            }
                            else
                            {
                                ParseProjectInfosError.Unknown unknown = (ParseProjectInfosError.Unknown)this;
                                ParseProjectInfosError.Unknown unknown2 = (ParseProjectInfosError.Unknown)obj;
                                result = HashCompare.GenericEqualityERIntrinsic<Exception>(unknown.item, unknown2.item);
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Routes through the typed Equals; any obj that is not a ParseProjectInfosError,
            /// including null, gives false without reaching it.
            /// </summary>
            public override bool Equals(object obj)
            {
                ParseProjectInfosError parseProjectInfosError = obj as ParseProjectInfosError;
                return parseProjectInfosError != null && this.Equals(parseProjectInfosError);
            }

            /// <summary>
            /// Case 0. Its item field is readonly and set only by the internal constructor, so a
            /// value does not change after NewFileNotFound builds it.
            /// </summary>
            [SerializableAttribute]
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(ParseProjectInfosError.FileNotFoundDebugView))]
            public class FileNotFound : ParseProjectInfosError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FileNotFoundException item;

                [DebuggerNonUserCode]
                internal FileNotFound(FileNotFoundException item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Case 1, holding whatever exception ParseProjectInfos caught that did not already
            /// carry a ParseProjectInfosError.
            /// </summary>
            [SerializableAttribute]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [DebuggerTypeProxy(typeof(ParseProjectInfosError.UnknownDebugView))]
            [SpecialName]
            public class Unknown : ParseProjectInfosError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item;

                [DebuggerNonUserCode]
                internal Unknown(Exception item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy named by DebuggerTypeProxy on FileNotFound; it exposes only Item so
            /// the debugger window shows the held exception instead of the hidden item field.
            /// </summary>
            [SpecialName]
            internal class FileNotFoundDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseProjectInfosError.FileNotFound _obj;

                [DebuggerNonUserCode]
                public FileNotFoundDebugView(ParseProjectInfosError.FileNotFound obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy for Unknown, exposing the held exception as Item in the same way as
            /// FileNotFoundDebugView.
            /// </summary>
            [SpecialName]
            internal class UnknownDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseProjectInfosError.Unknown _obj;

                [DebuggerNonUserCode]
                public UnknownDebugView(ParseProjectInfosError.Unknown obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// Exception used to carry a ParseProjectInfosError out of the parse code.
        /// ParseProjectInfos catches it and returns data0 as the Error value unchanged, so throwing
        /// this with a FileNotFound case is how a caller receives FileNotFound rather than Unknown.
        /// Equality and hashing look only at Data0; message and stack trace take no part.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        internal class ParseProjectInfosErrorException : Exception, IStructuralEquatable
        {
            internal ParseProjectInfosError data0;

            /// <summary>
            /// Calls the parameterless base constructor, so the exception message is the default
            /// one and the detail lives entirely in data0.
            /// </summary>
            internal ParseProjectInfosErrorException(ParseProjectInfosError data0) : base()
            {
                this.data0 = data0;
            }

            internal ParseProjectInfosErrorException() : base()
            {
            }

            /// <summary>
            /// Serialization constructor; it restores only the base Exception state, and data0 is
            /// not read from info.
            /// </summary>
            protected ParseProjectInfosErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal ParseProjectInfosError Data0
            {
                get
                {
                    return this.data0;
                }
            }

            /// <summary>
            /// Hash depends only on Data0: one mixing step from seed 0 gives constant +
            /// Data0.GetHashCode(comp), since (0 &lt;&lt; 6) + (0 &gt;&gt; 2) is 0.
            /// </summary>
            public virtual int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (this.Data0.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another ParseProjectInfosErrorException whose Data0 is structurally
            /// equal under comp; other exception types and non-exception objects give false.
            /// </summary>
            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    Exception ex = obj as Exception;
                    if (ex != null)
                    {
                        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParseProjectInfosErrorException>(ex))
                        {
                            result = false;
                        }
                        else
                        {
                            result = this.Data0.Equals(((ParseProjectInfosErrorException)ex).Data0, comp);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Same test as the comparer overload, using the error union's comparer-free Equals on
            /// the two Data0 values.
            /// </summary>
            internal bool Equals(Exception obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParseProjectInfosErrorException>(obj))
                        {
                            result = false;
                        }
                        else
                        {
                            result = this.Data0.Equals(((ParseProjectInfosErrorException)obj).Data0);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Only exceptions can match, so a non-exception obj, or null, returns false before the
            /// typed overload runs.
            /// </summary>
            public override bool Equals(object obj)
            {
                Exception ex = obj as Exception;
                return ex != null && this.Equals(ex);
            }
        }

        /// <summary>
        /// Function object that returns a new ProjectInfo copied from its argument with one slot
        /// replaced by the name found in projectXerIdToName under info.xerId. Every other field is
        /// passed through unchanged and the input object is not modified. Example: with the
        /// dictionary holding 7 -&gt; "Tower", an info with xerId 7 comes back carrying "Tower",
        /// while an xerId with no entry gets the empty-string fallback instead of failing.
        /// </summary>
        [Serializable]
        internal sealed class fillProjectName : FSharpFunc<ProjectInfo, ProjectInfo>
        {
            /// <summary>
            /// Holds a reference to the dictionary, so Invoke sees whatever the dictionary contains
            /// at the time it runs, not at the time the function object was built.
            /// </summary>
            public Dictionary<int, string> projectXerIdToName;

            [DebuggerNonUserCode]
            internal fillProjectName(Dictionary<int, string> projectXerIdToName)
            {
                this.projectXerIdToName = projectXerIdToName;
            }

            public override ProjectInfo Invoke(ProjectInfo info)
            {
                return new ProjectInfo(info.xerId, info.path, info.projId, UtilFs.ValueOption.getOrElse("", UtilFs.General.TryGetValue(this.projectXerIdToName, info.xerId)), info.isActivityIdBased, info.dataDate, info.startDate, info.endDate, info.weekStart);
            }
        }

        /// <summary>
        /// Failure action for a missing PROJECT field: PrintFormatToStringThenFail formats the
        /// message and throws, so the Unit return is never produced. Example: a pair keyed
        /// "proj_id" throws with the message "proj_id field missing from PROJECT fields line". The
        /// thrown exception is not a ParseProjectInfosErrorException, so if it reaches
        /// ParseProjectInfos it becomes Unknown.
        /// </summary>
        [Serializable]
        internal sealed class failOnMissingProjectField : FSharpFunc<KeyValuePair<string, int>, Unit>
        {
            [DebuggerNonUserCode]
            internal failOnMissingProjectField()
            {
            }

            public override Unit Invoke(KeyValuePair<string, int> kvp)
            {
                return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<string, Unit>, Unit>(new PrintfFormat<FSharpFunc<string, Unit>, Unit, string, Unit, string>("%s field missing from PROJECT fields line")).Invoke(kvp.Key);
            }
        }

        /// <summary>
        /// Predicate over field-name to column-index pairs that is true when the index is -1, the
        /// value paired with failOnMissingProjectField for a field absent from the fields line. Any
        /// other value, including 0 for the first column, counts as present.
        /// </summary>
        [Serializable]
        internal sealed class isMissingProjectField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingProjectField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Data-free union of three cases with tags NoCalendarData 0, BasicCalendarData 1 and
        /// FullCalendarData 2. The three static properties return shared instances built once in
        /// static fields. Equals, CompareTo and GetHashCode all work on _tag alone, so the order is
        /// NoCalendarData &lt; BasicCalendarData &lt; FullCalendarData.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class CalendarMode : IEquatable<CalendarMode>, IStructuralEquatable, IComparable<CalendarMode>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The only state of a case; the Is* properties, Tag and every comparison read it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CalendarMode _unique_NoCalendarData = new CalendarMode(0);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CalendarMode _unique_BasicCalendarData = new CalendarMode(1);

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly CalendarMode _unique_FullCalendarData = new CalendarMode(2);

            [DebuggerNonUserCode]
            internal CalendarMode(int _tag)
            {
                this._tag = _tag;
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static CalendarMode NoCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return XerParser.CalendarMode._unique_NoCalendarData;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNoCalendarData
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static CalendarMode BasicCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return XerParser.CalendarMode._unique_BasicCalendarData;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBasicCalendarData
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static CalendarMode FullCalendarData
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return XerParser.CalendarMode._unique_FullCalendarData;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsFullCalendarData
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalendarMode, string>>(new PrintfFormat<FSharpFunc<CalendarMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalendarMode, string>>(new PrintfFormat<FSharpFunc<CalendarMode, string>, Unit, string, string, CalendarMode>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag: equal tags give 0 and otherwise the raw difference, so
            /// FullCalendarData against NoCalendarData gives 2 - 0 = 2 and the reverse gives -2.
            /// Subtraction cannot overflow because tags lie between 0 and 2. A null argument gives
            /// 1, so null sorts before every instance.
            /// </summary>
            public int CompareTo(CalendarMode obj)
            {
                int result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            result = 0;
                        }
                        else
                        {
                            result = tag - tag2;
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (obj != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// Casts without a type test, so an argument of another type throws
            /// InvalidCastException; null passes the cast and yields 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((CalendarMode)obj);
            }

            /// <summary>
            /// Gives the same result as CompareTo(CalendarMode); the tag is a plain int and is
            /// compared directly.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                CalendarMode calendarMode = (CalendarMode)obj;
                int result;
                if (this != null)
                {
                    if (calendarMode != null)
                    {
                        int tag = this._tag;
                        int tag2 = calendarMode._tag;
                        if (tag == tag2)
                        {
                            result = 0;
                        }
                        else
                        {
                            result = tag - tag2;
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (calendarMode != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// The hash is the tag itself, 0, 1 or 2, so the three cases never collide.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    result = this._tag;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// True exactly when obj is a CalendarMode with the same tag; null or another type
            /// gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    CalendarMode calendarMode = obj as CalendarMode;
                    if (calendarMode != null)
                    {
                        int tag = this._tag;
                        int tag2 = calendarMode._tag;
                        result = (tag == tag2);
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Typed equality on the tag, with a null argument giving false.
            /// </summary>
            public bool Equals(CalendarMode obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        result = (tag == tag2);
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Object overload; non-CalendarMode arguments give false before the tag is compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                CalendarMode calendarMode = obj as CalendarMode;
                return calendarMode != null && this.Equals(calendarMode);
            }
        }

        /// <summary>
        /// Parser settings record: whether activity calculated fields are parsed, and which
        /// CalendarMode applies. Both fields are set only by the constructor and exposed through
        /// read-only properties. Comparison, equality and hashing all use both fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class Options : IEquatable<Options>, IStructuralEquatable, IComparable<Options>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool parseActivityCalculatedFields;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal CalendarMode calendarMode;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool ParseActivityCalculatedFields
            {
                get
                {
                    return this.parseActivityCalculatedFields;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public CalendarMode CalendarMode
            {
                get
                {
                    return this.calendarMode;
                }
            }

            public Options(bool parseActivityCalculatedFields, CalendarMode calendarMode)
            {
                this.parseActivityCalculatedFields = parseActivityCalculatedFields;
                this.calendarMode = calendarMode;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Options, string>>(new PrintfFormat<FSharpFunc<Options, string>, Unit, string, string, Options>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares ParseActivityCalculatedFields first, with false ordered before true, and
            /// only on a tie falls back to CalendarMode order through the F# generic comparer.
            /// Example: Options(false, FullCalendarData) sorts before Options(true, NoCalendarData)
            /// because the flag decides first. Null sorts before any instance.
            /// </summary>
            public int CompareTo(Options obj)
            {
                int result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        bool flag = this.parseActivityCalculatedFields;
                        bool flag2 = obj.parseActivityCalculatedFields;
                        // Encodes the bool comparison as -1, 0 or 1: true against false gives 1,
                        // false against true gives -1, and equal flags give 0.
                        int num = flag ? ((!flag2) ? 1 : 0) : ((!flag2) ? 0 : -1);
                        if (num < 0)
                        {
                            result = num;
                        }
                        else if (num > 0)
                        {
                            result = num;
                        }
                        else
                        {
                            result = this.calendarMode.CompareTo(obj.calendarMode, LanguagePrimitives.GenericComparer);
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (obj != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((Options)obj);
            }

            /// <summary>
            /// Casts obj without a type test, then applies the same order as CompareTo(Options) but
            /// passes comp on to the CalendarMode comparison.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                Options options = (Options)obj;
                int result;
                if (this != null)
                {
                    if (options != null)
                    {
                        bool flag = this.parseActivityCalculatedFields;
                        bool flag2 = options.parseActivityCalculatedFields;
                        int num = flag ? ((!flag2) ? 1 : 0) : ((!flag2) ? 0 : -1);
                        if (num < 0)
                        {
                            result = num;
                        }
                        else if (num > 0)
                        {
                            result = num;
                        }
                        else
                        {
                            result = this.calendarMode.CompareTo(options.calendarMode, comp);
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (options != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// Mixes calendarMode's hash first and then the flag as 0 or 1, each step computing
            /// constant + value + (num &lt;&lt; 6) + (num &gt;&gt; 2). Changing the order of these
            /// steps changes every hash value but not which values are equal.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (this.calendarMode.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.parseActivityCalculatedFields ? 1 : 0) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal when both flags match and the CalendarMode values are equal under comp; the
            /// flag is tested first.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    Options options = obj as Options;
                    if (options != null)
                    {
                        if (this.parseActivityCalculatedFields == options.parseActivityCalculatedFields)
                        {
                            result = this.calendarMode.Equals(options.calendarMode, comp);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Typed equality with the same field order; the CalendarMode values are compared by
            /// tag.
            /// </summary>
            public bool Equals(Options obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.parseActivityCalculatedFields == obj.parseActivityCalculatedFields)
                        {
                            result = this.calendarMode.Equals(obj.calendarMode);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                Options options = obj as Options;
                return options != null && this.Equals(options);
            }
        }

        /// <summary>
        /// Key selector that returns a CalendarException's ExceptionDay as its DateTime key.
        /// </summary>
        [Serializable]
        internal sealed class byExceptionDay : FSharpFunc<CalendarException, DateTime>
        {
            [DebuggerNonUserCode]
            internal byExceptionDay()
            {
            }

            public override DateTime Invoke(CalendarException calendarException)
            {
                return calendarException.ExceptionDay;
            }
        }

        /// <summary>
        /// True only for a null shift array; an empty but non-null array returns false and counts
        /// as present.
        /// </summary>
        [Serializable]
        internal sealed class isMissingWeekDay : FSharpFunc<WorkShift[], bool>
        {
            [DebuggerNonUserCode]
            internal isMissingWeekDay()
            {
            }

            public override bool Invoke(WorkShift[] shifts)
            {
                return shifts == null;
            }
        }

        /// <summary>
        /// Record of three activity counts and three boolean flags built by freezeStats from a
        /// RunningStatistics after a successful ParseSchedule. Equality and hashing use all six
        /// fields, ordering is lexicographic, and IsEmpty reports the all-zero, all-false state.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class AdvancedScheduleFeatureStats : IEquatable<AdvancedScheduleFeatureStats>, IStructuralEquatable, IComparable<AdvancedScheduleFeatureStats>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numResourceDependentActivities;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numActivitiesWithExternalStartOrFinish;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int numSuspendedActivities;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardProgressedSchedulingMode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardStartToStartLagMode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool usesNonstandardLagCalendarMode;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int NumResourceDependentActivities
            {
                get
                {
                    return this.numResourceDependentActivities;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int NumActivitiesWithExternalStartOrFinish
            {
                get
                {
                    return this.numActivitiesWithExternalStartOrFinish;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int NumSuspendedActivities
            {
                get
                {
                    return this.numSuspendedActivities;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool UsesNonstandardProgressedSchedulingMode
            {
                get
                {
                    return this.usesNonstandardProgressedSchedulingMode;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public bool UsesNonstandardStartToStartLagMode
            {
                get
                {
                    return this.usesNonstandardStartToStartLagMode;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public bool UsesNonstandardLagCalendarMode
            {
                get
                {
                    return this.usesNonstandardLagCalendarMode;
                }
            }

            /// <summary>
            /// Stores the arguments as given; no range check is applied, so a negative count is
            /// kept as it is.
            /// </summary>
            public AdvancedScheduleFeatureStats(int numResourceDependentActivities, int numActivitiesWithExternalStartOrFinish, int numSuspendedActivities, bool usesNonstandardProgressedSchedulingMode, bool usesNonstandardStartToStartLagMode, bool usesNonstandardLagCalendarMode)
            {
                this.numResourceDependentActivities = numResourceDependentActivities;
                this.numActivitiesWithExternalStartOrFinish = numActivitiesWithExternalStartOrFinish;
                this.numSuspendedActivities = numSuspendedActivities;
                this.usesNonstandardProgressedSchedulingMode = usesNonstandardProgressedSchedulingMode;
                this.usesNonstandardStartToStartLagMode = usesNonstandardStartToStartLagMode;
                this.usesNonstandardLagCalendarMode = usesNonstandardLagCalendarMode;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AdvancedScheduleFeatureStats, string>>(new PrintfFormat<FSharpFunc<AdvancedScheduleFeatureStats, string>, Unit, string, string, AdvancedScheduleFeatureStats>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Lexicographic order: numResourceDependentActivities, then
            /// numActivitiesWithExternalStartOrFinish, each reduced to -1, 0 or 1, and when both
            /// tie the remaining fields are handed to compareRemainingStats. Example: 3 against 5
            /// resource-dependent activities returns -1 whatever the other fields hold. Null sorts
            /// before any instance.
            /// </summary>
            public int CompareTo(AdvancedScheduleFeatureStats obj)
            {
                int result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num = this.numResourceDependentActivities;
                        int num2 = obj.numResourceDependentActivities;
                        // Explicit comparisons give exactly -1, 0 or 1 and cannot overflow the way
                        // num - num2 could for counts far apart.
                        int num3 = (num >= num2) ? ((num <= num2) ? 0 : 1) : -1;
                        if (num3 < 0)
                        {
                            result = num3;
                        }
                        else if (num3 > 0)
                        {
                            result = num3;
                        }
                        else
                        {
                            num = this.numActivitiesWithExternalStartOrFinish;
                            num2 = obj.numActivitiesWithExternalStartOrFinish;
                            num3 = (num >= num2) ? ((num <= num2) ? 0 : 1) : -1;
                            if (num3 < 0)
                            {
                                result = num3;
                            }
                            else if (num3 > 0)
                            {
                                result = num3;
                            }
                            else
                            {
                                result = XerParser.compareRemainingStats(this, obj, null);
                            }
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (obj != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((AdvancedScheduleFeatureStats)obj);
            }

            /// <summary>
            /// Casts obj without a type test, then uses the same two leading fields as
            /// CompareTo(AdvancedScheduleFeatureStats) before handing the tie to
            /// compareRemainingStatsWithComparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                AdvancedScheduleFeatureStats advancedScheduleFeatureStats = (AdvancedScheduleFeatureStats)obj;
                int result;
                if (this != null)
                {
                    if (advancedScheduleFeatureStats != null)
                    {
                        int num = this.numResourceDependentActivities;
                        int num2 = advancedScheduleFeatureStats.numResourceDependentActivities;
                        int num3 = (num >= num2) ? ((num <= num2) ? 0 : 1) : -1;
                        if (num3 < 0)
                        {
                            result = num3;
                        }
                        else if (num3 > 0)
                        {
                            result = num3;
                        }
                        else
                        {
                            num = this.numActivitiesWithExternalStartOrFinish;
                            num2 = advancedScheduleFeatureStats.numActivitiesWithExternalStartOrFinish;
                            num3 = (num >= num2) ? ((num <= num2) ? 0 : 1) : -1;
                            if (num3 < 0)
                            {
                                result = num3;
                            }
                            else if (num3 > 0)
                            {
                                result = num3;
                            }
                            else
                            {
                                result = XerParser.compareRemainingStatsWithComparer(this, advancedScheduleFeatureStats, null);
                            }
                        }
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else if (advancedScheduleFeatureStats != null)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            /// <summary>
            /// Folds the six fields in reverse declaration order, usesNonstandardLagCalendarMode
            /// first and numResourceDependentActivities last, with flags counted as 0 or 1. Each
            /// step is num = constant + value + (num &lt;&lt; 6) + (num &gt;&gt; 2), so the first
            /// step from seed 0 is just constant + value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + ((this.usesNonstandardLagCalendarMode ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.usesNonstandardStartToStartLagMode ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.usesNonstandardProgressedSchedulingMode ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.numSuspendedActivities + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.numActivitiesWithExternalStartOrFinish + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this.numResourceDependentActivities + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks the fields in declaration order and returns false at the first mismatch; a
            /// null or non-matching obj is false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    AdvancedScheduleFeatureStats advancedScheduleFeatureStats = obj as AdvancedScheduleFeatureStats;
                    if (advancedScheduleFeatureStats != null)
                    {
                        if (this.numResourceDependentActivities == advancedScheduleFeatureStats.numResourceDependentActivities)
                        {
                            if (this.numActivitiesWithExternalStartOrFinish == advancedScheduleFeatureStats.numActivitiesWithExternalStartOrFinish)
                            {
                                if (this.numSuspendedActivities == advancedScheduleFeatureStats.numSuspendedActivities)
                                {
                                    if (this.usesNonstandardProgressedSchedulingMode == advancedScheduleFeatureStats.usesNonstandardProgressedSchedulingMode)
                                    {
                                        if (this.usesNonstandardStartToStartLagMode == advancedScheduleFeatureStats.usesNonstandardStartToStartLagMode)
                                        {
                                            result = (this.usesNonstandardLagCalendarMode == advancedScheduleFeatureStats.usesNonstandardLagCalendarMode);
                                        }
                                        else
                                        {
                                            result = false;
                                        }
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// True only when all three counts are 0 and all three flags are false, which is what
            /// freezeStats gives for a RunningStatistics that was never changed. A single suspended
            /// activity, or any one flag set, makes it false.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    bool result;
                    if (this.numResourceDependentActivities == 0 && this.numActivitiesWithExternalStartOrFinish == 0 && this.numSuspendedActivities == 0 && !this.usesNonstandardProgressedSchedulingMode && !this.usesNonstandardStartToStartLagMode)
                    {
                        result = !this.usesNonstandardLagCalendarMode;
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }
            }

            /// <summary>
            /// Typed field-by-field equality in declaration order, stopping at the first
            /// difference.
            /// </summary>
            public bool Equals(AdvancedScheduleFeatureStats obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.numResourceDependentActivities == obj.numResourceDependentActivities)
                        {
                            if (this.numActivitiesWithExternalStartOrFinish == obj.numActivitiesWithExternalStartOrFinish)
                            {
                                if (this.numSuspendedActivities == obj.numSuspendedActivities)
                                {
                                    if (this.usesNonstandardProgressedSchedulingMode == obj.usesNonstandardProgressedSchedulingMode)
                                    {
                                        if (this.usesNonstandardStartToStartLagMode == obj.usesNonstandardStartToStartLagMode)
                                        {
                                            result = (this.usesNonstandardLagCalendarMode == obj.usesNonstandardLagCalendarMode);
                                        }
                                        else
                                        {
                                            result = false;
                                        }
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Object overload; arguments that are not AdvancedScheduleFeatureStats give false.
            /// </summary>
            public override bool Equals(object obj)
            {
                AdvancedScheduleFeatureStats advancedScheduleFeatureStats = obj as AdvancedScheduleFeatureStats;
                return advancedScheduleFeatureStats != null && this.Equals(advancedScheduleFeatureStats);
            }
        }

        /// <summary>
        /// Successful result of ParseSchedule: the parsed Schedule together with the statistics
        /// gathered during that same parse. It supports equality and hashing but no ordering; the
        /// Schedule is compared with F# generic equality, whose result depends on Schedule's own
        /// equality.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        [Serializable]
        public sealed class Output : IEquatable<Output>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Schedule schedule;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AdvancedScheduleFeatureStats advancedFeatureStats;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Schedule Schedule
            {
                get
                {
                    return this.schedule;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public AdvancedScheduleFeatureStats AdvancedFeatureStats
            {
                get
                {
                    return this.advancedFeatureStats;
                }
            }

            public Output(Schedule schedule, AdvancedScheduleFeatureStats advancedFeatureStats)
            {
                this.schedule = schedule;
                this.advancedFeatureStats = advancedFeatureStats;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Output, string>>(new PrintfFormat<FSharpFunc<Output, string>, Unit, string, string, Output>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Mixes the statistics hash first and the schedule hash second, so hashing an Output
            /// also hashes the whole Schedule through the generic hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (this.advancedFeatureStats.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Schedule>(comp, this.schedule) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the schedules first and the statistics only when the schedules are equal
            /// under comp.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    Output output = obj as Output;
                    if (output != null)
                    {
                        if (HashCompare.GenericEqualityWithComparerIntrinsic<Schedule>(comp, this.schedule, output.schedule))
                        {
                            result = this.advancedFeatureStats.Equals(output.advancedFeatureStats, comp);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Typed equality with the same order, schedule first and statistics second.
            /// </summary>
            public bool Equals(Output obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (HashCompare.GenericEqualityERIntrinsic<Schedule>(this.schedule, obj.schedule))
                        {
                            result = this.advancedFeatureStats.Equals(obj.advancedFeatureStats);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                Output output = obj as Output;
                return output != null && this.Equals(output);
            }
        }

        /// <summary>
        /// Mutable counters for a single parse: ParseSchedule creates one per call and passes it
        /// into parseScheduleInternal, which updates it by reference. It holds ten values, but
        /// freezeStats copies only six; numWbsSummaryActivities, numLoeActivities,
        /// numAlapActivities and numActivitiesWithExpectedFinish are not carried into Output. A new
        /// instance starts with every count at 0 and every flag false.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        [Serializable]
        internal class RunningStatistics
        {
            /// <summary>
            /// The backing fields are internal, and freezeStats reads them directly rather than
            /// through the properties below.
            /// </summary>
            internal int _numResourceDependentActivities;

            internal int _numWbsSummaryActivities;

            internal int _numLoeActivities;

            internal int _numAlapActivities;

            internal int _numActivitiesWithExpectedFinish;

            internal int _numActivitiesWithExternalStartOrFinish;

            internal int _numSuspendedActivities;

            internal bool _usesNonstandardProgressedSchedulingMode;

            internal bool _usesNonstandardStartToStartLagMode;

            internal bool _usesNonstandardLagCalendarMode;

            /// <summary>
            /// Plain get and set with no validation; whatever value is assigned, including a
            /// negative count, is stored.
            /// </summary>
            internal int numResourceDependentActivities
            {
                get
                {
                    return this._numResourceDependentActivities;
                }
                set
                {
                    this._numResourceDependentActivities = value;
                }
            }

            internal int numWbsSummaryActivities
            {
                get
                {
                    return this._numWbsSummaryActivities;
                }
                set
                {
                    this._numWbsSummaryActivities = value;
                }
            }

            internal int numLoeActivities
            {
                get
                {
                    return this._numLoeActivities;
                }
                set
                {
                    this._numLoeActivities = value;
                }
            }

            internal int numAlapActivities
            {
                get
                {
                    return this._numAlapActivities;
                }
                set
                {
                    this._numAlapActivities = value;
                }
            }

            internal int numActivitiesWithExpectedFinish
            {
                get
                {
                    return this._numActivitiesWithExpectedFinish;
                }
                set
                {
                    this._numActivitiesWithExpectedFinish = value;
                }
            }

            internal int numActivitiesWithExternalStartOrFinish
            {
                get
                {
                    return this._numActivitiesWithExternalStartOrFinish;
                }
                set
                {
                    this._numActivitiesWithExternalStartOrFinish = value;
                }
            }

            internal int numSuspendedActivities
            {
                get
                {
                    return this._numSuspendedActivities;
                }
                set
                {
                    this._numSuspendedActivities = value;
                }
            }

            internal bool usesNonstandardProgressedSchedulingMode
            {
                get
                {
                    return this._usesNonstandardProgressedSchedulingMode;
                }
                set
                {
                    this._usesNonstandardProgressedSchedulingMode = value;
                }
            }

            internal bool usesNonstandardStartToStartLagMode
            {
                get
                {
                    return this._usesNonstandardStartToStartLagMode;
                }
                set
                {
                    this._usesNonstandardStartToStartLagMode = value;
                }
            }

            internal bool usesNonstandardLagCalendarMode
            {
                get
                {
                    return this._usesNonstandardLagCalendarMode;
                }
                set
                {
                    this._usesNonstandardLagCalendarMode = value;
                }
            }
        }

        /// <summary>
        /// Error union returned by ParseSchedule with three cases: FileNotFound (tag 0),
        /// BadCalendarData holding a calendar name and an exception (tag 1), and Unknown for any
        /// other exception (tag 2). Values are built through the New* factories because the
        /// constructor is internal. Equality and hashing are structural over the case and its
        /// fields.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class ParseScheduleError : IEquatable<ParseScheduleError>, IStructuralEquatable
        {
            [DebuggerNonUserCode]
            internal ParseScheduleError()
            {
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static ParseScheduleError NewFileNotFound(FileNotFoundException item)
            {
                return new ParseScheduleError.FileNotFound(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsFileNotFound
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is ParseScheduleError.FileNotFound;
                }
            }

            /// <summary>
            /// Stores the name and the exception as given; neither is checked, so a null name is
            /// allowed and hashes as 0.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static ParseScheduleError NewBadCalendarData(string _calendarName, Exception item2)
            {
                return new ParseScheduleError.BadCalendarData(_calendarName, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsBadCalendarData
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is ParseScheduleError.BadCalendarData;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static ParseScheduleError NewUnknown(Exception item)
            {
                return new ParseScheduleError.Unknown(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsUnknown
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is ParseScheduleError.Unknown;
                }
            }

            /// <summary>
            /// Tests Unknown, then BadCalendarData, and defaults to 0, so FileNotFound reports 0;
            /// Equals and GetHashCode repeat this same three-way test.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    if (this is ParseScheduleError.Unknown)
                    {
                        result = 2;
                    }
                    else if (this is ParseScheduleError.BadCalendarData)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ParseScheduleError, string>>(new PrintfFormat<FSharpFunc<ParseScheduleError, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ParseScheduleError, string>>(new PrintfFormat<FSharpFunc<ParseScheduleError, string>, Unit, string, string, ParseScheduleError>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Seeds num with the case index. BadCalendarData starts from seed 1, adding (1
            /// &lt;&lt; 6) + (1 &gt;&gt; 2) = 64 to the exception hash, and then mixes in the
            /// name's string hash, with a null name counting as 0. Unknown uses seed 2, adding (2
            /// &lt;&lt; 6) + (2 &gt;&gt; 2) = 128 + 0 = 128. FileNotFound is handled by the
            /// fall-through at the end with seed 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (!(this is ParseScheduleError.FileNotFound))
                    {
                        if (this is ParseScheduleError.BadCalendarData)
                        {
                            ParseScheduleError.BadCalendarData badCalendarData = (ParseScheduleError.BadCalendarData)this;
                            num = 1;
                            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, badCalendarData.item2) + ((num << 6) + (num >> 2)));
                            string calendarName = badCalendarData._calendarName;
                            // string.GetHashCode is randomised per process on .NET Core, so these
                            // hash values differ between runs and are not suitable for storing.
                            int num2 = (calendarName != null) ? calendarName.GetHashCode() : 0;
                            num = -1640531527 + (num2 + ((num << 6) + (num >> 2)));
                            return num;
                        }
                        if (this is ParseScheduleError.Unknown)
                        {
                            ParseScheduleError.Unknown unknown = (ParseScheduleError.Unknown)this;
                            num = 2;
                            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, unknown.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    }
                    ParseScheduleError.FileNotFound fileNotFound = (ParseScheduleError.FileNotFound)this;
                    num = 0;
                    num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FileNotFoundException>(comp, fileNotFound.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Uses the same case-index test as Tag; BadCalendarData needs both a matching name and
            /// equal exceptions under comp, and Unknown needs equal exceptions.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    ParseScheduleError parseScheduleError = obj as ParseScheduleError;
                    if (parseScheduleError != null)
                    {
                        int v = (this is ParseScheduleError.Unknown) ? 2 : ((this is ParseScheduleError.BadCalendarData) ? 1 : 0);
                        int v2 = (parseScheduleError is ParseScheduleError.Unknown) ? 2 : ((parseScheduleError is ParseScheduleError.BadCalendarData) ? 1 : 0);
                        if (v == v2)
                        {
                            if (!(this is ParseScheduleError.FileNotFound))
                            {
                                if (this is ParseScheduleError.BadCalendarData)
                                {
                                    ParseScheduleError.BadCalendarData badCalendarData = (ParseScheduleError.BadCalendarData)this;
                                    ParseScheduleError.BadCalendarData badCalendarData2 = (ParseScheduleError.BadCalendarData)parseScheduleError;
                                    // string.Equals is ordinal and case-sensitive, so names
                                    // differing only in case, such as "Main" and "main", are
                                    // unequal; two null names are equal.
                                    if (string.Equals(badCalendarData._calendarName, badCalendarData2._calendarName))
                                    {
                                        return HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, badCalendarData.item2, badCalendarData2.item2);
                                    }
                                    return false;
                                }
                                else if (this is ParseScheduleError.Unknown)
                                {
                                    ParseScheduleError.Unknown unknown = (ParseScheduleError.Unknown)this;
                                    ParseScheduleError.Unknown unknown2 = (ParseScheduleError.Unknown)parseScheduleError;
                                    return HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, unknown.item, unknown2.item);
                                }
                            }
                            // Reached only for FileNotFound, since the other two cases have
                            // already returned; the cast of parseScheduleError succeeds because
                            // the indices matched.
                            ParseScheduleError.FileNotFound fileNotFound = (ParseScheduleError.FileNotFound)this;
                            ParseScheduleError.FileNotFound fileNotFound2 = (ParseScheduleError.FileNotFound)parseScheduleError;
                            return HashCompare.GenericEqualityWithComparerIntrinsic<FileNotFoundException>(comp, fileNotFound.item, fileNotFound2.item);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Typed equality with the same case order as the comparer overload, using
            /// comparer-free generic equality for the exceptions.
            /// </summary>
            public bool Equals(ParseScheduleError obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int v = (this is ParseScheduleError.Unknown) ? 2 : ((this is ParseScheduleError.BadCalendarData) ? 1 : 0);
                        int v2 = (obj is ParseScheduleError.Unknown) ? 2 : ((obj is ParseScheduleError.BadCalendarData) ? 1 : 0);
                        if (v == v2)
                        {
                            if (!(this is ParseScheduleError.FileNotFound))
                            {
                                if (this is ParseScheduleError.BadCalendarData)
                                {
                                    ParseScheduleError.BadCalendarData badCalendarData = (ParseScheduleError.BadCalendarData)this;
                                    ParseScheduleError.BadCalendarData badCalendarData2 = (ParseScheduleError.BadCalendarData)obj;
                                    if (string.Equals(badCalendarData._calendarName, badCalendarData2._calendarName))
                                    {
                                        return HashCompare.GenericEqualityERIntrinsic<Exception>(badCalendarData.item2, badCalendarData2.item2);
                                    }
                                    return false;
                                }
                                else if (this is ParseScheduleError.Unknown)
                                {
                                    ParseScheduleError.Unknown unknown = (ParseScheduleError.Unknown)this;
                                    ParseScheduleError.Unknown unknown2 = (ParseScheduleError.Unknown)obj;
                                    return HashCompare.GenericEqualityERIntrinsic<Exception>(unknown.item, unknown2.item);
                                }
                            }
                            ParseScheduleError.FileNotFound fileNotFound = (ParseScheduleError.FileNotFound)this;
                            ParseScheduleError.FileNotFound fileNotFound2 = (ParseScheduleError.FileNotFound)obj;
                            return HashCompare.GenericEqualityERIntrinsic<FileNotFoundException>(fileNotFound.item, fileNotFound2.item);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Object overload; arguments that are not ParseScheduleError give false.
            /// </summary>
            public override bool Equals(object obj)
            {
                ParseScheduleError parseScheduleError = obj as ParseScheduleError;
                return parseScheduleError != null && this.Equals(parseScheduleError);
            }

            /// <summary>
            /// Case 0, holding the FileNotFoundException in a readonly field set only by the
            /// internal constructor.
            /// </summary>
            [SerializableAttribute]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ParseScheduleError.FileNotFoundDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class FileNotFound : ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FileNotFoundException item;

                [DebuggerNonUserCode]
                internal FileNotFound(FileNotFoundException item)
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Case 1. The public property is named calendarName in lower case while the backing
            /// field is _calendarName; both hold the reference passed to NewBadCalendarData.
            /// </summary>
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [SerializableAttribute]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ParseScheduleError.BadCalendarDataDebugView))]
            public class BadCalendarData : ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly string _calendarName;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item2;

                [DebuggerNonUserCode]
                internal BadCalendarData(string _calendarName, Exception item2)
                {
                    this._calendarName = _calendarName;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public string calendarName
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._calendarName;
                    }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public Exception Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }
            }

            /// <summary>
            /// Case 2, holding any exception ParseSchedule caught that did not carry a
            /// ParseScheduleError.
            /// </summary>
            [SpecialName]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            [SerializableAttribute]
            [DebuggerTypeProxy(typeof(ParseScheduleError.UnknownDebugView))]
            public class Unknown : ParseScheduleError
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Exception item;

                [DebuggerNonUserCode]
                internal Unknown(Exception item)
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Exception Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy exposing only the held FileNotFoundException.
            /// </summary>
            [SpecialName]
            internal class FileNotFoundDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.FileNotFound _obj;

                [DebuggerNonUserCode]
                public FileNotFoundDebugView(ParseScheduleError.FileNotFound obj)
                {
                    this._obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FileNotFoundException Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy exposing the calendar name and the exception of a BadCalendarData
            /// value.
            /// </summary>
            [SpecialName]
            internal class BadCalendarDataDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.BadCalendarData _obj;

                [DebuggerNonUserCode]
                public BadCalendarDataDebugView(ParseScheduleError.BadCalendarData obj)
                {
                    this._obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public string calendarName
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj._calendarName;
                    }
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public Exception Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }
            }

            /// <summary>
            /// Debugger proxy exposing the exception held by Unknown.
            /// </summary>
            [SpecialName]
            internal class UnknownDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal XerParser.ParseScheduleError.Unknown _obj;

                [DebuggerNonUserCode]
                public UnknownDebugView(ParseScheduleError.Unknown obj)
                {
                    this._obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public Exception Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// Exception used to carry a ParseScheduleError out of the parse code. ParseSchedule
        /// returns its Data0 unchanged, which is how a FileNotFound or BadCalendarData result
        /// reaches the caller; any other exception becomes Unknown. Equality and hashing follow
        /// Data0 only.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        internal class ParseScheduleErrorException : Exception, IStructuralEquatable
        {
            internal ParseScheduleError data0;

            internal ParseScheduleErrorException(ParseScheduleError data0) : base()
            {
                this.data0 = data0;
            }

            internal ParseScheduleErrorException() : base()
            {
            }

            /// <summary>
            /// Serialization constructor; it restores only the base Exception state, and data0 is
            /// not read from info.
            /// </summary>
            protected ParseScheduleErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            internal ParseScheduleError Data0
            {
                get
                {
                    return this.data0;
                }
            }

            /// <summary>
            /// One mixing step from seed 0, giving constant + Data0.GetHashCode(comp).
            /// </summary>
            public virtual int GetHashCode(IEqualityComparer comp)
            {
                int result;
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (this.Data0.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    result = num;
                }
                else
                {
                    result = 0;
                }
                return result;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only to another ParseScheduleErrorException whose Data0 is structurally equal
            /// under comp.
            /// </summary>
            public virtual bool Equals(object obj, IEqualityComparer comp)
            {
                bool result;
                if (this != null)
                {
                    Exception ex = obj as Exception;
                    if (ex != null)
                    {
                        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParseScheduleErrorException>(ex))
                        {
                            result = false;
                        }
                        else
                        {
                            result = this.Data0.Equals(((ParseScheduleErrorException)ex).Data0, comp);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            /// <summary>
            /// Typed test against another exception: a ParseScheduleErrorException compares by
            /// Data0, and any other exception gives false.
            /// </summary>
            internal bool Equals(Exception obj)
            {
                bool result;
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<ParseScheduleErrorException>(obj))
                        {
                            result = false;
                        }
                        else
                        {
                            result = this.Data0.Equals(((ParseScheduleErrorException)obj).Data0);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = (obj == null);
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                Exception ex = obj as Exception;
                return ex != null && this.Equals(ex);
            }
        }

        /// <summary>
        /// Predicate for the calendar fields: true when the column index is -1, the value used for
        /// a field absent from the fields line.
        /// </summary>
        [Serializable]
        internal sealed class isMissingCalendarField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingCalendarField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Maps a calendar id from the file to the id held for it in calendarXerIdToId. It only
        /// reads, through the dictionary's indexer, and never adds an entry itself, so the id must
        /// be entered before this runs.
        /// </summary>
        [Serializable]
        internal sealed class toCalendarId : FSharpFunc<int, int>
        {
            public Helpers.AutoIncrementDictionary<int> calendarXerIdToId;

            [DebuggerNonUserCode]
            internal toCalendarId(Helpers.AutoIncrementDictionary<int> calendarXerIdToId)
            {
                this.calendarXerIdToId = calendarXerIdToId;
            }

            public override int Invoke(int xerId)
            {
                return this.calendarXerIdToId.dictionary[xerId];
            }
        }

        /// <summary>
        /// Predicate for schedule option fields: a column index of -1 marks the field as missing.
        /// </summary>
        [Serializable]
        internal sealed class isMissingScheduleOptionsField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingScheduleOptionsField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Predicate for WBS fields, true for a column index of -1; a field in the first column has
        /// index 0 and counts as present.
        /// </summary>
        [Serializable]
        internal sealed class isMissingWbsField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingWbsField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Converts hours to minutes by multiplying by 60 and casting to int, which drops the
        /// fraction toward zero: 1.51 hours is 90.6 and becomes 90, and -0.51 hours becomes -30.
        /// </summary>
        [Serializable]
        internal sealed class durationHoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal durationHoursToMinutes()
            {
            }

            public override int Invoke(double hrs)
            {
                return (int)(60.0 * hrs);
            }
        }

        /// <summary>
        /// A value of 2.75 hours gives 165 minutes, and -1.999 gives -119 because the fraction is
        /// dropped toward zero.
        /// </summary>
        [Serializable]
        internal sealed class floatHoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal floatHoursToMinutes()
            {
            }

            public override int Invoke(double hrs)
            {
                // Truncates to whole minutes, the same conversion as durationHoursToMinutes.
                return (int)(60.0 * hrs);
            }
        }

        /// <summary>
        /// Predicate for activity fields, true for a column index of -1.
        /// </summary>
        [Serializable]
        internal sealed class isMissingTaskField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingTaskField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Negative lags keep their sign: -0.25 hours gives -15 minutes and 1.5 hours gives 90.
        /// </summary>
        [Serializable]
        internal sealed class lagHoursToMinutes : FSharpFunc<double, int>
        {
            [DebuggerNonUserCode]
            internal lagHoursToMinutes()
            {
            }

            public override int Invoke(double hrs)
            {
                // Truncates to whole minutes, the same conversion as durationHoursToMinutes.
                return (int)(60.0 * hrs);
            }
        }

        /// <summary>
        /// Appends each id to the shared baseCalendarIds list, keeping duplicates and call order.
        /// It returns null, which is how F# represents unit.
        /// </summary>
        [Serializable]
        internal sealed class addBaseCalendarId : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public List<int> baseCalendarIds;

            [DebuggerNonUserCode]
            internal addBaseCalendarId(List<int> baseCalendarIds)
            {
                this.baseCalendarIds = baseCalendarIds;
            }

            public override Unit Invoke(int baseCalendarId)
            {
                this.baseCalendarIds.Add(baseCalendarId);
                return null;
            }
        }

        /// <summary>
        /// Predicate for relationship fields, true for a column index of -1.
        /// </summary>
        [Serializable]
        internal sealed class isMissingTaskPredField : FSharpFunc<KeyValuePair<string, int>, bool>
        {
            [DebuggerNonUserCode]
            internal isMissingTaskPredField()
            {
            }

            public override bool Invoke(KeyValuePair<string, int> kvp)
            {
                return kvp.Value == -1;
            }
        }

        /// <summary>
        /// Key selector that returns a WbsNode's id.
        /// </summary>
        [Serializable]
        internal sealed class byWbsNodeId : FSharpFunc<WbsNode, int>
        {
            [DebuggerNonUserCode]
            internal byWbsNodeId()
            {
            }

            public override int Invoke(WbsNode node)
            {
                return node.id;
            }
        }

        /// <summary>
        /// Slices entry entryIndex out of recordLine. Entry i starts at entryOffsets[i], and the
        /// next entry starts one separator character after it ends, so the length is entryOffsets[i
        /// + 1] - start - 1. Example: for "ab|cde|" with offsets [0, 3, 7], entry 0 is Slice(0, 2)
        /// = "ab" and entry 1 is Slice(3, 3) = "cde". An empty entry gives a zero-length span.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        internal static ReadOnlySpan<char> getRecordEntryUsingOffsetTable(int[] entryOffsets, ReadOnlySpan<char> recordLine, int entryIndex)
        {
            unchecked
            {
                int num = entryOffsets[entryIndex];
                // The table needs one more offset than there are entries, since entry i reads
                // offsets i and i + 1; an offset past the line's end makes Slice throw
                // ArgumentOutOfRangeException.
                return recordLine.Slice(num, entryOffsets[entryIndex + 1] - num - 1);
            }
        }

        /// <summary>
        /// Non-empty entries go through parseInt, so whitespace-only or non-numeric text throws
        /// FormatException rather than giving ValueNone.
        /// </summary>
        internal static FSharpValueOption<int> parseOptionalId(ReadOnlySpan<char> entry)
        {
            unchecked
            {
                FSharpValueOption<int> result;
                // A blank entry means the id is absent and gives ValueNone. Only a non-empty entry
                // is passed on to parseInt.
                if (entry.IsEmpty)
                {
                    result = FSharpValueOption<int>.ValueNone;
                }
                else
                {
                    result = FSharpValueOption<int>.NewValueSome(XerParser.parseInt(entry));
                }
                return result;
            }
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -12 " gives
        /// -12; decimals and thousands separators throw FormatException, and values outside the int
        /// range throw OverflowException. The null provider makes the current culture's sign
        /// symbols apply, unlike parseDouble, which uses the invariant culture.
        /// </summary>
        internal static int parseInt(ReadOnlySpan<char> entry)
        {
            return int.Parse(entry, NumberStyles.Integer, null);
        }

        /// <summary>
        /// Same behaviour as parseOptionalId with the parse written inline: length 0 gives
        /// ValueNone, and anything else must parse under NumberStyles.Integer.
        /// </summary>
        internal static FSharpValueOption<int> parseOptionalInt(ReadOnlySpan<char> entry)
        {
            unchecked
            {
                FSharpValueOption<int> result;
                if (entry.Length == 0)
                {
                    result = FSharpValueOption<int>.ValueNone;
                }
                else
                {
                    result = FSharpValueOption<int>.NewValueSome(int.Parse(entry, NumberStyles.Integer, null));
                }
                return result;
            }
        }

        /// <summary>
        /// An empty entry throws FormatException here; parseOptionalDouble is the variant that
        /// turns an empty entry into ValueNone. NumberStyles.Float also accepts exponents, so
        /// "1.5E3" gives 1500.
        /// </summary>
        internal static double parseDouble(ReadOnlySpan<char> entry)
        {
            // Float together with AllowThousands accepts values such as "1,234.5". The invariant
            // culture reads the file's numbers the same on every machine, whatever its locale.
            return double.Parse(entry, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses the same styles and invariant culture as parseDouble, so "1,234.5" gives ValueSome
        /// 1234.5 and an empty entry gives ValueNone.
        /// </summary>
        internal static FSharpValueOption<double> parseOptionalDouble(ReadOnlySpan<char> entry)
        {
            unchecked
            {
                FSharpValueOption<double> result;
                if (entry.Length == 0)
                {
                    result = FSharpValueOption<double>.ValueNone;
                }
                else
                {
                    result = FSharpValueOption<double>.NewValueSome(double.Parse(entry, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture));
                }
                return result;
            }
        }

        /// <summary>
        /// A ReadOnlySpan&lt;char&gt; cannot be stored in a heap object, so an entry kept past
        /// parsing has to be copied into a new string like this.
        /// </summary>
        internal static string parseString(ReadOnlySpan<char> entry)
        {
            return entry.ToString();
        }

        /// <summary>
        /// Parses exactly the pattern yyyy-MM-dd HH:mm with the invariant culture: a 24-hour clock
        /// and no seconds. An entry with seconds appended, or a month written with a single digit,
        /// throws FormatException; the result has DateTimeKind.Unspecified. An empty entry gives
        /// ValueNone.
        /// </summary>
        internal static FSharpValueOption<DateTime> parseOptionalDateTime(ReadOnlySpan<char> entry)
        {
            unchecked
            {
                FSharpValueOption<DateTime> result;
                if (entry.Length == 0)
                {
                    result = FSharpValueOption<DateTime>.ValueNone;
                }
                else
                {
                    result = FSharpValueOption<DateTime>.NewValueSome(DateTime.ParseExact(entry, "yyyy-MM-dd HH:mm".AsSpan(), CultureInfo.InvariantCulture, DateTimeStyles.None));
                }
                return result;
            }
        }

        /// <summary>
        /// Fixed base date, parsed once by the static constructor and exposed through
        /// exceptionDayBaseDate.
        /// </summary>
        private static readonly DateTime exceptionDayBase;

        static XerParser()
        {
            // Parsed with ParseExact and the invariant culture, so the value is the same on every
            // machine; DateTimeStyles.None leaves it as DateTimeKind.Unspecified.
            XerParser.exceptionDayBase = DateTime.ParseExact("1899-12-30", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static DateTime exceptionDayBaseDate
        {
            get
            {
                return XerParser.exceptionDayBase;
            }
        }

        /// <summary>
        /// Copies the six fields that AdvancedScheduleFeatureStats holds out of the mutable
        /// counters, so later changes to running do not affect the returned record. The four
        /// counters with no matching field are left behind.
        /// </summary>
        internal static AdvancedScheduleFeatureStats freezeStats(RunningStatistics running)
        {
            return new AdvancedScheduleFeatureStats(running._numResourceDependentActivities, running._numActivitiesWithExternalStartOrFinish, running._numSuspendedActivities, running._usesNonstandardProgressedSchedulingMode, running._usesNonstandardStartToStartLagMode, running._usesNonstandardLagCalendarMode);
        }

        /// <summary>
        /// Turns any exception from parseProjectInfosInternal into an Error instead of letting it
        /// propagate. A ParseProjectInfosErrorException yields its own Data0; every other
        /// exception, including a plain FileNotFoundException, becomes Unknown, so FileNotFound
        /// appears only when the internal code throws it inside that wrapper.
        /// </summary>
        [CompilationSourceName("parseProjectInfos")]
        public static FSharpResult<ProjectInfo[], ParseProjectInfosError> ParseProjectInfos(string path)
        {
            FSharpResult<ProjectInfo[], ParseProjectInfosError> result;
            try
            {
                result = FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewOk(XerParser.parseProjectInfosInternal(path));
            }
            catch (Exception v)
            {
                // When the caught exception is a RuntimeWrappedException, its WrappedException
                // object is checked in place of it; otherwise the caught exception itself is
                // checked.
                object obj = (!(v is RuntimeWrappedException)) ? v : ((RuntimeWrappedException)v).WrappedException;
                Exception ex = (Exception)obj;
                ParseProjectInfosErrorException ex2 = obj as ParseProjectInfosErrorException;
                if (ex2 != null)
                {
                    // The carried error is returned as is, keeping the case the parse code chose.
                    result = FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(ex2.Data0);
                }
                else
                {
                    result = FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(XerParser.ParseProjectInfosError.NewUnknown(ex));
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a new RunningStatistics on each call, so counts never carry over from one
        /// schedule to the next. parseScheduleInternal fills it during the parse; only on success
        /// is it frozen into the Output beside the Schedule, and on failure the partial counts are
        /// discarded. Exceptions map to errors in the same way as in ParseProjectInfos: a
        /// ParseScheduleErrorException gives its Data0 and anything else gives Unknown.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        [CompilationSourceName("parseSchedule")]
        public static FSharpResult<Output, ParseScheduleError> ParseSchedule(Options options, ProjectInfo projectInfo)
        {
            RunningStatistics running = new RunningStatistics();
            FSharpResult<Output, ParseScheduleError> result;
            try
            {
                // The schedule is parsed before freezeStats runs, because the counters are
                // complete only once parseScheduleInternal has returned.
                Schedule schedule = XerParser.parseScheduleInternal(running, options, projectInfo);
                result = FSharpResult<Output, ParseScheduleError>.NewOk(new Output(schedule, XerParser.freezeStats(running)));
            }
            catch (Exception v)
            {
                // Checks the object inside a RuntimeWrappedException in place of the wrapper, and
                // otherwise the caught exception itself.
                object obj = (!(v is RuntimeWrappedException)) ? v : ((RuntimeWrappedException)v).WrappedException;
                Exception ex = (Exception)obj;
                ParseScheduleErrorException ex2 = obj as ParseScheduleErrorException;
                if (ex2 != null)
                {
                    // Returns the carried FileNotFound, BadCalendarData or Unknown value
                    // unchanged.
                    result = FSharpResult<Output, ParseScheduleError>.NewError(ex2.Data0);
                }
                else
                {
                    // Any other exception, such as a FormatException from the span parsers, is
                    // wrapped as Unknown.
                    result = FSharpResult<Output, ParseScheduleError>.NewError(XerParser.ParseScheduleError.NewUnknown(ex));
                }
            }
            return result;
        }
    }
}
