using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListUserDefinedData (business object, written from its callers).
	/// </summary>
	public class ListUserDefinedData : GeneralObject
	{
		/// <summary>
		/// ExternalID, Name and the UserDefinedDataUid key are independent; nothing here ties them
		/// together.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid UserDefinedDataUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListUserDefinedDataFactory : ObjectFactoryView<ListUserDefinedData>
	{
		public ListUserDefinedDataFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
