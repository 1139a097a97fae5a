using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelDpnGroupDpnNode (business object, written from its callers).
	/// </summary>
	public class RelDpnGroupDpnNode : GeneralObject
	{
		public bool DefaultFlag { get { return Get<bool>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public ListDpnGroup DpnGroup { get { return GetRelated<ListDpnGroup>(); } set { SetRelated(value); } }
		public Guid DpnGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public ListDpnNode DpnNode { get { return GetRelated<ListDpnNode>(); } set { SetRelated(value); } }
		public Guid DpnNodeUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// The Effective fields sit beside Name, and nothing here derives one from the other.
		/// </summary>
		public string EffectiveConjunctor { get { return Get<string>(); } set { Set(value); } }
		public string EffectiveName { get { return Get<string>(); } set { Set(value); } }
		public string EffectiveNaturalLanguage { get { return Get<string>(); } set { Set(value); } }
		public bool IsNodeLeaf { get { return Get<bool>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public int NodeLevel { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// The parent row is in the same table. NodeLevel and IsNodeLeaf are stored, not computed
		/// from this link, so changing the parent does not update them.
		/// </summary>
		public RelDpnGroupDpnNode ParentRelDpnGroupDpnNode { get { return GetRelated<RelDpnGroupDpnNode>(); } set { SetRelated(value); } }
		public bool PreSelected { get { return Get<bool>(); } set { Set(value); } }
		public Guid RelDpnGroupDpnNodeUid { get { return Get<Guid>(); } set { Set(value); } }
		public string SnomedConceptID { get { return Get<string>(); } set { Set(value); } }
		public Guid SnomedDescriptionUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelDpnGroupDpnNodeFactory : ObjectFactoryView<RelDpnGroupDpnNode>
	{
		public RelDpnGroupDpnNodeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
