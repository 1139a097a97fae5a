using System;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Fixed uids of rows the code refers to (business object constants, written from their callers; db/03_seed.sql
	/// holds the rows).
	/// </summary>
	public static class SystemGuid
	{
		/// <summary>The job engine's own JobSchedule row.</summary>
		public static readonly Guid JobScheduler = new Guid("6A55A3D1-B794-4B55-859B-246B79665D2D");

		// JobScheduleTimeBase rows
		public static readonly Guid JobTimeIntervalRunOnce = new Guid("A79C917C-B0AB-4F23-A513-54DF890EF647");
		/// <summary>
		/// These time bases, together with RunOnce above, are JobScheduleTimeBase rows matched by
		/// uid. Each value must equal its seeded row's uid, or comparisons against it will never
		/// match.
		/// </summary>
		public static readonly Guid JobTimeIntervalSeconds = new Guid("9DF6AC17-D08A-4E23-9ADE-3767052FE9EB");
		public static readonly Guid JobTimeIntervalMinutes = new Guid("0898DE28-7A7C-4C0A-B012-BA05460E5A47");
		public static readonly Guid JobTimeIntervalHourly = new Guid("A69F6306-F179-4183-A4CC-8797B4E1437F");

		// Message types
		public static readonly Guid TaskMessageType = new Guid("27BFD135-2E96-468B-9891-0D931D57AE70");
		/// <summary>
		/// This is the job engine's own sub message type, kept distinct from the task message type
		/// above.
		/// </summary>
		public static readonly Guid JobEngineSubMessageType = new Guid("8FCF1B7E-8CEF-49F0-B1F6-4568E8530097");

		// Fixed rows and lookup values the interface engine names (ids of this code base; db/10_entities.sql seeds the rows it reads)
		public static readonly Guid AAMessageType = new Guid("4C79E82A-6DE1-5D91-B12A-DA8DC58312EA");
		/// <summary>
		/// Every uid from here on must equal its seeded row's uid exactly, since callers compare
		/// against these values. Editing one detaches the code from its row. The fields are static
		/// readonly rather than const because a Guid cannot be a compile-time constant.
		/// </summary>
		public static readonly Guid ActXPartner = new Guid("9CC010C3-D557-5519-AF9F-AC8073687457");
		public static readonly Guid AttachmentTypeCareManagement = new Guid("4AC6E17C-8104-5825-BC63-9C537BD75CCC");
		public static readonly Guid AttachmentTypeFHIRClinicalNote = new Guid("4269D8BD-C547-5C8E-9E07-D2886ABFFECE");
		public static readonly Guid CCMMessageSubType = new Guid("CBF8A213-A442-5301-9D37-74B4985ECD39");
		public static readonly Guid CarePlanMessageSubType = new Guid("2ACAA286-0341-5D8F-B47D-1A4526EDC1A2");
		public static readonly Guid CdaSectionCcda = new Guid("B40D8021-2E2E-5A0B-A004-143EA9D677C7");
		public static readonly Guid ClinicalNoteType_FNC = new Guid("0B3228D9-A281-5C41-898E-F614E1322BF3");
		public static readonly Guid DiscontinueReason_Reaction = new Guid("75C19C39-5CF2-55B6-8F2E-EAF7B3B9587E");
		public static readonly Guid DocumentFaxErrorSubMessageType = new Guid("8B173C6A-3D7C-5BCA-BAA4-854571A31D58");
		public static readonly Guid ETacticsHL7PartnerUid = new Guid("FF1575B0-6504-5A92-A403-10972D7E40C3");
		public static readonly Guid Everyone = new Guid("1250B7C6-BD1B-5E21-9252-32128B1A927B");
		public static readonly Guid FINDTABLE_FINDVITALSOBSERVATION = new Guid("F4FC932F-7E2E-579F-9403-6004983312F9");
		public static readonly Guid FINDTABLE_LISTLABORATORY = new Guid("A76F0DA5-8D38-5AC8-B201-C483454B43CB");
		/// <summary>
		/// There is one uid per fax server choice. The choice is made by comparing uids, so each
		/// must stay distinct.
		/// </summary>
		public static readonly Guid FaxServer_Biscomfax = new Guid("4EE8D84B-3412-5BC5-9E21-A75FDC182678");
		public static readonly Guid FaxServer_FaXit = new Guid("B1E6181C-26D7-5EB4-987F-383B5E0B2564");
		public static readonly Guid FaxServer_Fax2Mail = new Guid("CCFCA4A2-6ED0-5240-812F-BE0E0BEF685E");
		public static readonly Guid FaxServer_Interfax = new Guid("899D874E-D859-5218-B7C8-17BB81F5B4A9");
		public static readonly Guid FaxServer_RightFax = new Guid("A4FAE3C5-93BB-537C-B629-C4A71535156A");
		public static readonly Guid HistoryGroupDrugAllergy = new Guid("D1B3C392-EAA8-56B8-9F46-26978F383FC4");
		public static readonly Guid HistoryGroupFoodAllergy = new Guid("BC0C87FB-8F73-5673-973C-BF65A1C3F820");
		public static readonly Guid HistoryGroupSocialHistory = new Guid("767B6410-1F2A-5F5B-9E6A-3D1B4960DA29");
		public static readonly Guid HistoryGroupSurgicalHistory = new Guid("8642BE8A-6A75-5204-8D00-E47BF5786427");
		public static readonly Guid HistoryStateActive = new Guid("4967CAE8-FE26-5161-9E72-EA1096A59FB0");
		public static readonly Guid ListCreditType_PatientPaymentType = new Guid("61762B13-5A84-5BCE-838A-6C386CF91CF4");
		public static readonly Guid ListIntegrationPartnerCircleLinkUid = new Guid("9263D67B-F6CA-551C-A905-5935CE4BC360");
		public static readonly Guid ListIntegrationPartnerPersiviaUid = new Guid("7553BB94-6FA9-515D-AB8A-51A5CA33EDD8");
		public static readonly Guid ListRuleMeasureCcdaCcdDocumentTypeUid = new Guid("EC0445FC-F479-5078-A882-095832E70B74");
		public static readonly Guid ListSuperbillStatus_Complete = new Guid("63BFDDA9-7756-5DA2-B6B9-37BDF02D23EC");
		public static readonly Guid ListTimespanCustomDates = new Guid("6E21E2DB-D308-522B-8DC4-F15EF057F239");
		public static readonly Guid NPIClaimFormatValueTypeUid = new Guid("A2A0712D-A373-52F3-8286-492EE96370B6");
		public static readonly Guid PaymentTypePureAdjustmentUid = new Guid("D65CE417-5886-51A5-9572-C36E3D4AAC4B");
		public static readonly Guid PhoneType_Cell = new Guid("3227D52A-CBD7-51C8-99F2-19C0C863C19F");
		public static readonly Guid PhoneType_Home = new Guid("E979519F-5208-59B1-9FD1-BC28D7468048");
		public static readonly Guid PhoneType_Office = new Guid("6B480C54-643F-5D45-8ABC-23A112997B63");
		public static readonly Guid PhoneType_Work = new Guid("F4BA6614-C1B5-51A3-9776-16C56F0E96EA");
		public static readonly Guid ProcedureCodeType_CPT = new Guid("A6ABEC47-3836-5124-B200-DFBDA03AC93D");
		public static readonly Guid ProcedureCodeType_HCPCS = new Guid("51EE8B53-8FB3-5CFE-B3AE-C89B5F60DEFA");
		/// <summary>
		/// Only the uid of each parameter row lives here. The parameter's value is read from that
		/// row, not from this class.
		/// </summary>
		public static readonly Guid ProductParameterDiagnosisOnePassword = new Guid("B43AD946-9CE9-5959-A867-24686296DE99");
		public static readonly Guid ProductParameterDiagnosisOneUrl = new Guid("C379EB95-CAC2-59AA-8EEB-F9A89B46B9AA");
		public static readonly Guid ProductParameterDiagnosisOneUserName = new Guid("862D1113-3ACC-5E62-AAB6-F072C990F242");
		/// <summary>
		/// These are two parameters of the same sender: the transmission types that must wait, and
		/// how long to wait for a send to complete.
		/// </summary>
		public static readonly Guid ProductParameter_DralanoVaultSender_WaitRequiredForTransmissionTypes = new Guid("D99DF5A2-82AE-5738-A3DA-1A4F1EAE908C");
		public static readonly Guid ProductParameter_DralanoVaultSender_WaitTimeoutForSendToComplete = new Guid("ED6DAFF7-3294-5F54-92AD-5DAC0C7CF40A");
		public static readonly Guid ProviderCareTypePrimaryCare = new Guid("31FCCBF8-E91F-57E6-8F43-0A544FC0D789");
		public static readonly Guid ProviderCareTypeReferring = new Guid("35F34D1F-D59D-5FAE-A564-2030729F6A6F");
		public static readonly Guid RPNVisitFormVersion2Template = new Guid("8BEAC578-D9A4-5C34-A56E-9202B437F3CB");
		public static readonly Guid Relationship_Self = new Guid("69213ED8-64F3-596A-9BA6-4A5FFB979E3C");
		public static readonly Guid ReportPrescription = new Guid("ED54F7AA-107C-59B1-AAAA-21391FE6E806");
		public static readonly Guid RoutineMessageUrgency = new Guid("EA9775D7-DA29-58B8-BDA9-41C5A641702E");
		public static readonly Guid SecurityListFilterObjects = new Guid("A025334B-4E14-5407-B876-56201233F13B");
		public static readonly Guid SubmitStatementActionUid = new Guid("B1110270-DA41-5FDA-AD60-EE7CD73E28D3");
		/// <summary>
		/// Time frame kinds, including the custom dates row above, are rows picked by uid.
		/// </summary>
		public static readonly Guid TimeFrame_Birth = new Guid("5E4E9CE0-BE8E-595E-8F66-6B5BF36CFAA6");
		public static readonly Guid TimeFrame_Calendar = new Guid("FA06350A-11B1-5ADA-8998-D4D507A37F1B");
		public static readonly Guid TimeFrame_Default = new Guid("D2DE81FA-C3C3-5D96-8F95-AABA5E68D35A");
		public static readonly Guid UPINClaimFormatValueTypeUid = new Guid("C5222A4A-6A44-59A6-9676-EADF59100205");
		public static readonly Guid VisitType_Lab = new Guid("F3CA5B32-BFD7-5633-A7A9-282A9A2D772D");
		public static readonly Guid VisitType_StrikeOut = new Guid("0653B848-D453-5FE7-BB25-67E79F3246E3");
		/// <summary>
		/// There is one uid per vital sign row. Two fields sharing a uid would make those vitals
		/// indistinguishable.
		/// </summary>
		public static readonly Guid Vital_BMI = new Guid("1CD83946-297F-5C67-B958-61CCFDC4D9BB");
		public static readonly Guid Vital_Heart_Rate_1 = new Guid("9C732B3C-6FBB-53E5-A623-179729185961");
		public static readonly Guid Vital_MetricBloodPressure1 = new Guid("100906E0-AA7F-5F02-9694-F256FE9A2CD7");
		public static readonly Guid Vital_MetricHeight = new Guid("151EE4CB-A9DE-5C58-AECE-5B0A92BA48A4");
		public static readonly Guid Vital_MetricTemp = new Guid("2799C1BE-EBFA-5E63-8285-FEABDEDC243A");
		public static readonly Guid Vital_MetricWeight = new Guid("CB9AB511-C33D-506B-8E19-74CAE303559D");
		public static readonly Guid Vital_RR = new Guid("125AB3EF-54EE-5A8F-9488-377503A7BD91");
		public static readonly Guid eRxSentSuccessfulStatusUid = new Guid("C2CDBD30-2684-5688-9F1C-BF5ABD2C196A");
	}
}
