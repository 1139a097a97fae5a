using System;
using System.Security.Cryptography.X509Certificates;
using cyviRix.Framework.Interfaces;
using cyviRix.FrameworkBO.Util;

namespace ApplicationServer.Interfaces.Util
{
    /// <summary>
    /// The client certificate the server shows partners reached through Corepoint (missing application-server class,
    /// written from its caller): a PKCS#12 file, Base64, in the active product parameter "CorepointClientCertificate".
    /// </summary>
    public class CorepointCertificateUtil
    {
        private readonly IDBContext _dbContext;

        public CorepointCertificateUtil(IDBContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// The certificate, or null when none is configured.
        /// </summary>
        public X509Certificate2 GetClientCertificate()
        {
            string certificate = GeneralUtil.GetConstantValue<string>(_dbContext, "CorepointClientCertificate", null, false);
            return certificate == null ? null : new X509Certificate2(Convert.FromBase64String(certificate));
        }
    }
}
