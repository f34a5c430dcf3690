/*
 * Implements ordering, equality and hashing for the ActivityConstraint union, and equality for
 * TimeConversionFactors. Every ActivityConstraint routine looks at the case tag first. Values of
 * different cases therefore never match and are ordered by tag. Only when the tags agree does a
 * routine compare the single item carried by StartOn, FinishOn, MandatoryStart, MandatoryFinish,
 * EarlyDate or LateDate. The four Start/Finish cases compare their DateTime items directly, while
 * EarlyDate and LateDate items go through F# generic comparison, equality or hashing. Any other
 * case falls to a default that treats two values with the same tag as equal.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Primavera.Internal
{
    internal static class ActivityConstraintComparison
    {
        /// <summary>
        /// Orders by tag difference first: tags 1 and 4 give -3, so the sign of the result carries
        /// the order, not its size. Equal tags fall through to the item comparison, which uses F#'s
        /// generic comparer for the EarlyDate and LateDate items.
        /// </summary>
        internal static int CompareTo(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar)
        {
            int thisTag = @this._tag;
            int objTag = obj._tag;
            if (thisTag != objTag)
                return thisTag - objTag;

            IComparer comparer = LanguagePrimitives.GenericComparer;
            // After the tag check, obj is the same case as @this, so the casts on obj in each
            // branch cannot fail.
            switch (@this)
            {
                case ActivityConstraint.StartOn startOn:
                    return DateTime.Compare(startOn.item, ((ActivityConstraint.StartOn) obj).item);
                case ActivityConstraint.FinishOn finishOn:
                    return DateTime.Compare(finishOn.item, ((ActivityConstraint.FinishOn) obj).item);
                case ActivityConstraint.MandatoryStart mandatoryStart:
                    return DateTime.Compare(mandatoryStart.item, ((ActivityConstraint.MandatoryStart) obj).item);
                case ActivityConstraint.MandatoryFinish mandatoryFinish:
                    return DateTime.Compare(mandatoryFinish.item, ((ActivityConstraint.MandatoryFinish) obj).item);
                case ActivityConstraint.EarlyDate earlyDate:
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                        comparer, earlyDate.item, ((ActivityConstraint.EarlyDate) obj).item);
                case ActivityConstraint.LateDate lateDate:
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                        comparer, lateDate.item, ((ActivityConstraint.LateDate) obj).item);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Works like CompareTo, except that the caller's comparer is used for EarlyDate and
        /// LateDate items; the four date cases still call DateTime.Compare and never consult comp.
        /// </summary>
        internal static int CompareToWithComparer(IComparer comp, ActivityConstraint @this, ActivityConstraint obj, Unit unitVar)
        {
            int thisTag = @this._tag;
            int objTag = obj._tag;
            if (thisTag != objTag)
                return thisTag - objTag;

            switch (@this)
            {
                case ActivityConstraint.StartOn startOn:
                    return DateTime.Compare(startOn.item, ((ActivityConstraint.StartOn) obj).item);
                case ActivityConstraint.FinishOn finishOn:
                    return DateTime.Compare(finishOn.item, ((ActivityConstraint.FinishOn) obj).item);
                case ActivityConstraint.MandatoryStart mandatoryStart:
                    return DateTime.Compare(mandatoryStart.item, ((ActivityConstraint.MandatoryStart) obj).item);
                case ActivityConstraint.MandatoryFinish mandatoryFinish:
                    return DateTime.Compare(mandatoryFinish.item, ((ActivityConstraint.MandatoryFinish) obj).item);
                case ActivityConstraint.EarlyDate earlyDate:
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                        comp, earlyDate.item, ((ActivityConstraint.EarlyDate) obj).item);
                case ActivityConstraint.LateDate lateDate:
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                        comp, lateDate.item, ((ActivityConstraint.LateDate) obj).item);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Seeds num with a fixed number from 1 to 6 for each case, then adds the item's hash, the
        /// shifted seed and a constant. For StartOn, num is 1 and (1 &lt;&lt; 6) + (1 &gt;&gt; 2)
        /// is 64, so the result is the constant plus the item hash plus 64. FinishOn adds 128
        /// instead. Any other case hashes to its tag alone.
        /// </summary>
        internal static int GetHashCodeWithComparer(IEqualityComparer comp, ActivityConstraint @this, Unit unitVar)
        {
            int num = 0;
            switch (@this)
            {
                case ActivityConstraint.StartOn startOn:
                    num = 1;
                    // The shift terms depend only on the case number, so every value of one case
                    // gets the same offset and only the item hash tells them apart.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, startOn.item) + ((num << 6) + (num >> 2)));
                    return num;
                case ActivityConstraint.FinishOn finishOn:
                    num = 2;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, finishOn.item) + ((num << 6) + (num >> 2)));
                    return num;
                case ActivityConstraint.MandatoryStart mandatoryStart:
                    num = 3;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, mandatoryStart.item) + ((num << 6) + (num >> 2)));
                    return num;
                case ActivityConstraint.MandatoryFinish mandatoryFinish:
                    num = 4;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, mandatoryFinish.item) + ((num << 6) + (num >> 2)));
                    return num;
                case ActivityConstraint.EarlyDate earlyDate:
                    num = 5;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, earlyDate.item) + ((num << 6) + (num >> 2)));
                    return num;
                case ActivityConstraint.LateDate lateDate:
                    num = 6;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lateDate.item) + ((num << 6) + (num >> 2)));
                    return num;
                default:
                    return @this._tag;
            }
        }

        /// <summary>
        /// True only when the tags match and the items match. The DateTime cases use
        /// DateTime.Equals, which compares ticks and not DateTimeKind, and only EarlyDate and
        /// LateDate pass their items to comp.
        /// </summary>
        internal static bool EqualsWithComparer(ActivityConstraint @this, ActivityConstraint that, IEqualityComparer comp, Unit unitVar)
        {
            int thisTag = @this._tag;
            int thatTag = that._tag;
            if (thisTag != thatTag)
                return false;

            switch (@this)
            {
                case ActivityConstraint.StartOn startOn:
                    return DateTime.Equals(startOn.item, ((ActivityConstraint.StartOn) that).item);
                case ActivityConstraint.FinishOn finishOn:
                    return DateTime.Equals(finishOn.item, ((ActivityConstraint.FinishOn) that).item);
                case ActivityConstraint.MandatoryStart mandatoryStart:
                    return DateTime.Equals(mandatoryStart.item, ((ActivityConstraint.MandatoryStart) that).item);
                case ActivityConstraint.MandatoryFinish mandatoryFinish:
                    return DateTime.Equals(mandatoryFinish.item, ((ActivityConstraint.MandatoryFinish) that).item);
                case ActivityConstraint.EarlyDate earlyDate:
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(
                        comp, earlyDate.item, ((ActivityConstraint.EarlyDate) that).item);
                case ActivityConstraint.LateDate lateDate:
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(
                        comp, lateDate.item, ((ActivityConstraint.LateDate) that).item);
                default:
                    return true;
            }
        }

        /// <summary>
        /// A null obj gives false before its tag is read. EarlyDate and LateDate items use F#
        /// equivalence-relation equality rather than a supplied comparer; the other cases behave as
        /// in EqualsWithComparer.
        /// </summary>
        internal static bool EqualsTo(ActivityConstraint @this, ActivityConstraint obj, Unit unitVar)
        {
            if (obj == null)
                return false;

            int thisTag = @this._tag;
            int objTag = obj._tag;
            if (thisTag != objTag)
                return false;

            switch (@this)
            {
                case ActivityConstraint.StartOn startOn:
                    return DateTime.Equals(startOn.item, ((ActivityConstraint.StartOn) obj).item);
                case ActivityConstraint.FinishOn finishOn:
                    return DateTime.Equals(finishOn.item, ((ActivityConstraint.FinishOn) obj).item);
                case ActivityConstraint.MandatoryStart mandatoryStart:
                    return DateTime.Equals(mandatoryStart.item, ((ActivityConstraint.MandatoryStart) obj).item);
                case ActivityConstraint.MandatoryFinish mandatoryFinish:
                    return DateTime.Equals(mandatoryFinish.item, ((ActivityConstraint.MandatoryFinish) obj).item);
                case ActivityConstraint.EarlyDate earlyDate:
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                        earlyDate.item, ((ActivityConstraint.EarlyDate) obj).item);
                case ActivityConstraint.LateDate lateDate:
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(
                        lateDate.item, ((ActivityConstraint.LateDate) obj).item);
                default:
                    return true;
            }
        }

        /// <summary>
        /// All four hour factors must match under EqualsOrBothNaN, and the &amp;&amp; chain stops
        /// at the first mismatch. For example, hoursPerDay NaN on both sides counts as equal, while
        /// 8.0 against NaN does not.
        /// </summary>
        internal static bool TimeConversionFactorsEquals(TimeConversionFactors @this, TimeConversionFactors obj, Unit unitVar)
        {
            return EqualsOrBothNaN(@this.hoursPerDay, obj.hoursPerDay)
                   && EqualsOrBothNaN(@this.hoursPerWeek, obj.hoursPerWeek)
                   && EqualsOrBothNaN(@this.hoursPerMonth, obj.hoursPerMonth)
                   && EqualsOrBothNaN(@this.hoursPerYear, obj.hoursPerYear);
        }

        /// <summary>
        /// Plain == already treats 0.0 and -0.0 as equal but NaN as unequal to itself, so a NaN x
        /// is checked separately and matches only a NaN y.
        /// </summary>
        private static bool EqualsOrBothNaN(double x, double y)
        {
            if (x == y)
                return true;
            if (double.IsNaN(x))
                return double.IsNaN(y);
            return false;
        }
    }
}
