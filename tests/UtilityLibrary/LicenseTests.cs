using System;
using cyviRix.Framework.Context;
using cyviRix.FrameworkBO.Util;
using Prm.Client.UtilityLibrary;
using Xunit;

namespace cyviRix.Tests.UtilityLibrary
{
    /// <summary>
    /// Concurrent license checks against the license service.
    /// </summary>
    public class LicenseTests
    {
        [Fact]
        public void LicenceServerRefusesTheConcurrentSeat()
        {
            // On localhost with port 0, registering the seat is expected to return LicenseDenied,
            // not throw.
            PRMServerContext server = new PRMServerContext("localhost", 0, DBContext.FromSettings());
            using (ProductConcurrentLicenseUseUtil seat = new ProductConcurrentLicenseUseUtil("PRM", server, Guid.NewGuid(), Guid.NewGuid()))
            {
                Assert.Equal(ProductConcurrentLicenseUseService.LicenseStatus.LicenseDenied, seat.RegisterLicenseUse());
            }
        }
    }
}
