using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListDisease (business object, written from its callers).
	/// </summary>
	public class ListDisease : GeneralObject
	{
		public Guid DiseaseUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class ListDiseaseFactory : ObjectFactoryView<ListDisease>
	{
		public ListDiseaseFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
