/*
 * Holds the parsed form of one project read from an XER export. ProjectInfo identifies a project
 * and its file, and Schedule gathers that info with three scheduling-mode settings and arrays of
 * calendars, WBS nodes, activities and relationships. Records refer to one another by ids the
 * parser assigns, not by object references. Activity.WbsId and CalendarId point at WbsNode.Id and
 * Calendar.Id, and Relationship ends point at Activity.Id, while WbsNode.ParentId and
 * Calendar.BaseCalendarId point within their own kind. Each record keeps the raw XER id beside the
 * assigned one in XerId. Fields are set only by the constructors and read through getters, and
 * arrays are returned as they are, so callers share them.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Primavera.Internal;

namespace Primavera
{
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class ProjectInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int xerId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string path;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string projId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string projName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool isActivityIdBased;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime dataDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime startDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> endDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime weekStart;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int XerId => this.xerId;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Path => this.path;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string ProjId => this.projId;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public string ProjName => this.projName;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public bool IsActivityIdBased => this.isActivityIdBased;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public DateTime DataDate => this.dataDate;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public DateTime StartDate => this.startDate;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public FSharpValueOption<DateTime> EndDate => this.endDate;

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public DateTime WeekStart => this.weekStart;

        public ProjectInfo(int xerId, string path, string projId, string projName, bool isActivityIdBased, DateTime dataDate, DateTime startDate, FSharpValueOption<DateTime> endDate, DateTime weekStart)
        {
            this.xerId = xerId;
            this.path = path;
            this.projId = projId;
            this.projName = projName;
            this.isActivityIdBased = isActivityIdBased;
            this.dataDate = dataDate;
            this.startDate = startDate;
            this.endDate = endDate;
            this.weekStart = weekStart;
        }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Schedule
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ProjectInfo project;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal StartToStartLagMode startToStartLagMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LagCalendarMode lagCalendarMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ProgressedSchedulingMode progressedSchedulingMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Calendar[] calendars;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int[] baseCalendarIds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WbsNode[] wbsNodes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Activity[] activities;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Relationship[] relationships;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public ProjectInfo Project => this.project;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public StartToStartLagMode StartToStartLagMode => this.startToStartLagMode;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public LagCalendarMode LagCalendarMode => this.lagCalendarMode;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public ProgressedSchedulingMode ProgressedSchedulingMode => this.progressedSchedulingMode;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public Calendar[] Calendars => this.calendars;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public int[] BaseCalendarIds => this.baseCalendarIds;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public WbsNode[] WbsNodes => this.wbsNodes;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public Activity[] Activities => this.activities;

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public Relationship[] Relationships => this.relationships;

        public Schedule(ProjectInfo project, StartToStartLagMode startToStartLagMode, LagCalendarMode lagCalendarMode, ProgressedSchedulingMode progressedSchedulingMode, Calendar[] calendars, int[] baseCalendarIds, WbsNode[] wbsNodes, Activity[] activities, Relationship[] relationships)
        {
            this.project = project;
            this.startToStartLagMode = startToStartLagMode;
            this.lagCalendarMode = lagCalendarMode;
            this.progressedSchedulingMode = progressedSchedulingMode;
            this.calendars = calendars;
            this.baseCalendarIds = baseCalendarIds;
            this.wbsNodes = wbsNodes;
            this.activities = activities;
            this.relationships = relationships;
        }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Calendar
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int xerId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CalendarType calendarType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<int> baseCalendarId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TimeConversionFactors conversionFactors;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WorkShift[][] weekDays;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CalendarException[] exceptions;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Id => this.id;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int XerId => this.xerId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string Name => this.name;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public CalendarType CalendarType => this.calendarType;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpValueOption<int> BaseCalendarId => this.baseCalendarId;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public TimeConversionFactors ConversionFactors => this.conversionFactors;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public WorkShift[][] WeekDays => this.weekDays;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public CalendarException[] Exceptions => this.exceptions;

        public Calendar(int id, int xerId, string name, CalendarType calendarType, FSharpValueOption<int> baseCalendarId, TimeConversionFactors conversionFactors, WorkShift[][] weekDays, CalendarException[] exceptions)
        {
            this.id = id;
            this.xerId = xerId;
            this.name = name;
            this.calendarType = calendarType;
            this.baseCalendarId = baseCalendarId;
            this.conversionFactors = conversionFactors;
            this.weekDays = weekDays;
            this.exceptions = exceptions;
        }
    }

    /// <summary>
    /// Unlike the other records in this file, this one overrides equality. Equals delegates to
    /// ActivityConstraintComparison.TimeConversionFactorsEquals, and GetHashCode mixes all four
    /// counts.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class TimeConversionFactors : IEquatable<TimeConversionFactors>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double hoursPerDay;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double hoursPerWeek;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double hoursPerMonth;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double hoursPerYear;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double HoursPerDay => this.hoursPerDay;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double HoursPerWeek => this.hoursPerWeek;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double HoursPerMonth => this.hoursPerMonth;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public double HoursPerYear => this.hoursPerYear;

        public TimeConversionFactors(double hoursPerDay, double hoursPerWeek, double hoursPerMonth, double hoursPerYear)
        {
            this.hoursPerDay = hoursPerDay;
            this.hoursPerWeek = hoursPerWeek;
            this.hoursPerMonth = hoursPerMonth;
            this.hoursPerYear = hoursPerYear;
        }

        public override int GetHashCode()
        {
            // Folds the four field hashes in the order year, month, week, day, starting from 0.
            // Each step adds the field hash to num shifted left 6 plus num shifted right 2, then
            // adds the constant. For example, the first step gives the constant plus
            // hoursPerYear.GetHashCode(), since both shifts of 0 are 0.
            int num = 0;
            num = -1640531527 + (this.hoursPerYear.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (this.hoursPerMonth.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (this.hoursPerWeek.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (this.hoursPerDay.GetHashCode() + ((num << 6) + (num >> 2)));
            return num;
        }

        public bool Equals(TimeConversionFactors obj)
        {
            // Null is rejected here, so the comparison helper only ever receives two instances.
            return obj != null && ActivityConstraintComparison.TimeConversionFactorsEquals(this, obj, null);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TimeConversionFactors);
        }
    }

    /// <summary>
    /// One working interval within a day. parseCalendarData sets start and finish with
    /// UtilFs.DateTime.toIntMinute on H:mm text and stores a finish of 0 as 1440. As a result, a
    /// shift that reaches midnight ends after it starts.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class WorkShift
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int finish;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Start => this.start;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int Finish => this.finish;

        public WorkShift(int start, int finish)
        {
            this.start = start;
            this.finish = finish;
        }
    }

    /// <summary>
    /// The working shifts listed for one date in a calendar's Exceptions section. The date is
    /// exceptionDayBaseDate plus the node's d attribute in days, and the shifts array may be empty.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class CalendarException
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal DateTime exceptionDay;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WorkShift[] shifts;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public DateTime ExceptionDay => this.exceptionDay;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public WorkShift[] Shifts => this.shifts;

        public CalendarException(DateTime exceptionDay, WorkShift[] shifts)
        {
            this.exceptionDay = exceptionDay;
            this.shifts = shifts;
        }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class WbsNode
    {
        /// <summary>
        /// Assigned id from the parser's WBS AutoIncrementDictionary; Activity.WbsId and other
        /// nodes' ParentId refer to it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int xerId;

        /// <summary>
        /// ValueNone for the row flagged as project node, even when its parent_wbs_id is set.
        /// Otherwise it is the parent's assigned id, which may be handed out from this child's row
        /// before the parent's own row is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<int> parentId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string shortName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string name;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Id => this.id;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int XerId => this.xerId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpValueOption<int> ParentId => this.parentId;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public string ShortName => this.shortName;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public string Name => this.name;

        public WbsNode(int id, int xerId, FSharpValueOption<int> parentId, string shortName, string name)
        {
            this.id = id;
            this.xerId = xerId;
            this.parentId = parentId;
            this.shortName = shortName;
            this.name = name;
        }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Activity
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int xerId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string code;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string name;

        /// <summary>
        /// Assigned WBS id, looked up with the dictionary indexer rather than GetOrIncrement,
        /// unlike calendarId.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int wbsId;

        /// <summary>
        /// Obtained with GetOrIncrement on clndr_id, so it is filled even when calendars are not
        /// read (NoCalendarData).
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int calendarId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ActivityType activityType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PercentCompleteType percentCompleteType;

        /// <summary>
        /// target_drtn_hr_cnt converted by durationHoursToMinutes; remainingDuration converts
        /// remain_drtn_hr_cnt the same way.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int originalDuration;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int remainingDuration;

        /// <summary>
        /// Actual dates stay optional, so an unstarted or unfinished task keeps ValueNone.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> actualStart;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> actualFinish;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<ActivityConstraint> primaryConstraint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<ActivityConstraint> secondaryConstraint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> earlyStart;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> earlyFinish;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> lateStart;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<DateTime> lateFinish;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpValueOption<int> totalFloat;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Id => this.id;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int XerId => this.xerId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string Code => this.code;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public string Name => this.name;

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public int WbsId => this.wbsId;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public int CalendarId => this.calendarId;

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public ActivityType ActivityType => this.activityType;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public PercentCompleteType PercentCompleteType => this.percentCompleteType;

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public int OriginalDuration => this.originalDuration;

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public int RemainingDuration => this.remainingDuration;

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public FSharpValueOption<DateTime> ActualStart => this.actualStart;

        [CompilationMapping(SourceConstructFlags.Field, 11)]
        public FSharpValueOption<DateTime> ActualFinish => this.actualFinish;

        [CompilationMapping(SourceConstructFlags.Field, 12)]
        public FSharpValueOption<ActivityConstraint> PrimaryConstraint => this.primaryConstraint;

        [CompilationMapping(SourceConstructFlags.Field, 13)]
        public FSharpValueOption<ActivityConstraint> SecondaryConstraint => this.secondaryConstraint;

        [CompilationMapping(SourceConstructFlags.Field, 14)]
        public FSharpValueOption<DateTime> EarlyStart => this.earlyStart;

        [CompilationMapping(SourceConstructFlags.Field, 15)]
        public FSharpValueOption<DateTime> EarlyFinish => this.earlyFinish;

        [CompilationMapping(SourceConstructFlags.Field, 16)]
        public FSharpValueOption<DateTime> LateStart => this.lateStart;

        [CompilationMapping(SourceConstructFlags.Field, 17)]
        public FSharpValueOption<DateTime> LateFinish => this.lateFinish;

        [CompilationMapping(SourceConstructFlags.Field, 18)]
        public FSharpValueOption<int> TotalFloat => this.totalFloat;

        public Activity(int id, int xerId, string code, string name, int wbsId, int calendarId, ActivityType activityType, PercentCompleteType percentCompleteType, int originalDuration, int remainingDuration, FSharpValueOption<DateTime> actualStart, FSharpValueOption<DateTime> actualFinish, FSharpValueOption<ActivityConstraint> primaryConstraint, FSharpValueOption<ActivityConstraint> secondaryConstraint, FSharpValueOption<DateTime> earlyStart, FSharpValueOption<DateTime> earlyFinish, FSharpValueOption<DateTime> lateStart, FSharpValueOption<DateTime> lateFinish, FSharpValueOption<int> totalFloat)
        {
            this.id = id;
            this.xerId = xerId;
            this.code = code;
            this.name = name;
            this.wbsId = wbsId;
            this.calendarId = calendarId;
            this.activityType = activityType;
            this.percentCompleteType = percentCompleteType;
            this.originalDuration = originalDuration;
            this.remainingDuration = remainingDuration;
            this.actualStart = actualStart;
            this.actualFinish = actualFinish;
            this.primaryConstraint = primaryConstraint;
            this.secondaryConstraint = secondaryConstraint;
            this.earlyStart = earlyStart;
            this.earlyFinish = earlyFinish;
            this.lateStart = lateStart;
            this.lateFinish = lateFinish;
            this.totalFloat = totalFloat;
        }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Relationship
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int predecessorId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int successorId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal RelationshipType relationshipType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int lag;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int PredecessorId => this.predecessorId;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int SuccessorId => this.successorId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public RelationshipType RelationshipType => this.relationshipType;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int Lag => this.lag;

        public Relationship(int predecessorId, int successorId, RelationshipType relationshipType, int lag)
        {
            this.predecessorId = predecessorId;
            this.successorId = successorId;
            this.relationshipType = relationshipType;
            this.lag = lag;
        }
    }
}
