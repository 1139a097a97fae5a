/*
 * Callback signature for handlers that receive a sender and ReportEventArgs.
 */
namespace cyviRix.JobEngine.ScheduleTimer
{
    public delegate void ReportEventHandler(object sender, ReportEventArgs e);
}
