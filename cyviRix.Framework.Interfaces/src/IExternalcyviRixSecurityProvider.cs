/*
 * Contract for an external logon source: Logon takes credentials by ref so the provider can update
 * them, plus directory search and password age queries.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IExternalcyviRixSecurityProvider
    {
        bool Logon(ref UserCredentials creds);

        void Logoff();

        UserDirectoryEntry[] cyviRixDirectorySearch(UserDirectoryEntry searchParms);

        int GetPasswordExpiration(string domain, string userName);

        DateTime GetPasswordLastChanged(string domain, string userName);
    }
}
