using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// eRxOutbound (business object, written from its callers).
	/// </summary>
	public class eRxOutbound : GeneralObject
	{
		public ListPharmacy Pharmacy { get { return GetRelated<ListPharmacy>(); } set { SetRelated(value); } }
		public bool Processed { get { return Get<bool>(); } set { Set(value); } }
		public RelVisitMedication RelVisitMedication { get { return GetRelated<RelVisitMedication>(); } set { SetRelated(value); } }
		public Guid RelVisitMedicationUid { get { return Get<Guid>(); } set { Set(value); } }
		public string SendResponse { get { return Get<string>(); } set { Set(value); } }
		public bool Successful { get { return Get<bool>(); } set { Set(value); } }
		public Visit Visit { get { return GetRelated<Visit>(); } set { SetRelated(value); } }

		/// <summary>Alerts the practice's fax error group with a task message that the prescription could not be faxed.</summary>
		public Message CreateSendFaxErrorMessage()
		{
			// A null settings result is tolerated; it only skips routing to a user group below.
			PracticeSettings settings = PracticeSettings.GetPracticeSettings(Context, false);
			Message message = new MessageFactory(Context).CreateObject();
			message.MessageUid = Guid.NewGuid();
			message.MessageTypeUid = SystemGuid.TaskMessageType;
			message.MessageSubTypeUid = SystemGuid.DocumentFaxErrorSubMessageType;
			message.MessageUrgencyUid = SystemGuid.RoutineMessageUrgency;
			message.Header = "Failed to fax prescription";
			// DateTime.Now is read twice, so the created and modified times can differ slightly.
			message.CreatedDateTime = DateTime.Now;
			message.LastModifiedDate = DateTime.Now;
			// Without a visit, the message carries no visit or person link.
			if (Visit != null)
			{
				message.VisitUid = Visit.VisitUid;
				// The message's person is the visit's patient.
				message.PersonUid = Visit.PatientUid;
			}
			MessageTask task = new MessageTaskFactory(Context).CreateObject();
			task.Message = message;
			// The task note is the raw send response, which may be null.
			task.Note = SendResponse;
			// With no settings or an empty group uid, no MessageUser is added and the message is
			// still returned, with no recipient.
			if (settings != null && settings.RouteDocumentFaxSendErrorToUserGroupUid != Guid.Empty)
			{
				MessageUser user = new MessageUserFactory(Context).CreateObject();
				user.MessageUserUid = Guid.NewGuid();
				user.UserGroupUid = settings.RouteDocumentFaxSendErrorToUserGroupUid;
				user.LastModifiedDate = DateTime.Now;
				message.MessageUserMessage.Add(user);
			}
			return message;
		}
	}

	public class eRxOutboundFactory : ObjectFactoryView<eRxOutbound>
	{
		public eRxOutboundFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
