/*
 * Callback signature for handlers that receive a sender and ScheduledEventArgs.
 */
namespace cyviRix.JobEngine.ScheduleTimer
{
    public delegate void ScheduledEventHandler(object sender, ScheduledEventArgs e);
}
