using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProcedureModifier (business object, written from its callers).
	/// </summary>
	public class ListProcedureModifier : GeneralObject
	{
		public string ANSICode { get { return Get<string>(); } set { Set(value); } }
		public string ExternalID { get { return Get<string>(); } set { Set(value); } }
		public string LongDescription { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// Modifier holds the code text; ANSICode and ExternalID are separate codes on the same
		/// row, not derived from it.
		/// </summary>
		public string Modifier { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The code-type key shares its name with ListProcedure.ProcedureCodeTypeUid.
		/// </summary>
		public Guid ProcedureCodeTypeUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ProcedureModifierUid { get { return Get<Guid>(); } set { Set(value); } }
		public string ShortDescription { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListProcedureModifierFactory : ObjectFactoryView<ListProcedureModifier>
	{
		public ListProcedureModifierFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
