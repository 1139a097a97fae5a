using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// MU2_InterfaceDataMapping (business object, written from its callers).
	/// </summary>
	public class MU2_InterfaceDataMapping : GeneralObject
	{
		public string CCDCode { get { return Get<string>(); } set { Set(value); } }
		public string DataElementName { get { return Get<string>(); } set { Set(value); } }
		public string PRMCode { get { return Get<string>(); } set { Set(value); } }
		public string Rootid { get { return Get<string>(); } set { Set(value); } }
	}

	public class MU2_InterfaceDataMappingFactory : ObjectFactoryView<MU2_InterfaceDataMapping>
	{
		public MU2_InterfaceDataMappingFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
