using System;
using cyviRix.JobEngine.ScheduleTimer;
using Xunit;

namespace cyviRix.Tests.JobEngine
{
    /// <summary>
    /// Next-run calculation for each interval kind.
    /// </summary>
    public class ScheduledTimeTests
    {
        [Fact]
        public void NextRunFollowsTheIntervalKind()
        {
            DateTime today = DateTime.Today;

            // The interval value is hour, minute and second.
            var daily = new ScheduledTime("Daily", "23,59,0", false);
            Assert.Equal(today.AddHours(23).AddMinutes(59), daily.NextRunTime());
            // Each SetNextRunTime moves a daily schedule forward by one day.
            daily.SetNextRunTime();
            Assert.Equal(today.AddDays(1).AddHours(23).AddMinutes(59), daily.NextRunTime());

            // Interval names are accepted in any case. Day 1 lands on the first of next month at
            // midnight.
            var monthly = new ScheduledTime("monthly", "1,0,0", false);
            Assert.Equal(new DateTime(today.Year, today.Month, 1).AddMonths(1), monthly.NextRunTime());

            var start = new DateTime(2030, 1, 2, 3, 4, 5);
            var once = new ScheduledTime(start, "RunOnce", "", false);
            // A run-once schedule keeps its start time when advanced.
            once.SetNextRunTime();
            Assert.Equal(start, once.NextRunTime());
            Assert.Equal(EventTimeInterval.RunOnce, once.TimeInterval());

            // With the last argument true, the first run is due now, even though the start lies in
            // the future.
            var now = new ScheduledTime(start, "Seconds", "5", true);
            Assert.True(now.NextRunTime() <= DateTime.Now);
        }

        [Fact]
        public void WeeklyRunsOnTheNextFlaggedDay()
        {
            // Only Wednesday flagged (Sun, Mon, Tue, Wed, ...): the next run is a Wednesday at 06:15.
            var weekly = new ScheduledTime("Weekly", "6,15,0,0,0,1,0,0,0", false);
            Assert.Equal(DayOfWeek.Wednesday, weekly.NextRunTime().DayOfWeek);
            Assert.Equal(new TimeSpan(6, 15, 0), weekly.NextRunTime().TimeOfDay);
            Assert.True(weekly.NextRunTime() > DateTime.Now && weekly.NextRunTime() <= DateTime.Now.AddDays(7));
        }

        [Fact]
        public void UnknownIntervalIsRefused()
        {
            // A name that is not an interval kind throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new ScheduledTime("Fortnightly", "1", false));
        }
    }
}
