/*
 * Exercises TimeRange, Util.HaveOverlap and ScheduleController.GetRemains on whole-hour times,
 * where At offsets a fixed midnight by the given hours. Range builds a TimeRange from two such
 * hours, and Show and Remains turn results into hour pairs like 8-9,10-12 so each case is a single
 * string compare. Substract always cuts from 8-12 and puts in front whether anything is left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraLix.CommonLibrary;
using Xunit;

namespace LanraLix.Tests
{
    public class TimeRangeTests
    {
        private static DateTime At(int hour)
        {
            return new DateTime(2024, 3, 1).AddHours(hour);
        }

        private static TimeRange Range(int start, int end)
        {
            return new TimeRange(At(start), At(end));
        }

        private static string Show(IEnumerable<TimeRange> ranges)
        {
            return string.Join(",", ranges.Select(r => r.StartTime.Hour + "-" + r.EndTime.Hour));
        }

        private static string Substract(int start, int end)
        {
            List<TimeRange> results;
            // Returns whether part of 8-12 remains; results receives the leftover pieces.
            bool left = Range(8, 12).Substract(At(start), At(end), out results);
            return left + ":" + Show(results);
        }

        [Fact]
        public void OverlapContainsAndCombine()
        {
            TimeRange morning = Range(8, 12);
            Assert.True(morning.IsOverlapped(Range(11, 13)));
            // Ranges that only meet at 12 don't overlap here, whereas CheckTimeRangeOverLap and
            // HaveOverlap count 8-9 and 9-10 as overlapping.
            Assert.False(morning.IsOverlapped(Range(12, 13)));
            Assert.True(morning.Contains(At(8), At(12)));
            Assert.False(morning.Contains(Range(7, 9)));
            // Returns 1 because 8-12 lasts 4 hours and 1-2 lasts one.
            Assert.Equal(1, morning.CompareLength(At(1), At(2)));
            Assert.Equal("True:8-9,10-12", Substract(9, 10));
            // 8-9 and 9-10 touch and merge into 8-10, while 11-12 stays apart; the asserted order
            // has 11-12 first, so the output is not sorted by start.
            Assert.Equal("11-12,8-10", Show(TimeRange.CombineTimeRanges(new[] { Range(9, 10), Range(11, 12), Range(8, 9) })));
            Assert.True(TimeRange.CheckTimeRangeOverLap(At(8), At(9), At(9), At(10)));
            Assert.True(Util.HaveOverlap(At(8), At(9), At(9), At(10)));
            Assert.False(Util.HaveOverlap(At(8), At(9), At(10), At(11)));
        }

        [Fact]
        public void SubstractCases()
        {
            // A cut over one edge leaves a single piece: 7-9 trims the start to 9, and 11-13 trims
            // the end to 11.
            Assert.Equal("True:9-12", Substract(7, 9));
            Assert.Equal("True:8-11", Substract(11, 13));
            Assert.Equal("True:10-12", Substract(8, 10));
            Assert.Equal("True:8-10", Substract(10, 12));
            Assert.Equal("True:8-10", Substract(10, 14));
            Assert.Equal("True:9-12", Substract(5, 9));
            Assert.Equal("True:8-11", Substract(11, 16));
            // Cuts that cover all of 8-12 leave nothing and return False.
            Assert.Equal("False:", Substract(8, 12));
            Assert.Equal("False:", Substract(7, 13));
            Assert.Equal("False:", Substract(12, 14));
        }

        [Fact]
        public void CombineMergesTouchingAndNestedRanges()
        {
            // Unsorted input still chains: 8-10 and 9-11 overlap into 8-11, which then touches
            // 11-12, giving 8-12.
            Assert.Equal("8-12", Show(TimeRange.CombineTimeRanges(new[] { Range(11, 12), Range(8, 10), Range(9, 11) })));
            Assert.Equal("8-12", Show(TimeRange.CombineTimeRanges(new[] { Range(8, 12), Range(9, 10) })));
            // Null input gives an empty collection rather than null.
            Assert.Empty(TimeRange.CombineTimeRanges(null));
        }

        [Fact]
        public void OrderIsChecked()
        {
            Assert.Throws<ArgumentException>(() => Range(9, 8));
            // Each update is checked against the other end, so the end can't move before the start
            // or the start past the end.
            Assert.StartsWith("Invalid new end time", Assert.Throws<ArgumentException>(() => Range(8, 9).UpdateEndTime(At(7))).Message);
            Assert.StartsWith("Invalid new start time", Assert.Throws<ArgumentException>(() => Range(8, 9).UpdateStartTime(At(10))).Message);
            Assert.Throws<ArgumentException>(() => TimeRange.CheckTimeRangeOverLap(At(9), At(8), At(1), At(2)));
            // Containment counts as overlap; ranges with a gap between them don't.
            Assert.True(TimeRange.CheckTimeRangeOverLap(At(7), At(13), At(8), At(12)));
            Assert.False(TimeRange.CheckTimeRangeOverLap(At(7), At(8), At(9), At(12)));
        }

        private static string Remains(params int[] booked)
        {
            // Two free blocks with a gap from 12 to 14 that bookings may span.
            List<ScheduleTime> free = new List<ScheduleTime> { new ScheduleTime(At(8), At(12)), new ScheduleTime(At(14), At(18)) };
            List<ScheduleTime> bookings = new List<ScheduleTime>();
            for (int i = 0; i < booked.Length; i += 2)
                bookings.Add(new ScheduleTime(At(booked[i]), At(booked[i + 1])));
            return string.Join(",", ScheduleController.GetRemains(free, bookings).Select(s => s.StartDate.Hour + "-" + s.EndDate.Hour));
        }

        [Fact]
        public void FreeScheduleLosesWhatIsBooked()
        {
            Assert.Equal("8-9,10-12,14-18", Remains(9, 10));
            Assert.Equal("9-12,14-16", Remains(7, 9, 16, 19));
            // A booking that only touches both blocks at 12 and 14 removes nothing.
            Assert.Equal("8-12,14-18", Remains(12, 14));
            // One booking across the gap trims both blocks, keeping 8-9 and 17-18.
            Assert.Equal("8-9,17-18", Remains(9, 17));
            Assert.Equal("14-18", Remains(7, 12));
            Assert.Equal("8-9,10-11,14-18", Remains(9, 10, 11, 12));
            Assert.Equal("8-12,14-18", Remains());
            // An empty free list with null bookings returns null, while an empty bookings list
            // returns the free blocks unchanged.
            Assert.Null(ScheduleController.GetRemains(new List<ScheduleTime>(), null));
        }
    }
}
