/*
 * Supplies argument values for reflected parameters by position and reports success through a
 * bool.
 */
using System.Reflection;

namespace cyviRix.JobEngine.ScheduleTimer
{
    public interface IParameterSetter
    {
        void reset();
        bool GetParameterValue(ParameterInfo pi, int ParameterLoc, ref object parameter);
    }
}
