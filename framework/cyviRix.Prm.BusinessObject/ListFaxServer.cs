using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListFaxServer (business object, written from its callers).
	/// </summary>
	public class ListFaxServer : GeneralObject
	{
		public string AQN { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// A byte array can be null; this class does not check the data against DocType.
		/// </summary>
		public byte[] DocData { get { return Get<byte[]>(); } set { Set(value); } }
		public string DocType { get { return Get<string>(); } set { Set(value); } }
		public string Password { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Plain string; this class does not parse or validate it as a URL.
		/// </summary>
		public string ServiceURL { get { return Get<string>(); } set { Set(value); } }
		public string UserName { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListFaxServerFactory : ObjectFactoryView<ListFaxServer>
	{
		public ListFaxServerFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
