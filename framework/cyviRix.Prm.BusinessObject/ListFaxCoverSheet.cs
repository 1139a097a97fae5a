using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListFaxCoverSheet (business object, written from its callers).
	/// </summary>
	public class ListFaxCoverSheet : GeneralObject
	{
		/// <summary>
		/// A byte array can be null; this class does not check the data against DocType.
		/// </summary>
		public byte[] DocData { get { return Get<byte[]>(); } set { Set(value); } }
		public string DocName { get { return Get<string>(); } set { Set(value); } }
		public string DocType { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListFaxCoverSheetFactory : ObjectFactoryView<ListFaxCoverSheet>
	{
		public ListFaxCoverSheetFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
