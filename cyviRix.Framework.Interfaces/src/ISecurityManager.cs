/*
 * Session-bound WCF contract for signing users on and off. Logon takes the credentials by ref, so
 * the service can hand back an updated value. LogonMobile returns the port, SSL flag, token,
 * session id and API key through out parameters. Directory search and local-data setup each take
 * an explicit database context.
 */
using Neo.Core;
using System.ServiceModel;

namespace cyviRix.Framework.Interfaces
{
	[ServiceContract(SessionMode=SessionMode.Required)]
	public interface ISecurityManager
	{

		[OperationContract]
		[NetDataContract]
		bool Logon(ref UserCredentials userCred);

		// Start mobile version
		[OperationContract]
		[NetDataContract]
		bool LogonMobile(System.Guid userUid, string workstation, IDBContext dbContext, bool isReplicationDb,
			out int port, out bool ssl, out string jsonWebToken, out string remoteSessionId, out string mobileAPIKey);
		// End mobile

		[OperationContract]
		void Logoff();

		/// <summary>
		/// Searches by example: the search parameters use the same UserDirectoryEntry type as the
		/// returned entries.
		/// </summary>
		[OperationContract]
		[NetDataContract]
		UserDirectoryEntry[]  cyviRixDirectorySearch(IDBContext dbContext, UserDirectoryEntry searchParms);

		[OperationContract]
		string GetSessionId();

		[OperationContract]
		[NetDataContract]
		bool SetUserPRMLocalData(IDBContext dbContext, string localSID, string localLogin);
	}

}
