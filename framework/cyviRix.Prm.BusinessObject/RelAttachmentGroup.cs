using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RelAttachmentGroup (business object, written from its callers).
	/// </summary>
	public class RelAttachmentGroup : GeneralObject
	{
		public AttachmentGroup AttachmentGroup { get { return GetRelated<AttachmentGroup>(); } set { SetRelated(value); } }
		public Guid AttachmentGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// MessageUid and ObservationOrderUid have no related objects here.
		/// </summary>
		public Guid MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid ObservationOrderUid { get { return Get<Guid>(); } set { Set(value); } }
		/// <summary>
		/// Patient has no uid property here. Person and Visit, by contrast, each appear both as a
		/// related object and as a uid.
		/// </summary>
		public Patient Patient { get { return GetRelated<Patient>(); } set { SetRelated(value); } }
		public Person Person { get { return GetRelated<Person>(); } set { SetRelated(value); } }
		public Guid PersonUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid RelAttachmentGroupUid { get { return Get<Guid>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }
		public Guid VisitUid { get { return Get<Guid>(); } set { Set(value); } }
	}

	public class RelAttachmentGroupFactory : ObjectFactoryView<RelAttachmentGroup>
	{
		public RelAttachmentGroupFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
