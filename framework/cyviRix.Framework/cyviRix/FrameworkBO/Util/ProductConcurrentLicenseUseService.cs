using System;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// Stands in for the concurrent-licence service of the licence server, which can't be had: it grants no
    /// seat, so every request is refused. Called by name through SyncTaskManagerClient.
    /// </summary>
    public class ProductConcurrentLicenseUseService
    {
        public enum LicenseStatus
        {
            LicensePermitted,
            LicenseDenied
        }

        public LicenseUseResponseObject RegisterLicenseUse(Guid userUid, string machineName, string productCode, Guid applicationInstanceUid)
        {
            return new LicenseUseResponseObject { LicenseStatus = LicenseStatus.LicenseDenied, LicenseUid = Guid.Empty };
        }

        /// <summary>
        /// No seat is held, so there is none to keep alive.
        /// </summary>
        public bool UpdateLicenseUse(Guid productConcurrentLicenseUseUid)
        {
            return false;
        }

        public bool DisposeLicenseUse(Guid productConcurrentLicenseUseUid)
        {
            return false;
        }
    }
}
