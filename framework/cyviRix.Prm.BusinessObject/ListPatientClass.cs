using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPatientClass (business object, written from its callers).
	/// </summary>
	public class ListPatientClass : GeneralObject
	{

	}

	public class ListPatientClassFactory : ObjectFactoryView<ListPatientClass>
	{
		public ListPatientClassFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
