using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewFindRosSystemSymptom (business object, written from its callers).
	/// </summary>
	public class ViewFindRosSystemSymptom : GeneralObject
	{
		/// <summary>
		/// Unlike the keyed views, this class declares no EntityKey attribute; only RosSymptomUid
		/// is mapped.
		/// </summary>
		public Guid RosSymptomUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ViewFindRosSystemSymptomFactory : ObjectFactoryView<ViewFindRosSystemSymptom>
	{
		public ViewFindRosSystemSymptomFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
