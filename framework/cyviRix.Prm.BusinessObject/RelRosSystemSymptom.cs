using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelRosSystemSymptom (business object, written from its callers).
	/// </summary>
	public class RelRosSystemSymptom : GeneralObject
	{
		/// <summary>
		/// Only the symptom uid is mapped. The system end of the link is not exposed by this class.
		/// </summary>
		public Guid RosSymptomUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelRosSystemSymptomFactory : ObjectFactoryView<RelRosSystemSymptom>
	{
		public RelRosSystemSymptomFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
