/*
 * Holds an action's outcome with success and cancel flags, a short summary and longer details.
 */
namespace cyviRix.Framework.Interfaces
{
    public class ActionResultWithDetails
    {
        public bool IsSuccess { get; set; }
        public bool IsCanceled { get; set; }
        public string Summary { get; set; }
        public string Details { get; set; }
    }
}
