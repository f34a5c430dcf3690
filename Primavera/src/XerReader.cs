/*
 * Turns an XER text export into the Schedule model in two stages. First, readTables splits the
 * file into named tables of field names and raw tab-separated rows. Then each table is scanned,
 * rows are picked by proj_id, and entries are decoded through offsets from getEntryOffsets.
 * parseProjectInfosInternal lists the projects in a file. parseScheduleInternal re-reads the file
 * of one ProjectInfo and builds options, calendars, WBS nodes, activities and relationships in
 * that order, because later tables look up ids assigned while earlier ones were read.
 * RunningStatistics is updated in place with the feature counts met along the way, and unknown
 * codes in any switch raise exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Primavera
{
    public static partial class XerParser
    {
        /// <summary>
        /// Orders two stats lexicographically: first by suspended-activity count, then by the
        /// progressed-mode, start-to-start-lag and lag-calendar flags, returning the first non-zero
        /// comparison. Example: with equal counts, this progressed flag false and obj's true,
        /// bool.CompareTo gives a negative result.
        /// </summary>
        internal static int compareRemainingStats(AdvancedScheduleFeatureStats @this, AdvancedScheduleFeatureStats obj, Unit unitVar)
        {
            int num = @this.numSuspendedActivities.CompareTo(obj.numSuspendedActivities);
            if (num != 0)
            {
                return num;
            }
            num = @this.usesNonstandardProgressedSchedulingMode.CompareTo(obj.usesNonstandardProgressedSchedulingMode);
            if (num != 0)
            {
                return num;
            }
            num = @this.usesNonstandardStartToStartLagMode.CompareTo(obj.usesNonstandardStartToStartLagMode);
            return num != 0 ? num : @this.usesNonstandardLagCalendarMode.CompareTo(obj.usesNonstandardLagCalendarMode);
        }

        /// <summary>
        /// Takes no comparer, so it returns exactly what compareRemainingStats returns.
        /// </summary>
        internal static int compareRemainingStatsWithComparer(AdvancedScheduleFeatureStats @this, AdvancedScheduleFeatureStats obj, Unit unitVar)
        {
            return compareRemainingStats(@this, obj, unitVar);
        }

        internal static Dictionary<string, ValueTuple<string[], List<string>>> readTables(string path)
        {
            // Windows-1252 is only available on .NET Core after CodePagesEncodingProvider is
            // registered, so registration must happen before GetEncoding.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var tables = new Dictionary<string, ValueTuple<string[], List<string>>>();
            // Current table name. Before the first %T line it is null, and a %F or %R line there
            // makes the dictionary indexer throw on the null key.
            string table = null;
            foreach (string line in File.ReadLines(path, Encoding.GetEncoding(1252)))
            {
                // Example: "%T\tTASK" sets table to "TASK". A table name seen a second time starts
                // over with empty fields and rows, dropping the rows read earlier.
                if (line.StartsWith("%T\t", StringComparison.Ordinal))
                {
                    table = line.Substring(3);
                    tables[table] = (new string[0], new List<string>());
                }
                else if (line.StartsWith("%F\t", StringComparison.Ordinal))
                {
                    // Keeps the row list already gathered for the table and replaces only the
                    // field names, split on tabs.
                    tables[table] = (line.Substring(3).Split('\t'), tables[table].Item2);
                }
                else if (line.StartsWith("%R\t", StringComparison.Ordinal))
                {
                    // Rows are kept unsplit and decoded later through getEntryOffsets. Lines with
                    // any other prefix fail all three tests and are ignored.
                    tables[table].Item2.Add(line.Substring(3));
                }
            }
            return tables;
        }

        internal static ValueTuple<Dictionary<string, int>, List<string>> readTable(Dictionary<string, ValueTuple<string[], List<string>>> tables, string table, params string[] fieldNames)
        {
            // A table that is absent has no rows, so none of its fields counts as missing.
            var (fields, rows) = UtilFs.ValueOption.getOrElse((fieldNames, new List<string>()), UtilFs.General.TryGetValue(tables, table));
            var fieldIndexes = new Dictionary<string, int>();
            foreach (string name in fieldNames)
            {
                // Array.IndexOf gives the column of the name in the fields line, or -1 when
                // absent. Example: fields ["a", "b"] with requested "b" and "c" give b→1 and c→-1.
                fieldIndexes[name] = Array.IndexOf(fields, name);
            }
            return (fieldIndexes, rows);
        }

        /// <summary>
        /// Throws for the first entry that isMissing accepts, naming that field and the table; if
        /// none is accepted it returns normally.
        /// </summary>
        internal static void failOnMissingField(FSharpFunc<KeyValuePair<string, int>, bool> isMissing, string table, Dictionary<string, int> fieldIndexes)
        {
            foreach (KeyValuePair<string, int> kvp in SeqModule.Filter(isMissing, fieldIndexes))
            {
                throw new Exception(kvp.Key + " field missing from " + table + " fields line");
            }
        }

        /// <summary>
        /// Records where each tab-separated entry starts, plus a final length + 1, so entry i runs
        /// from offsets[i] to offsets[i + 1] - 2 inclusive, the last entry included. Example:
        /// "a\tbc" gives [0, 2, 5], so entry 0 is index 0 and entry 1 is indexes 2 to 3. An empty
        /// line gives [0, 1], which is one empty entry.
        /// </summary>
        internal static int[] getEntryOffsets(string recordLine)
        {
            var offsets = new List<int> { 0 };
            for (int i = 0; i < recordLine.Length; i++)
            {
                if (recordLine[i] == '\t')
                {
                    offsets.Add(i + 1);
                }
            }
            offsets.Add(recordLine.Length + 1);
            return offsets.ToArray();
        }

        /// <summary>
        /// Builds one ProjectInfo per PROJECT row, then scans PROJWBS for project-node names keyed
        /// by proj_id to hand to fillProjectName. Only FileNotFoundException is wrapped, as
        /// ParseProjectInfosError.FileNotFound; other I/O errors propagate unchanged.
        /// </summary>
        internal static ProjectInfo[] parseProjectInfosInternal(string path)
        {
            Dictionary<string, ValueTuple<string[], List<string>>> tables;
            try
            {
                tables = readTables(path);
            }
            catch (FileNotFoundException e)
            {
                throw new ParseProjectInfosErrorException(ParseProjectInfosError.NewFileNotFound(e));
            }

            var (projectFields, projectRows) = readTable(tables, "PROJECT", "proj_id", "proj_short_name", "task_code_prefix_flag", "last_recalc_date", "plan_start_date", "scd_end_date");
            SeqModule.Iterate(new failOnMissingProjectField(), SeqModule.Filter(new isMissingProjectField(), projectFields));
            var infos = new List<ProjectInfo>();
            foreach (string row in projectRows)
            {
                int[] offsets = getEntryOffsets(row);
                // Local helper that closes over this row and its offsets. projectFields[name]
                // throws KeyNotFoundException for any name not requested in the readTable call
                // above.
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, projectFields[name]);
                // plan_start_date and last_recalc_date are taken with .Value, so a ValueNone parse
                // throws and aborts the whole listing; scd_end_date stays optional.
                DateTime startDate = parseOptionalDateTime(field("plan_start_date")).Value;
                // The project name argument starts as an empty string; the names come from the
                // PROJWBS pass below.
                infos.Add(new ProjectInfo(parseInt(field("proj_id")), path, parseString(field("proj_short_name")), "", parseString(field("task_code_prefix_flag")) == "Y",
                    parseOptionalDateTime(field("last_recalc_date")).Value, startDate, parseOptionalDateTime(field("scd_end_date")), UtilFs.DateTime.toLastSunday(startDate)));
            }

            var (wbsFields, wbsRows) = readTable(tables, "PROJWBS", "proj_id", "proj_node_flag", "wbs_name");
            var projectXerIdToName = new Dictionary<int, string>();
            foreach (string row in wbsRows)
            {
                int[] offsets = getEntryOffsets(row);
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, wbsFields[name]);
                // Only rows flagged "Y" are used; when several share a proj_id, the last one read
                // wins.
                if (parseString(field("proj_node_flag")) == "Y")
                {
                    projectXerIdToName[parseInt(field("proj_id"))] = parseString(field("wbs_name"));
                }
            }
            return ArrayModule.Map(new fillProjectName(projectXerIdToName), infos.ToArray());
        }

        /// <summary>
        /// Builds the Schedule for one project from a fresh read of info.path, and writes mode
        /// flags and feature counts into running as it goes. Order matters: calendars and WBS nodes
        /// come before tasks so task rows can translate clndr_id and wbs_id, and tasks come before
        /// TASKPRED so links can be resolved with TryGet.
        /// </summary>
        internal static Schedule parseScheduleInternal(RunningStatistics running, Options options, ProjectInfo info)
        {
            Dictionary<string, ValueTuple<string[], List<string>>> tables;
            try
            {
                tables = readTables(info.path);
            }
            catch (FileNotFoundException e)
            {
                throw new ParseScheduleErrorException(ParseScheduleError.NewFileNotFound(e));
            }

            // Defaults kept when no SCHEDOPTIONS row has this project's proj_id. If several rows
            // match, the last one's settings remain.
            var startToStartLagMode = StartToStartLagMode.EarlyStart;
            var lagCalendarMode = LagCalendarMode.PredActivity;
            var progressedSchedulingMode = ProgressedSchedulingMode.RetainedLogic;
            var (optionFields, optionRows) = readTable(tables, "SCHEDOPTIONS", "proj_id", "sched_lag_early_start_flag", "sched_retained_logic", "sched_progress_override", "sched_calendar_on_relationship_lag");
            failOnMissingField(new isMissingScheduleOptionsField(), "SCHEDOPTIONS", optionFields);
            foreach (string row in optionRows)
            {
                int[] offsets = getEntryOffsets(row);
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, optionFields[name]);
                if (parseInt(field("proj_id")) != info.xerId)
                {
                    continue;
                }
                // Only "N" selects ActualStart; "Y", empty or any other text keeps EarlyStart.
                startToStartLagMode = parseString(field("sched_lag_early_start_flag")) == "N" ? StartToStartLagMode.ActualStart : StartToStartLagMode.EarlyStart;
                // When both flags are "Y", sched_retained_logic wins; when neither is "Y", the
                // mode is ActualDates.
                progressedSchedulingMode = parseString(field("sched_retained_logic")) == "Y" ? ProgressedSchedulingMode.RetainedLogic
                    : parseString(field("sched_progress_override")) == "Y" ? ProgressedSchedulingMode.ProgressOverride
                    : ProgressedSchedulingMode.ActualDates;
                switch (parseString(field("sched_calendar_on_relationship_lag")))
                {
                    case "rcal_Predecessor": lagCalendarMode = LagCalendarMode.PredActivity; break;
                    case "rcal_Successor": lagCalendarMode = LagCalendarMode.SuccActivity; break;
                    case "rcal_24Hour": lagCalendarMode = LagCalendarMode.TwentyFourHour; break;
                    case "rcal_ProjDefault": lagCalendarMode = LagCalendarMode.ProjectDefault; break;
                    default: throw new Exception("unknown sched_calendar_on_relationship_lag " + parseString(field("sched_calendar_on_relationship_lag")));
                }
            }
            // Set after the loop from the final modes, so they reflect the defaults when no row
            // matched. They are assigned rather than accumulated on every call.
            running.usesNonstandardStartToStartLagMode = startToStartLagMode != StartToStartLagMode.EarlyStart;
            running.usesNonstandardLagCalendarMode = lagCalendarMode != LagCalendarMode.PredActivity;
            running.usesNonstandardProgressedSchedulingMode = progressedSchedulingMode != ProgressedSchedulingMode.RetainedLogic;

            var calendarXerIdToId = new Helpers.AutoIncrementDictionary<int>(0);
            var calendars = new List<Calendar>();
            var baseCalendarIds = new List<int>();
            // With NoCalendarData, calendars and baseCalendarIds stay empty, but activities below
            // still get calendar ids through GetOrIncrement.
            if (!options.CalendarMode.IsNoCalendarData)
            {
                var (calendarFields, calendarRows) = readTable(tables, "CALENDAR", "clndr_id", "clndr_name", "proj_id", "base_clndr_id", "clndr_type", "day_hr_cnt", "week_hr_cnt", "month_hr_cnt", "year_hr_cnt", "clndr_data");
                failOnMissingField(new isMissingCalendarField(), "CALENDAR", calendarFields);
                var projectRows = new List<string>();
                // The first pass only registers ids for global calendars (no proj_id) and this
                // project's calendars. That way every kept calendar has an id before the second
                // pass converts base_clndr_id through toCalendarId, whatever order base and
                // derived rows appear in.
                foreach (string row in calendarRows)
                {
                    int[] offsets = getEntryOffsets(row);
                    FSharpValueOption<int> projId = parseOptionalInt(getRecordEntryUsingOffsetTable(offsets, row, calendarFields["proj_id"]));
                    if (projId.IsNone || projId.Value == info.xerId)
                    {
                        calendarXerIdToId.GetOrIncrement(parseInt(getRecordEntryUsingOffsetTable(offsets, row, calendarFields["clndr_id"])));
                        projectRows.Add(row);
                    }
                }
                foreach (string row in projectRows)
                {
                    int[] offsets = getEntryOffsets(row);
                    ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, calendarFields[name]);
                    int xerId = parseInt(field("clndr_id"));
                    string name = parseString(field("clndr_name"));
                    CalendarType calendarType;
                    switch (parseString(field("clndr_type")))
                    {
                        case "CA_Base": calendarType = CalendarType.Base; break;
                        case "CA_Project": calendarType = CalendarType.Project; break;
                        case "CA_Rsrc": calendarType = CalendarType.Resource; break;
                        default: throw new Exception("unknown clndr_type " + parseString(field("clndr_type")));
                    }
                    FSharpValueOption<int> baseCalendarId = ValueOption.Map(new toCalendarId(calendarXerIdToId), parseOptionalId(field("base_clndr_id")));
                    UtilFs.ValueOption.ifIsSome(new addBaseCalendarId(baseCalendarIds), baseCalendarId);
                    // Absent hour counts become NaN instead of failing the parse.
                    var conversionFactors = new TimeConversionFactors(UtilFs.ValueOption.getOrElse(double.NaN, parseOptionalDouble(field("day_hr_cnt"))), UtilFs.ValueOption.getOrElse(double.NaN, parseOptionalDouble(field("week_hr_cnt"))),
                        UtilFs.ValueOption.getOrElse(double.NaN, parseOptionalDouble(field("month_hr_cnt"))), UtilFs.ValueOption.getOrElse(double.NaN, parseOptionalDouble(field("year_hr_cnt"))));
                    // Stays empty unless the mode is FullCalendarData; in other modes only header
                    // data and conversion factors are kept.
                    var (weekDays, exceptions) = (new WorkShift[0][], new CalendarException[0]);
                    if (options.CalendarMode.IsFullCalendarData)
                    {
                        // Any exception from parseCalendarData, including index errors from
                        // truncated text, is rewrapped as BadCalendarData naming the calendar.
                        try
                        {
                            (weekDays, exceptions) = parseCalendarData(parseString(field("clndr_data")));
                        }
                        catch (Exception e)
                        {
                            throw new ParseScheduleErrorException(ParseScheduleError.NewBadCalendarData(name, e));
                        }
                    }
                    // The indexer finds this id because the first pass registered every row kept
                    // in projectRows.
                    calendars.Add(new Calendar(calendarXerIdToId[xerId], xerId, name, calendarType, baseCalendarId, conversionFactors, weekDays, exceptions));
                }
            }

            var wbsXerIdToId = new Helpers.AutoIncrementDictionary<int>(0);
            var wbsNodes = new List<WbsNode>();
            var (wbsFields, wbsRows) = readTable(tables, "PROJWBS", "wbs_id", "proj_id", "parent_wbs_id", "proj_node_flag", "wbs_short_name", "wbs_name");
            failOnMissingField(new isMissingWbsField(), "PROJWBS", wbsFields);
            foreach (string row in wbsRows)
            {
                int[] offsets = getEntryOffsets(row);
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, wbsFields[name]);
                if (parseInt(field("proj_id")) != info.xerId)
                {
                    continue;
                }
                int xerId = parseInt(field("wbs_id"));
                int id = wbsXerIdToId.GetOrIncrement(xerId);
                // The project node gets no parent even when parent_wbs_id is set. Other parents go
                // through GetOrIncrement because a parent's row may come after its child's.
                FSharpValueOption<int> parentId = parseString(field("proj_node_flag")) == "Y" ? FSharpValueOption<int>.ValueNone
                    : ValueOption.Map(FSharpFunc<int, int>.FromConverter(wbsXerIdToId.GetOrIncrement), parseOptionalId(field("parent_wbs_id")));
                wbsNodes.Add(new WbsNode(id, xerId, parentId, parseString(field("wbs_short_name")), parseString(field("wbs_name"))));
            }
            WbsNode[] sortedWbsNodes = wbsNodes.ToArray();
            // Ids can be handed out through a child's parent link before the parent's row is read,
            // so the list order need not follow the byWbsNodeId key until this sort.
            ArrayModule.SortInPlaceBy(new byWbsNodeId(), sortedWbsNodes);

            var activityXerIdToId = new Helpers.AutoIncrementDictionary<int>(0);
            var activities = new List<Activity>();
            // The calculated fields are requested only when they are wanted, so the missing-field
            // check below demands them only then.
            string[] calculatedFieldNames = options.ParseActivityCalculatedFields
                ? new[] { "early_start_date", "early_end_date", "late_start_date", "late_end_date", "total_float_hr_cnt" }
                : new string[0];
            var (taskFields, taskRows) = readTable(tables, "TASK", ArrayModule.Append(new[] { "task_id", "proj_id", "wbs_id", "clndr_id", "task_code", "task_name", "task_type", "complete_pct_type",
                "target_drtn_hr_cnt", "remain_drtn_hr_cnt", "act_start_date", "act_end_date", "cstr_type", "cstr_date", "cstr_type2", "cstr_date2",
                "expect_end_date", "suspend_date", "external_early_start_date", "external_late_end_date" }, calculatedFieldNames));
            failOnMissingField(new isMissingTaskField(), "TASK", taskFields);
            // Converter instances are built once and reused for every row.
            var durationToMinutes = new durationHoursToMinutes();
            foreach (string row in taskRows)
            {
                int[] offsets = getEntryOffsets(row);
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, taskFields[name]);
                if (parseInt(field("proj_id")) != info.xerId)
                {
                    continue;
                }
                ActivityType activityType;
                switch (parseString(field("task_type")))
                {
                    case "TT_Task": activityType = ActivityType.TaskDependent; break;
                    case "TT_Mile": activityType = ActivityType.StartMilestone; break;
                    case "TT_FinMile": activityType = ActivityType.FinishMilestone; break;
                    // Only LOE, WBS-summary and resource-dependent task types add to running
                    // counts; plain tasks and milestones do not.
                    case "TT_LOE": activityType = ActivityType.LevelOfEffort; running.numLoeActivities++; break;
                    case "TT_WBS": activityType = ActivityType.WBSSummary; running.numWbsSummaryActivities++; break;
                    case "TT_Rsrc": activityType = ActivityType.ResourceDependent; running.numResourceDependentActivities++; break;
                    default: throw new Exception("unknown task_type " + parseString(field("task_type")));
                }
                PercentCompleteType percentCompleteType;
                switch (parseString(field("complete_pct_type")))
                {
                    case "CP_Drtn": percentCompleteType = PercentCompleteType.Duration; break;
                    case "CP_Phys": percentCompleteType = PercentCompleteType.Physical; break;
                    case "CP_Units": percentCompleteType = PercentCompleteType.Units; break;
                    default: throw new Exception("unknown complete_pct_type " + parseString(field("complete_pct_type")));
                }
                string constraintType = parseString(field("cstr_type"));
                string constraintType2 = parseString(field("cstr_type2"));
                // An activity counts once, even when both of its constraints are CS_ALAP.
                if (constraintType == "CS_ALAP" || constraintType2 == "CS_ALAP")
                {
                    running.numAlapActivities++;
                }
                // These tests look only at the raw entry text: any non-empty entry counts, and no
                // date is parsed.
                if (!field("expect_end_date").IsEmpty)
                {
                    running.numActivitiesWithExpectedFinish++;
                }
                if (!field("external_early_start_date").IsEmpty || !field("external_late_end_date").IsEmpty)
                {
                    running.numActivitiesWithExternalStartOrFinish++;
                }
                if (!field("suspend_date").IsEmpty)
                {
                    running.numSuspendedActivities++;
                }
                var (earlyStart, earlyFinish, lateStart, lateFinish, totalFloat) = (FSharpValueOption<DateTime>.ValueNone, FSharpValueOption<DateTime>.ValueNone,
                    FSharpValueOption<DateTime>.ValueNone, FSharpValueOption<DateTime>.ValueNone, FSharpValueOption<int>.ValueNone);
                // When this is off, all five calculated values stay ValueNone.
                if (options.ParseActivityCalculatedFields)
                {
                    (earlyStart, earlyFinish, lateStart, lateFinish) = (parseOptionalDateTime(field("early_start_date")), parseOptionalDateTime(field("early_end_date")),
                        parseOptionalDateTime(field("late_start_date")), parseOptionalDateTime(field("late_end_date")));
                    totalFloat = ValueOption.Map(new floatHoursToMinutes(), parseOptionalDouble(field("total_float_hr_cnt")));
                }
                // The activity id comes from GetOrIncrement on task_id. wbs_id goes through the
                // indexer, which looks up the WBS ids registered above and creates none.
                int xerId = parseInt(field("task_id"));
                activities.Add(new Activity(activityXerIdToId.GetOrIncrement(xerId), xerId, parseString(field("task_code")), parseString(field("task_name")),
                    wbsXerIdToId[parseInt(field("wbs_id"))], calendarXerIdToId.GetOrIncrement(parseInt(field("clndr_id"))), activityType, percentCompleteType,
                    durationToMinutes.Invoke(parseDouble(field("target_drtn_hr_cnt"))), durationToMinutes.Invoke(parseDouble(field("remain_drtn_hr_cnt"))),
                    parseOptionalDateTime(field("act_start_date")), parseOptionalDateTime(field("act_end_date")),
                    parseConstraint(constraintType, parseOptionalDateTime(field("cstr_date"))), parseConstraint(constraintType2, parseOptionalDateTime(field("cstr_date2"))),
                    earlyStart, earlyFinish, lateStart, lateFinish, totalFloat));
            }

            var relationships = new List<Relationship>();
            var (linkFields, linkRows) = readTable(tables, "TASKPRED", "task_id", "pred_task_id", "pred_type", "lag_hr_cnt");
            failOnMissingField(new isMissingTaskPredField(), "TASKPRED", linkFields);
            var lagToMinutes = new lagHoursToMinutes();
            foreach (string row in linkRows)
            {
                int[] offsets = getEntryOffsets(row);
                ReadOnlySpan<char> field(string name) => getRecordEntryUsingOffsetTable(offsets, row, linkFields[name]);
                // TryGet gives ValueNone for task ids not registered above, which drops links that
                // reach outside this project.
                FSharpValueOption<int> predecessorId = activityXerIdToId.TryGet(parseInt(field("pred_task_id")));
                FSharpValueOption<int> successorId = activityXerIdToId.TryGet(parseInt(field("task_id")));
                if (predecessorId.IsNone || successorId.IsNone)
                {
                    continue;
                }
                RelationshipType relationshipType;
                switch (parseString(field("pred_type")))
                {
                    case "PR_FS": relationshipType = RelationshipType.FS; break;
                    case "PR_SS": relationshipType = RelationshipType.SS; break;
                    case "PR_FF": relationshipType = RelationshipType.FF; break;
                    case "PR_SF": relationshipType = RelationshipType.SF; break;
                    default: throw new Exception("unknown pred_type " + parseString(field("pred_type")));
                }
                // Both ids are known to be ValueSome here because of the check above, so .Value
                // cannot fail.
                relationships.Add(new Relationship(predecessorId.Value, successorId.Value, relationshipType, lagToMinutes.Invoke(parseDouble(field("lag_hr_cnt")))));
            }

            return new Schedule(info, startToStartLagMode, lagCalendarMode, progressedSchedulingMode, calendars.ToArray(), baseCalendarIds.ToArray(),
                sortedWbsNodes, activities.ToArray(), relationships.ToArray());
        }

        /// <summary>
        /// An empty type means no constraint, and CS_ALAP ignores the date. Every other known type
        /// reads date.Value, so a dated type with a ValueNone date throws. Example: "CS_MEOB" with
        /// date d gives LateDate(Choice2Of2 d).
        /// </summary>
        internal static FSharpValueOption<ActivityConstraint> parseConstraint(string constraintType, FSharpValueOption<DateTime> date)
        {
            switch (constraintType)
            {
                case "": return FSharpValueOption<ActivityConstraint>.ValueNone;
                case "CS_ALAP": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.AsLateAsPossible);
                case "CS_MSO": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewStartOn(date.Value));
                case "CS_MEO": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewFinishOn(date.Value));
                case "CS_MANDSTART": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewMandatoryStart(date.Value));
                case "CS_MANDFIN": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewMandatoryFinish(date.Value));
                case "CS_MSOA": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(date.Value)));
                case "CS_MEOA": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice2Of2(date.Value)));
                case "CS_MSOB": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewLateDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(date.Value)));
                case "CS_MEOB": return FSharpValueOption<ActivityConstraint>.NewValueSome(ActivityConstraint.NewLateDate(FSharpChoice<DateTime, DateTime>.NewChoice2Of2(date.Value)));
                default: throw new Exception("unknown constraint type " + constraintType);
            }
        }

        /// <summary>
        /// Parses clndr_data as nested nodes of the form (c||name(attributes)( children )), where c
        /// is any one character and two closing parentheses end a node. Nodes at depth 1 name
        /// sections. Under DaysOfWeek, depth 2 nodes are days numbered from 1; under Exceptions,
        /// they are dates with a d attribute. Depth 3 nodes in either section carry s and f times
        /// forming one WorkShift, and other sections are walked but ignored.
        /// </summary>
        internal static ValueTuple<WorkShift[][], CalendarException[]> parseCalendarData(string data)
        {
            var text = new StringBuilder();
            foreach (char c in data)
            {
                // Spaces, line breaks and DEL characters are removed first, so the offsets below
                // can assume nothing sits between tokens.
                if (c != ' ' && c != '\r' && c != '\n' && c != '\x7F')
                {
                    text.Append(c);
                }
            }
            string s = text.ToString();
            var weekDays = new List<WorkShift>[7];
            var exceptions = new List<ValueTuple<DateTime, List<WorkShift>>>();
            string section = null;
            List<WorkShift> shifts = null;
            int depth = 0;
            int pos = 0;
            while (pos < s.Length)
            {
                // Two closing parentheses end the current node. A lone ')' falls through and fails
                // the test below, and a ')' as the very last character makes s[pos + 1] throw.
                if (s[pos] == ')' && s[pos + 1] == ')')
                {
                    depth--;
                    pos += 2;
                    continue;
                }
                if (s[pos] != '(' || string.CompareOrdinal(s, pos + 2, "||", 0, 2) != 0)
                {
                    throw new FormatException("unexpected character at " + pos);
                }
                // Example: for "(0||1(s|8:00|f|17:00)())" at pos 0, attributesStart is 6 and
                // attributesEnd is 20. The name is s.Substring(4, 1) = "1", the attributes are [s,
                // 8:00, f, 17:00], and pos moves to 22, where "))" closes the node.
                int attributesStart = s.IndexOf('(', pos + 4) + 1;
                int attributesEnd = s.IndexOf(')', attributesStart);
                if (s[attributesEnd + 1] != '(')
                {
                    throw new FormatException("children missing at " + attributesEnd);
                }
                string name = s.Substring(pos + 4, attributesStart - pos - 5);
                string[] attributes = s.Substring(attributesStart, attributesEnd - attributesStart).Split('|');
                // Returns the entry after key, so keys and values must alternate. A missing key
                // gives IndexOf -1 and therefore returns the first entry.
                string attribute(string key) => attributes[Array.IndexOf(attributes, key) + 1];
                if (depth == 1)
                {
                    section = name;
                }
                else if (depth == 2 && section == "DaysOfWeek")
                {
                    // Day names 1 to 7 fill slots 0 to 6. A repeated day replaces its earlier
                    // list, and a number outside that range throws.
                    shifts = weekDays[int.Parse(name, CultureInfo.InvariantCulture) - 1] = new List<WorkShift>();
                }
                else if (depth == 2 && section == "Exceptions")
                {
                    shifts = new List<WorkShift>();
                    // The shift list is registered with its date before the node's children are
                    // read, and the depth 3 nodes then add to this same list.
                    exceptions.Add((exceptionDayBaseDate.AddDays(int.Parse(attribute("d"), CultureInfo.InvariantCulture)), shifts));
                }
                else if (depth == 3 && (section == "DaysOfWeek" || section == "Exceptions"))
                {
                    int finish = UtilFs.DateTime.toIntMinute(DateTime.ParseExact(attribute("f"), "H:mm", CultureInfo.InvariantCulture));
                    // A finish of 0 becomes 1440, so a shift running to midnight ends after it
                    // starts. For example, s 22:00 and f 0:00 give 1320 to 1440.
                    shifts.Add(new WorkShift(UtilFs.DateTime.toIntMinute(DateTime.ParseExact(attribute("s"), "H:mm", CultureInfo.InvariantCulture)), finish == 0 ? 1440 : finish));
                }
                // Every opened node raises depth, leaves included; the node's closing "))" lowers
                // it again.
                depth++;
                pos = attributesEnd + 2;
            }
            // A nonzero depth means the text ended with nodes still open.
            if (depth != 0)
            {
                throw new FormatException("unbalanced calendar data");
            }
            // Days never listed stay null in weekDays and map to null here, before the
            // isMissingWeekDay check.
            WorkShift[][] days = ArrayModule.Map(FSharpFunc<List<WorkShift>, WorkShift[]>.FromConverter(day => day?.ToArray()), weekDays);
            if (ArrayModule.Exists(new isMissingWeekDay(), days))
            {
                throw new FormatException("a day of the week is missing from DaysOfWeek");
            }
            CalendarException[] calendarExceptions = ArrayModule.Map(FSharpFunc<ValueTuple<DateTime, List<WorkShift>>, CalendarException>.FromConverter(e => new CalendarException(e.Item1, e.Item2.ToArray())), exceptions.ToArray());
            // Exceptions are sorted by the byExceptionDay key, so the returned order need not
            // match their order in the text.
            ArrayModule.SortInPlaceBy(new byExceptionDay(), calendarExceptions);
            return (days, calendarExceptions);
        }
    }
}
