/*
 * Represents an activity's scheduling constraint as a closed set of seven cases, each a nested
 * subclass that passes a fixed tag from 0 to 6 to the base constructor. AsLateAsPossible carries
 * no data and comes from one shared instance. StartOn, FinishOn, MandatoryStart and
 * MandatoryFinish carry one DateTime, while EarlyDate and LateDate carry a two-way choice of
 * DateTime. Every constructor is internal, so code outside this assembly gets instances only
 * through the static New factories and the AsLateAsPossible property. Equality, hashing and
 * ordering are all handed to ActivityConstraintComparison, so their behaviour is defined there,
 * not here.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Primavera.Internal;

namespace Primavera
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class ActivityConstraint : IEquatable<ActivityConstraint>, IStructuralEquatable, IComparable<ActivityConstraint>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ActivityConstraint _unique_AsLateAsPossible = new ActivityConstraint(0);

        [DebuggerNonUserCode]
        internal ActivityConstraint(int _tag)
        {
            this._tag = _tag;
        }

        public static ActivityConstraint AsLateAsPossible
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return ActivityConstraint._unique_AsLateAsPossible;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ActivityConstraint NewStartOn(DateTime item)
        {
            return new ActivityConstraint.StartOn(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static ActivityConstraint NewFinishOn(DateTime item)
        {
            return new ActivityConstraint.FinishOn(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static ActivityConstraint NewMandatoryStart(DateTime item)
        {
            return new ActivityConstraint.MandatoryStart(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static ActivityConstraint NewMandatoryFinish(DateTime item)
        {
            return new ActivityConstraint.MandatoryFinish(item);
        }

        /// <summary>
        /// XerParser.parseConstraint calls this with Choice1Of2 for CS_MSOA and with Choice2Of2 for
        /// CS_MEOA. NewLateDate gets CS_MSOB and CS_MEOB in the same way.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static ActivityConstraint NewEarlyDate(FSharpChoice<DateTime, DateTime> item)
        {
            return new ActivityConstraint.EarlyDate(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static ActivityConstraint NewLateDate(FSharpChoice<DateTime, DateTime> item)
        {
            return new ActivityConstraint.LateDate(item);
        }

        public int Tag => this._tag;

        public int CompareTo(ActivityConstraint obj)
        {
            return ActivityConstraintComparison.CompareTo(this, obj, null);
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is another type. A null obj casts to
            // null and is passed on to the typed overload.
            return this.CompareTo((ActivityConstraint)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // comp is passed to ActivityConstraintComparison with both values; the cast rule is
            // the same as in CompareTo(object).
            return ActivityConstraintComparison.CompareToWithComparer(comp, this, (ActivityConstraint)obj, null);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            return ActivityConstraintComparison.GetHashCodeWithComparer(comp, this, null);
        }

        public override int GetHashCode()
        {
            // Uses F#'s generic equality comparer, so the result matches
            // GetHashCode(IEqualityComparer) called with that comparer.
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or any other type gives false before ActivityConstraintComparison is reached.
            return obj is ActivityConstraint that && ActivityConstraintComparison.EqualsWithComparer(this, that, comp, null);
        }

        public bool Equals(ActivityConstraint obj)
        {
            return ActivityConstraintComparison.EqualsTo(this, obj, null);
        }

        public override bool Equals(object obj)
        {
            // The as cast turns other types into null, so both Equals overloads end in the same
            // comparison.
            return this.Equals(obj as ActivityConstraint);
        }

        [Serializable]
        [SpecialName]
        public class StartOn : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal StartOn(DateTime item) : base(1)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public DateTime Item => this.item;
        }

        [Serializable]
        [SpecialName]
        public class FinishOn : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal FinishOn(DateTime item) : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public DateTime Item => this.item;
        }

        [Serializable]
        [SpecialName]
        public class MandatoryStart : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal MandatoryStart(DateTime item) : base(3)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            public DateTime Item => this.item;
        }

        [Serializable]
        [SpecialName]
        public class MandatoryFinish : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DateTime item;

            [DebuggerNonUserCode]
            internal MandatoryFinish(DateTime item) : base(4)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            public DateTime Item => this.item;
        }

        [Serializable]
        [SpecialName]
        public class EarlyDate : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpChoice<DateTime, DateTime> item;

            [DebuggerNonUserCode]
            internal EarlyDate(FSharpChoice<DateTime, DateTime> item) : base(5)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            public FSharpChoice<DateTime, DateTime> Item => this.item;
        }

        [Serializable]
        [SpecialName]
        public class LateDate : ActivityConstraint
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpChoice<DateTime, DateTime> item;

            [DebuggerNonUserCode]
            internal LateDate(FSharpChoice<DateTime, DateTime> item) : base(6)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            public FSharpChoice<DateTime, DateTime> Item => this.item;
        }
    }
}
