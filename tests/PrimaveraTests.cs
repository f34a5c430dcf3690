/*
 * These are xUnit tests for the Primavera XER parser, run against a sample file placed beside the
 * test binaries. Helpers look up one project's info by id and parse its schedule with chosen
 * options. Another helper writes an edited temporary copy of the sample, so a test can drop or
 * vary a single field. The remaining tests check equality, hashing and ordering of the parser's
 * value types and the numbering dictionary from Helpers.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;
using static Primavera.XerParser;

namespace Tests
{
    public class PrimaveraTests
    {
        /// <summary>
        /// Resolved against the test run's output directory, so the sample must be present in the
        /// data folder there.
        /// </summary>
        static readonly string SamplePath = Path.Combine(AppContext.BaseDirectory, "data", "sample.xer");

        /// <summary>
        /// Reads the project list from the sample, or from an edited copy when a path is given, and
        /// returns the one project with this id; Single throws if no project or several projects
        /// match.
        /// </summary>
        static ProjectInfo Info(string projId, string path = null) =>
            ParseProjectInfos(path ?? SamplePath).ResultValue.Single(info => info.ProjId == projId);

        /// <summary>
        /// CalendarMode is not a compile-time constant, so it cannot be a default parameter value;
        /// null stands in and is replaced with basic calendar data.
        /// </summary>
        static Output Parse(ProjectInfo info, bool calculatedFields = false, CalendarMode calendarMode = null) =>
            ParseSchedule(new Options(calculatedFields, calendarMode ?? CalendarMode.BasicCalendarData), info).ResultValue;

        /// <summary>
        /// Writes the sample, with every occurrence of oldText replaced, to a new uniquely named
        /// temp file and returns its path. Latin-1 is used for both the read and the write, so each
        /// byte maps to one char and non-ASCII bytes round-trip unchanged.
        /// </summary>
        static string SampleWith(string oldText, string newText)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xer");
            File.WriteAllText(path, File.ReadAllText(SamplePath, System.Text.Encoding.Latin1).Replace(oldText, newText), System.Text.Encoding.Latin1);
            return path;
        }

        /// <summary>
        /// Shorthand for an F# value-option Some, used to build expected values for the voption
        /// fields.
        /// </summary>
        static FSharpValueOption<T> Some<T>(T value) => FSharpValueOption<T>.NewValueSome(value);

        /// <summary>
        /// All sample dates fall in 2026, so tests give only month, day and hour.
        /// </summary>
        static DateTime At(int month, int day, int hour = 0) => new DateTime(2026, month, day, hour, 0, 0);

        [Fact]
        public void ParseProjectInfosListsProjectsWithTheirNames()
        {
            var infos = ParseProjectInfos(SamplePath).ResultValue;
            Assert.Equal(new[] { "ALPHA", "BETA" }, infos.Select(info => info.ProjId));
            var alpha = infos[0];
            // The info keeps the path it was read from; ParseSchedule later reopens that same
            // file.
            Assert.Equal((100, SamplePath, "Alpha Plant", true), (alpha.XerId, alpha.Path, alpha.ProjName, alpha.IsActivityIdBased));
            Assert.Equal((At(1, 12, 8), At(1, 7, 8), Some(new DateTime(2026, 3, 6, 17, 0, 0)), At(1, 4)), (alpha.DataDate, alpha.StartDate, alpha.EndDate, alpha.WeekStart));
            // The en dash in BETA's name checks that non-ASCII text survives decoding, and BETA's
            // missing end date comes back as ValueNone.
            Assert.Equal(("Beta \u2013 Phase One", false, FSharpValueOption<DateTime>.ValueNone), (infos[1].ProjName, infos[1].IsActivityIdBased, infos[1].EndDate));
        }

        [Fact]
        public void MissingFileAndMissingColumnAreReportedAsErrors()
        {
            var missing = Path.Combine(Path.GetTempPath(), "missing.xer");
            Assert.True(ParseProjectInfos(missing).ErrorValue.IsFileNotFound);
            // This info points at a file that does not exist, which shows that ParseSchedule
            // rereads info.Path and reports a missing file as FileNotFound.
            var moved = new ProjectInfo(100, missing, "ALPHA", "", true, At(1, 1), At(1, 1), FSharpValueOption<DateTime>.ValueNone, At(1, 1));
            Assert.True(ParseSchedule(new Options(false, CalendarMode.NoCalendarData), moved).ErrorValue.IsFileNotFound);

            // Renaming a header column makes a required field absent; the result is the Unknown
            // case, whose item's Message names both the field and the table.
            var noName = ParseProjectInfos(SampleWith("\tproj_short_name\t", "\tshort_name\t")).ErrorValue;
            Assert.Equal("proj_short_name field missing from PROJECT fields line", ((ParseProjectInfosError.Unknown)noName).Item.Message);
            var noCode = ParseSchedule(new Options(false, CalendarMode.NoCalendarData), Info("ALPHA", SampleWith("\ttask_code\t", "\tcode\t"))).ErrorValue;
            Assert.Equal("task_code field missing from TASK fields line", ((ParseScheduleError.Unknown)noCode).Item.Message);
        }

        [Fact]
        public void ParseScheduleReadsCalendarsWbsActivitiesAndLinksOfOneProject()
        {
            // Parse uses basic calendar data and no calculated fields. Calendars therefore have
            // names, types and conversion factors but no week days or exceptions, and early dates
            // and float stay ValueNone.
            var output = Parse(Info("ALPHA"));
            var schedule = output.Schedule;
            Assert.Equal((StartToStartLagMode.EarlyStart, LagCalendarMode.PredActivity, ProgressedSchedulingMode.RetainedLogic),
                (schedule.StartToStartLagMode, schedule.LagCalendarMode, schedule.ProgressedSchedulingMode));
            // BaseCalendarId is a voption: the base calendar has none, while the project and
            // resource calendars point at index 0.
            Assert.Equal(new[] { "Standard 5 Day/Base/ValueNone", "Alpha 24 Hour/Project/0", "Crane/Resource/0" },
                schedule.Calendars.Select(c => c.Name + "/" + c.CalendarType + "/" + c.BaseCalendarId));
            Assert.Equal(new TimeConversionFactors(24, 168, double.NaN, double.NaN), schedule.Calendars[2].ConversionFactors);
            Assert.Empty(schedule.Calendars[0].WeekDays);
            Assert.Empty(schedule.Calendars[0].Exceptions);
            Assert.Equal(new[] { 0, 0 }, schedule.BaseCalendarIds);
            // WBS ids are indices in file order, and forward references resolve: A.1.1 (id 1)
            // points to A.1, which only appears later as id 2.
            Assert.Equal(new[] { "0 ALPHA ValueNone", "1 A.1.1 2", "2 A.1 0", "3 A.2 0" },
                schedule.WbsNodes.Select(n => n.Id + " " + n.ShortName + " " + n.ParentId));

            Assert.Equal(7, schedule.Activities.Length);
            var excavate = schedule.Activities[1];
            // Id is the activity's position in the array, while XerId keeps the task id from the
            // file.
            Assert.Equal((1, 5002, "A1010", "Excavate", 1, 1), (excavate.Id, excavate.XerId, excavate.Code, excavate.Name, excavate.WbsId, excavate.CalendarId));
            Assert.Equal((ActivityType.TaskDependent, PercentCompleteType.Duration, 2400, 990, Some(At(1, 8, 8)), FSharpValueOption<DateTime>.ValueNone),
                (excavate.ActivityType, excavate.PercentCompleteType, excavate.OriginalDuration, excavate.RemainingDuration, excavate.ActualStart, excavate.ActualFinish));
            Assert.Equal(new[] { ActivityType.StartMilestone, ActivityType.TaskDependent, ActivityType.TaskDependent, ActivityType.ResourceDependent,
                ActivityType.LevelOfEffort, ActivityType.WBSSummary, ActivityType.FinishMilestone }, schedule.Activities.Select(a => a.ActivityType));
            Assert.Equal(new[] { PercentCompleteType.Physical, PercentCompleteType.Units }, schedule.Activities.Skip(2).Take(2).Select(a => a.PercentCompleteType));
            Assert.True(excavate.EarlyStart.IsNone && excavate.TotalFloat.IsNone);

            // Relationships refer to activities by array index, and lags are signed, as the -240
            // on the finish-to-finish link shows.
            Assert.Equal(new[] { "0>1 FS 0", "1>2 SS 480", "2>6 FF -240", "3>6 SF 90" },
                schedule.Relationships.Select(r => r.PredecessorId + ">" + r.SuccessorId + " " + r.RelationshipType + " " + r.Lag));
            // The three flags are false because ALPHA uses the standard modes asserted above.
            Assert.Equal(new AdvancedScheduleFeatureStats(1, 2, 1, false, false, false), output.AdvancedFeatureStats);
        }

        /// <summary>
        /// A first column of Y gives EarlyStart and N gives ActualStart. The next two columns give
        /// RetainedLogic for Y Y, ActualDates for N N and ProgressOverride for N Y. The last column
        /// names the lag calendar.
        /// </summary>
        [Theory]
        [InlineData("N\tN\tY\trcal_24Hour", StartToStartLagMode.ActualStart, ProgressedSchedulingMode.ProgressOverride, LagCalendarMode.TwentyFourHour)]
        [InlineData("Y\tN\tN\trcal_Successor", StartToStartLagMode.EarlyStart, ProgressedSchedulingMode.ActualDates, LagCalendarMode.SuccActivity)]
        [InlineData("Y\tY\tY\trcal_ProjDefault", StartToStartLagMode.EarlyStart, ProgressedSchedulingMode.RetainedLogic, LagCalendarMode.ProjectDefault)]
        public void ScheduleOptionsMapToModesAndNonstandardFlags(string row, StartToStartLagMode lagMode, ProgressedSchedulingMode progressedMode, LagCalendarMode calendarMode)
        {
            // The search text is BETA's options row as it appears in the sample, so only that row
            // is rewritten.
            var output = Parse(Info("BETA", SampleWith("2\t200\tN\tN\tY\trcal_24Hour", "2\t200\t" + row)));
            Assert.Equal((lagMode, calendarMode, progressedMode), (output.Schedule.StartToStartLagMode, output.Schedule.LagCalendarMode, output.Schedule.ProgressedSchedulingMode));
            var stats = output.AdvancedFeatureStats;
            // Each nonstandard flag is expected to be exactly "this mode differs from
            // RetainedLogic, EarlyStart or PredActivity".
            Assert.Equal((progressedMode != ProgressedSchedulingMode.RetainedLogic, lagMode != StartToStartLagMode.EarlyStart, calendarMode != LagCalendarMode.PredActivity),
                (stats.UsesNonstandardProgressedSchedulingMode, stats.UsesNonstandardStartToStartLagMode, stats.UsesNonstandardLagCalendarMode));
            // BETA has a single link, so ALPHA's four links are not mixed in.
            Assert.Single(output.Schedule.Relationships);
        }

        [Fact]
        public void CalculatedFieldsAreReadOnlyWhenAskedFor()
        {
            // With calculated fields on, early and late dates and total float are read; activity 0
            // still has empty cells, which give ValueNone.
            var activities = Parse(Info("ALPHA"), calculatedFields: true).Schedule.Activities;
            var excavate = activities[1];
            Assert.Equal((Some(At(1, 12, 8)), Some(new DateTime(2026, 1, 12, 16, 30, 0)), Some(At(1, 13, 8)), Some(new DateTime(2026, 1, 13, 16, 30, 0)), Some(1440)),
                (excavate.EarlyStart, excavate.EarlyFinish, excavate.LateStart, excavate.LateFinish, excavate.TotalFloat));
            Assert.True(activities[0].EarlyStart.IsNone && activities[0].TotalFloat.IsNone);

            var culture = CultureInfo.CurrentCulture;
            // German culture uses a comma decimal separator. Editing the float cell from 24 to
            // 24.5 checks that parsing ignores the current culture: 24 gave 1440, so 24.5 must
            // give 1470, which is 60 per unit.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var commaDecimal = Parse(Info("ALPHA", SampleWith("16:30\t24\r", "16:30\t24.5\r")), calculatedFields: true).Schedule.Activities[1];
                Assert.Equal((990, Some(1470)), (commaDecimal.RemainingDuration, commaDecimal.TotalFloat));
            }
            finally
            {
                // Restores the culture even if an assertion fails, so later tests on this thread
                // are unaffected.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ConstraintsAreParsedIntoTheirCases()
        {
            var activities = Parse(Info("ALPHA")).Schedule.Activities;
            var none = FSharpValueOption<ActivityConstraint>.ValueNone;
            // Expected values are each activity's primary and secondary constraint, flattened in
            // activity order. EarlyDate and LateDate carry a choice of two dates; in this sample
            // the first choice always holds an 8:00 time and the second a 17:00 time.
            Assert.Equal(new[]
            {
                Some(ActivityConstraint.NewStartOn(At(1, 7, 8))), none,
                Some(ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(At(1, 8, 8)))),
                Some(ActivityConstraint.NewLateDate(FSharpChoice<DateTime, DateTime>.NewChoice2Of2(At(1, 20, 17)))),
                Some(ActivityConstraint.AsLateAsPossible), none,
                Some(ActivityConstraint.NewMandatoryFinish(At(1, 16, 17))), Some(ActivityConstraint.NewMandatoryStart(At(1, 16, 8))),
                Some(ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice2Of2(At(1, 16, 17)))), none,
                Some(ActivityConstraint.NewLateDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(At(1, 9, 8)))), none,
                Some(ActivityConstraint.NewFinishOn(At(3, 6, 17))), none,
            }, activities.SelectMany(a => new[] { a.PrimaryConstraint, a.SecondaryConstraint }));
        }

        [Fact]
        public void ActivityConstraintsCompareByCaseThenItem()
        {
            // Constraints compare by case first and then by the carried date, so FinishOn sorts
            // above StartOn even with an earlier date.
            var early = ActivityConstraint.NewStartOn(At(1, 1));
            var late = ActivityConstraint.NewStartOn(At(2, 1));
            Assert.Equal(ActivityConstraint.NewStartOn(At(1, 1)), early);
            Assert.Equal(ActivityConstraint.NewStartOn(At(1, 1)).GetHashCode(), early.GetHashCode());
            Assert.NotEqual(early, late);
            Assert.False(early.Equals(null));
            Assert.Equal(ActivityConstraint.AsLateAsPossible, ActivityConstraint.AsLateAsPossible);
            Assert.True(early.CompareTo(late) < 0);
            Assert.True(ActivityConstraint.NewFinishOn(At(1, 1)).CompareTo(late) > 0);
            // Within EarlyDate, the choice case decides before the date: a first-choice February
            // date still sorts below a second-choice January date.
            var startAfter = ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(At(2, 1)));
            var finishAfter = ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice2Of2(At(1, 1)));
            Assert.True(startAfter.CompareTo(finishAfter) < 0);
            // The structural interfaces give the same answers as the plain CompareTo and Equals
            // calls.
            Assert.True(((IStructuralComparable)finishAfter).CompareTo(startAfter, Comparer.Default) > 0);
            Assert.True(((IStructuralEquatable)startAfter).Equals(ActivityConstraint.NewEarlyDate(FSharpChoice<DateTime, DateTime>.NewChoice1Of2(At(2, 1))), LanguagePrimitives.GenericEqualityComparer));
        }

        [Fact]
        public void TimeConversionFactorsTreatMissingFactorsAsEqual()
        {
            // NaN never equals itself under IEEE comparison, yet factor sets with NaN in the same
            // slots compare equal and hash alike, while a number in place of a NaN makes them
            // differ.
            var factors = new TimeConversionFactors(8, 40, double.NaN, double.NaN);
            Assert.Equal(new TimeConversionFactors(8, 40, double.NaN, double.NaN), factors);
            Assert.Equal(new TimeConversionFactors(8, 40, double.NaN, double.NaN).GetHashCode(), factors.GetHashCode());
            Assert.NotEqual(new TimeConversionFactors(8, 40, 172, double.NaN), factors);
        }

        [Fact]
        public void AutoIncrementDictionaryNumbersNewKeysOnce()
        {
            // The constructor argument is the first number handed out. A repeated key returns its
            // existing number without advancing the counter, so a, b, a gives 0, 1, 0.
            var numbers = new Helpers.AutoIncrementDictionary<string>(0);
            Assert.True(numbers.LastAssignedValue.IsNone);
            Assert.Equal(new[] { 0, 1, 0 }, new[] { "a", "b", "a" }.Select(numbers.GetOrIncrement));
            Assert.Equal((2, 1, 1), (numbers.Count, numbers.LastAssignedValue.Value, numbers["b"]));
            // TryGet reports an unknown key as None, whereas the indexer throws
            // KeyNotFoundException.
            Assert.True(numbers.TryGet("c").IsNone);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => numbers["c"]);
            // The inverted array maps each number back to its key, in the order the numbers were
            // assigned.
            Assert.Equal(new[] { "a", "b" }, numbers.GetInvertedArray().rawArrayUnsafe);
            Assert.Equal(5, new Helpers.AutoIncrementDictionary<string>(5).GetOrIncrement("a"));
        }

        [Fact]
        public void FeatureStatsOrderByTheRemainingFieldsInFieldOrder()
        {
            // The first two fields are equal in all three values, so the third field decides
            // first, then the flags in declared order, with true above false.
            var suspended = new AdvancedScheduleFeatureStats(0, 0, 1, false, false, false);
            var progressed = new AdvancedScheduleFeatureStats(0, 0, 0, true, false, false);
            var lagMode = new AdvancedScheduleFeatureStats(0, 0, 0, false, true, true);
            Assert.True(suspended.CompareTo(progressed) > 0);
            Assert.True(progressed.CompareTo(lagMode) > 0);
            Assert.True(((IStructuralComparable)lagMode).CompareTo(new AdvancedScheduleFeatureStats(0, 0, 0, false, true, false), Comparer.Default) > 0);
            Assert.Equal(0, lagMode.CompareTo(new AdvancedScheduleFeatureStats(0, 0, 0, false, true, true)));
        }

        [Fact]
        public void CalendarModesDecideHowMuchOfTheCalendarsIsRead()
        {
            // Full mode adds week days and exceptions, whose shifts are minute-of-day ranges:
            // 480-720 is 8:00 to 12:00 and 0-1440 a whole day. The first and last week days have
            // no shifts, and the exception dated 1 January has none either.
            var calendars = Parse(Info("ALPHA"), calendarMode: CalendarMode.FullCalendarData).Schedule.Calendars;
            var standard = calendars[0];
            Assert.Equal(new[] { "", "480-720 780-1020", "480-720 780-1020", "480-720 780-1020", "480-720 780-1020", "480-720 780-1020", "" },
                standard.WeekDays.Select(day => string.Join(" ", day.Select(s => s.Start + "-" + s.Finish))));
            Assert.Equal(new[] { (new DateTime(2026, 1, 1), ""), (new DateTime(2026, 1, 10), "480-720") },
                standard.Exceptions.Select(e => (e.ExceptionDay, string.Join(" ", e.Shifts.Select(s => s.Start + "-" + s.Finish)))));
            Assert.All(calendars[1].WeekDays, day => Assert.Equal((0, 1440), (day.Single().Start, day.Single().Finish)));

            // Without calendar data, the calendar list and base ids are empty, but activities
            // still carry calendar ids.
            var withoutCalendars = Parse(Info("ALPHA"), calendarMode: CalendarMode.NoCalendarData).Schedule;
            Assert.Empty(withoutCalendars.Calendars);
            Assert.Empty(withoutCalendars.BaseCalendarIds);
            Assert.Equal(new[] { 0, 1, 0, 2, 0, 0, 0 }, withoutCalendars.Activities.Select(a => a.CalendarId));
        }

        [Fact]
        public void UnreadableCalendarDataNamesTheCalendar()
        {
            var lines = File.ReadAllLines(SamplePath, System.Text.Encoding.Latin1);
            var crane = lines.Single(line => line.Contains("\tCrane\t"));
            // Replaces everything in Crane's row from the first (0|| onward with calendar data
            // whose week day entry is malformed.
            var broken = SampleWith(crane, crane.Substring(0, crane.IndexOf("(0||")) + "(0||CalendarData()((0||DaysOfWeek()((0||1()()))))");
            // In full mode, this failure is reported as BadCalendarData with the calendar's name.
            var error = ParseSchedule(new Options(false, CalendarMode.FullCalendarData), Info("ALPHA", broken)).ErrorValue;
            Assert.Equal("Crane", ((ParseScheduleError.BadCalendarData)error).calendarName);
            // Parsed with the default basic mode, the same file succeeds, because week days are
            // not read at all.
            Assert.True(Parse(Info("ALPHA", broken)).Schedule.Calendars[2].WeekDays.Length == 0);
        }
    }
}
