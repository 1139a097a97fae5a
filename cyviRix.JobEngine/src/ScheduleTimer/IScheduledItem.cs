/*
 * Defines the schedule interval kinds and the contract for items that set and report their next
 * run time.
 */
using System;

namespace cyviRix.JobEngine.ScheduleTimer
{
    public enum EventTimeInterval { Seconds = 1, Minutes = 2, Hourly = 3, Daily = 4, Weekly = 5, Monthly = 6, RunOnce = 7 }

    public interface IScheduledItem
    {
        void SetNextRunTime();
        DateTime NextRunTime();
        EventTimeInterval TimeInterval();
    }
}
