/*
 * Supplies host and user names and an authentication check for locking.
 */
namespace cyviRix.Framework.Interfaces
{
    public interface ILockManagerHelper
    {
        void VerifyAuthenticated();
        string HostName { get; }
        string UserName { get; }
    }
}
