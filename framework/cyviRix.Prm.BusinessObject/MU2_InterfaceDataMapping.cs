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
		/// <summary>
		/// Every code field here is a string, so codes with leading zeros or letters survive
		/// unchanged.
		/// </summary>
		public string CCDCode { get { return Get<string>(); } set { Set(value); } }
		public string DataElementName { get { return Get<string>(); } set { Set(value); } }
		public string PRMCode { get { return Get<string>(); } set { Set(value); } }
		public string Rootid { get { return Get<string>(); } set { Set(value); } }
		public string TopicIndicator { get { return Get<string>(); } set { Set(value); } }
		public string CQMVersion { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Row uid. This class has no EntityKey attribute, unlike the message rows keyed by another
		/// column.
		/// </summary>
		public Guid MU2_InterfaceDataMappingUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class MU2_InterfaceDataMappingFactory : ObjectFactoryView<MU2_InterfaceDataMapping>
	{
		public MU2_InterfaceDataMappingFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
