/*
 * Carries an action's outcome: success and cancel flags plus a result message.
 */
namespace cyviRix.Framework.Interfaces
{
    public class ActionResult
    {
        public bool IsSuccess { get; set; }
        public bool IsCanceled { get; set; }
        public string ResultMessage { get; set; }
    }
}
