/*
 * Runtime settings for a server host, extending its address with job engine, startup task, proxy,
 * authentication, mobile API, license and SSL options and a database connection. The three structs
 * are plain field bags. StartUpTask pairs an aqn string with its parameter array.
 */
using System;
using System.Collections.Generic;
using Neo.Core;

namespace cyviRix.Framework.Interfaces
{
	public interface IServerRuntimeContext : IServerContext
	{
		bool EnableJobEngine { get; }
		List<StartUpTask> StartUpTasks { get; }
		ProxySettings WebProxySettings{get;}
		UserAuthentication UserAuthenticationSettings{get;}
		string ReplicationAQN { get; }
		MobileApiSettings MobileAPISettings { get; }
		int MobileAPIPort { get; }
		string MobileAPIKey { get; }
		bool ValidateLicense { get; }
		string SSLThumbprint { get; set; }
		string ServiceName { get; set; }
		/// <summary>
		/// Unlike most members, this dictionary is settable, so callers may replace the whole
		/// tracker instead of only editing entries.
		/// </summary>
		IDictionary<string, DateTime> DirectMailInactiveFacilityPollTracker { get; set; }

		IDBContext DBConnection{get;}
	}

	public struct StartUpTask
	{
		public string aqn;
		public string[] parameters;
	}

	public struct UserAuthentication
	{

		public string username;
		public string password;
		public string domain;

	}

	public struct ProxySettings
	{
		public string address;
		public string username;
		public string password;
	}


	
}
