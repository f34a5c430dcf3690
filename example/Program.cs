/*
 * A console program that lists the projects in the XER file named by the first argument, then
 * parses and summarizes each project's schedule. If the project list cannot be read, it prints the
 * error case's type name and exits with code 1. If one schedule fails, it prints that schedule's
 * error and moves on to the next project. Every schedule is parsed with calculated fields and full
 * calendar data.
 */
using System;
using Primavera;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var projects = XerParser.ParseProjectInfos(args[0]);
            if (projects.IsError)
            {
                Console.WriteLine("error: " + projects.ErrorValue.GetType().Name);
                return 1;
            }
            var options = new XerParser.Options(true, XerParser.CalendarMode.FullCalendarData);
            foreach (ProjectInfo info in projects.ResultValue)
            {
                Console.WriteLine(info.ProjId + " (" + info.ProjName + ")");
                var result = XerParser.ParseSchedule(options, info);
                if (result.IsError)
                {
                    Console.WriteLine("  error: " + result.ErrorValue.GetType().Name);
                    continue;
                }
                Schedule schedule = result.ResultValue.Schedule;
                Console.WriteLine("  calendars: " + schedule.Calendars.Length + ", WBS nodes: " + schedule.WbsNodes.Length
                    + ", activities: " + schedule.Activities.Length + ", links: " + schedule.Relationships.Length);
                // Prefixes every line of the multi-line stats text with two spaces, so all of it
                // nests under the project line.
                Console.WriteLine("  " + result.ResultValue.AdvancedFeatureStats.ToString().Replace("\n", "\n  "));
            }
            return 0;
        }
    }
}
