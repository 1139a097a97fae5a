using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListSymptom (business object, written from its callers).
	/// </summary>
	public class ListSymptom : GeneralObject
	{
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public Guid SymptomUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	/// <summary>
	/// Factory view for symptom rows, built over the ObjectContext passed in.
	/// </summary>
	public class ListSymptomFactory : ObjectFactoryView<ListSymptom>
	{
		public ListSymptomFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
