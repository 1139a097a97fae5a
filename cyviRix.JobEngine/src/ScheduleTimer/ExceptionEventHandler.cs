/*
 * Callback signature for handlers that receive a sender and ExceptionEventArgs.
 */
namespace cyviRix.JobEngine.ScheduleTimer
{
    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs Args);
}
