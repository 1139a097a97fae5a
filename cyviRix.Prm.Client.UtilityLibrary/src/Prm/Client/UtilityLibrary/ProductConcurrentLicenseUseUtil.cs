using System;
using cyviRix.FrameworkBO.Util;
using System.Windows.Forms;
using cyviRix.Framework.Service;
using cyviRix.Framework.Context;

namespace Prm.Client.UtilityLibrary
{
    /// <summary>
    /// Holds one concurrent licence seat on the server and keeps it alive with a timer until
    /// disposed.
    /// </summary>
    public class ProductConcurrentLicenseUseUtil : IDisposable
    {
        private string productCode;
        private PRMServerContext prmServerContext;
        private Guid productConcurrentLicenseUseUid;
        private Guid applicationInstanceUid;
        private Guid userUid;
        private Timer updateTimer;

        public ProductConcurrentLicenseUseUtil(string productCode, PRMServerContext prmServerContext, Guid applicationInstanceUid, Guid userUid)
        {
            this.productCode = productCode;
            this.prmServerContext = prmServerContext;
            this.userUid = userUid;
            this.applicationInstanceUid = applicationInstanceUid;
            // A Windows Forms timer, so ticks run on the UI thread that created it and need a
            // message loop.
            updateTimer = new Timer();
            productConcurrentLicenseUseUid = Guid.Empty;
        }

        public ProductConcurrentLicenseUseService.LicenseStatus RegisterLicenseUse()
        {
            LicenseUseResponseObject responseObject = SyncTaskManagerClient.StartSyncTaskWithMethod<LicenseUseResponseObject>(prmServerContext, typeof(ProductConcurrentLicenseUseService), "RegisterLicenseUse", userUid, Environment.MachineName, productCode, applicationInstanceUid);

            // The seat id and the keep-alive timer are only set up when the server permits the
            // licence.
            if (responseObject.LicenseStatus == ProductConcurrentLicenseUseService.LicenseStatus.LicensePermitted)
            {
                productConcurrentLicenseUseUid = responseObject.LicenseUid;
                SetupUpdateTimer();
            }
            return responseObject.LicenseStatus;
        }

        private void SetupUpdateTimer()
        {
            updateTimer.Tick += new EventHandler(UpdateLicenseUse);
            // Interval is in milliseconds: 100000 ms is 100 seconds between keep-alive calls.
            updateTimer.Interval = 100000;
            updateTimer.Start();

        }

        public void UpdateLicenseUse(object sender, EventArgs e)
        {
            SyncTaskManagerClient.StartSyncTaskWithMethod<bool>(prmServerContext, typeof(ProductConcurrentLicenseUseService), "UpdateLicenseUse", productConcurrentLicenseUseUid);
        }

        /// <summary>
        /// Releases the seat on the server; when registration was not permitted, the id sent is
        /// Guid.Empty.
        /// </summary>
        public void Dispose()
        {
            updateTimer.Stop();
            updateTimer.Dispose();
            SyncTaskManagerClient.StartSyncTaskWithMethod<bool>(prmServerContext, typeof(ProductConcurrentLicenseUseService), "DisposeLicenseUse", productConcurrentLicenseUseUid);
        }
    }
}
