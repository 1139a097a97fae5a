/*
 * Contract for filtering an untyped ArrayList against a start and an end time.
 */
using System;
using System.Collections;

namespace cyviRix.JobEngine.ScheduleTimer
{
    public interface IResultFilter
    {
        void FilterResultsInInterval(DateTime Start, DateTime End, ArrayList List);
    }
}
