/*
 * Read-only identity of the current user: user, provider, center and signature Guids, the login,
 * and a cache-user flag.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IPRMUserContext
    {
        Guid UserGuid { get; }
        Guid ProviderGuid { get; }
        Guid ClinicCenterUid { get; }
        Guid ProviderSignatureGuid { get; }
        Guid PatientCenterGuid { get; }
        string Login { get; }
        bool IsCacheUser { get; }
    }
}
