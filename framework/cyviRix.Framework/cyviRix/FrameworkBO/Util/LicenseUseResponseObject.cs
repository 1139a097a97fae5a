using System;

namespace cyviRix.FrameworkBO.Util
{
    /// <summary>
    /// The licence server's answer to a seat request (missing framework class, written from its callers).
    /// </summary>
    [Serializable]
    public class LicenseUseResponseObject
    {
        public ProductConcurrentLicenseUseService.LicenseStatus LicenseStatus { get; set; }

        public Guid LicenseUid { get; set; }
    }
}
