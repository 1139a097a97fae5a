using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListLanguage (business object, written from its callers).
	/// </summary>
	public class ListLanguage : GeneralObject
	{
		/// <summary>
		/// Language rows expose no Guid key; ExternalID and Name are the only fields on this type.
		/// </summary>
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListLanguageFactory : ObjectFactoryView<ListLanguage>
	{
		public ListLanguageFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
