-- Tables of the business objects the interface engine uses (db/01_schema.sql holds the job engine's): one per entity,
-- columns from the entity properties and from the columns the code's qualifiers name; views where the entity is a
-- plain selection over them (at the end). Flags default to 0, as the qualifiers "Inactive = 0" expect of rows that never set them.

CREATE TABLE Account (
  AccountUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountResponsiblePartyUid CHAR(36) NULL,
  ResponsiblePartyRelationshipUid CHAR(36) NULL,
  PersonUid CHAR(36) NULL,
  IsMain TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE AccountInsurance (
  AccountInsuranceUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountPeriodUid CHAR(36) NULL,
  DisplayOrder INT NULL,
  PersonInsurancePlanUid CHAR(36) NULL,
  RelationshipUid CHAR(36) NULL
);

CREATE TABLE AccountPeriod (
  AccountPeriodUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountTypeUid CHAR(36) NULL,
  EffectiveDate DATE NULL,
  ExpirationDate DATE NULL,
  AccountUid CHAR(36) NULL
);

CREATE TABLE AccountResponsibleParty (
  AccountResponsiblePartyUid CHAR(36) NOT NULL PRIMARY KEY,
  CorporationUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  PersonUid CHAR(36) NULL
);

CREATE TABLE Address (
  AddressUid CHAR(36) NOT NULL PRIMARY KEY,
  Address1 VARCHAR(255) NULL,
  Address2 VARCHAR(255) NULL,
  City VARCHAR(255) NULL,
  Country VARCHAR(255) NULL,
  State VARCHAR(255) NULL,
  Zip VARCHAR(255) NULL
);

CREATE TABLE Appointment (
  AppointmentUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountUid CHAR(36) NULL,
  AppointmentStatusUid CHAR(36) NULL,
  AppointmentTypeUid CHAR(36) NULL,
  CalendarUid CHAR(36) NULL,
  DischargeDateTime DATETIME NULL,
  EndDateTime DATETIME NULL,
  ExternalID VARCHAR(255) NULL,
  FinancialCenterUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  PatientCaseUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL,
  Reason VARCHAR(255) NULL,
  ReferredbyProviderUid CHAR(36) NULL,
  ServiceSiteUid CHAR(36) NULL,
  StartDateTime DATETIME NULL
);

CREATE TABLE AR_Ledger (
  AR_LedgerUid CHAR(36) NOT NULL PRIMARY KEY,
  Payment VARCHAR(255) NULL,
  Distribution VARCHAR(255) NULL,
  Adjustment VARCHAR(255) NULL,
  LedgerType VARCHAR(255) NULL,
  ARBatchUid CHAR(36) NULL,
  AR_TransactionUid CHAR(36) NULL,
  DepositUid CHAR(36) NULL,
  PostingDate DATE NULL,
  Amount DECIMAL(19,4) NULL
);

CREATE TABLE AR_LedgerDetail (
  AR_LedgerDetailUid CHAR(36) NOT NULL PRIMARY KEY,
  AR_LedgerUid CHAR(36) NULL,
  DepositUid CHAR(36) NULL,
  SuperbillProcedureUid CHAR(36) NULL,
  IsCredit TINYINT(1) NULL DEFAULT 0,
  Amount DECIMAL(19,4) NULL,
  PostingDate DATE NULL,
  TypeUid CHAR(36) NULL,
  RelatedLedgerDetailUid CHAR(36) NULL,
  PaymentLedgerDetailUid CHAR(36) NULL
);

CREATE TABLE AR_Transaction (
  AR_TransactionUid CHAR(36) NOT NULL PRIMARY KEY,
  Notes LONGTEXT NULL,
  SuperbillUid CHAR(36) NULL,
  DepositUid CHAR(36) NULL,
  TransactionDate DATETIME NULL
);

CREATE TABLE ARBatch (
  ARBatchUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  Description LONGTEXT NULL,
  BatchDate DATE NULL,
  OwnerUid CHAR(36) NULL,
  IsSystemBatch TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE Attachment (
  AttachmentUid CHAR(36) NOT NULL PRIMARY KEY,
  AttachmentContentSize INT NULL,
  AttachmentContentType LONGTEXT NULL,
  AttachmentData LONGBLOB NULL,
  AttachmentGroupUid CHAR(36) NULL,
  AttachmentHandlerUid CHAR(36) NULL,
  AttachmentTypeUid CHAR(36) NULL,
  CDASectionUid CHAR(36) NULL,
  DisplayOrder INT NULL,
  FileDate DATETIME NULL,
  FileExtension VARCHAR(255) NULL,
  FileName VARCHAR(255) NULL,
  FileNameWithExtension VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Notes LONGTEXT NULL,
  RawAttachmentUid CHAR(36) NULL,
  RelAttachmentGroupUid CHAR(36) NULL,
  ThumbnailAttachmentContent LONGBLOB NULL
);

CREATE TABLE AttachmentGroup (
  AttachmentGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  AttachmentTypeUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  Notes LONGTEXT NULL
);

CREATE TABLE CCDAMapImportMedication (
  CCDAMapImportMedicationUid CHAR(36) NOT NULL PRIMARY KEY,
  classid VARCHAR(255) NULL,
  gcnseqno VARCHAR(255) NULL,
  hicl VARCHAR(255) NULL,
  medid VARCHAR(255) NULL,
  mnid VARCHAR(255) NULL
);

CREATE TABLE ClaimFormatValue (
  ClaimFormatValueUid CHAR(36) NOT NULL PRIMARY KEY,
  ProviderUid CHAR(36) NULL,
  Value VARCHAR(255) NULL,
  ClaimFormatValueType VARCHAR(255) NULL,
  ClaimFormatValueTypeUid CHAR(36) NULL
);

CREATE TABLE Corporation (
  CorporationUid CHAR(36) NOT NULL PRIMARY KEY,
  AddressUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Phone1Uid CHAR(36) NULL,
  Phone2Uid CHAR(36) NULL
);

CREATE TABLE Deposit (
  DepositUid CHAR(36) NOT NULL PRIMARY KEY,
  ARBatchUid CHAR(36) NULL,
  Amount DECIMAL(19,4) NULL,
  AppointmentUid CHAR(36) NULL,
  Comment LONGTEXT NULL,
  DepositDate DATE NULL,
  PaymentTypeUid CHAR(36) NULL,
  ReferenceNumber VARCHAR(255) NULL,
  ResponsiblePartyUid CHAR(36) NULL,
  WhoPaidPersonUid CHAR(36) NULL
);

CREATE TABLE eDemographicsOutbound (
  eDemographicsOutboundUid CHAR(36) NOT NULL PRIMARY KEY,
  ErrorStatus VARCHAR(255) NULL,
  RequestXML LONGTEXT NULL,
  TransmitDate DATETIME NULL,
  TransmitStatus VARCHAR(255) NULL,
  TransmitStatusID INT NULL,
  PatientUid CHAR(36) NULL,
  ResponseXML LONGTEXT NULL,
  DemographicsOutboundUid CHAR(36) NULL
);

CREATE TABLE eEnrollmentsOutbound (
  eEnrollmentsOutboundUid CHAR(36) NOT NULL PRIMARY KEY,
  ErrorStatus VARCHAR(255) NULL,
  RequestXML LONGTEXT NULL,
  TransmitDate DATETIME NULL,
  TransmitStatus VARCHAR(255) NULL,
  TransmitStatusID INT NULL,
  PatientUid CHAR(36) NULL,
  ResponseXML LONGTEXT NULL,
  EnrollmentOutboundUid CHAR(36) NULL
);

CREATE TABLE EligibilityRequest (
  EligibilityRequestUid CHAR(36) NOT NULL PRIMARY KEY,
  EligibilityStatusUid CHAR(36) NULL,
  Error LONGTEXT NULL
);

CREATE TABLE Employer (
  EmployerUid CHAR(36) NOT NULL PRIMARY KEY,
  CorporationUid CHAR(36) NULL
);

CREATE TABLE ErrorReport (
  ErrorReportUid CHAR(36) NOT NULL PRIMARY KEY,
  ComputerName VARCHAR(255) NULL,
  Message LONGTEXT NULL,
  Text LONGTEXT NULL,
  Version VARCHAR(255) NULL
);

CREATE TABLE eRxOutbound (
  eRxOutboundUid CHAR(36) NOT NULL PRIMARY KEY,
  PharmacyUid CHAR(36) NULL,
  Processed TINYINT(1) NULL DEFAULT 0,
  RelVisitMedicationUid CHAR(36) NULL,
  SendResponse LONGTEXT NULL,
  Successful TINYINT(1) NULL DEFAULT 0,
  VisitUid CHAR(36) NULL
);

CREATE TABLE FaxQueue (
  FaxQueueUid CHAR(36) NOT NULL PRIMARY KEY,
  CompletionTime DATETIME NULL,
  Contact VARCHAR(255) NULL,
  CostPerUnit DECIMAL(19,4) NULL,
  Duration INT NULL,
  FaxCoverSheetUid CHAR(36) NULL,
  FaxNumber VARCHAR(255) NULL,
  FaxReceipientName VARCHAR(255) NULL,
  FaxServerUid CHAR(36) NULL,
  FaxSubType VARCHAR(255) NULL,
  FaxType VARCHAR(255) NULL,
  JobID VARCHAR(255) NULL,
  Message LONGTEXT NULL,
  MsgReceipient CHAR(36) NULL,
  PageHeader VARCHAR(255) NULL,
  PageOrientation VARCHAR(255) NULL,
  PageResolution VARCHAR(255) NULL,
  PageSize VARCHAR(255) NULL,
  PagesSent INT NULL,
  PagesSubmitted INT NULL,
  Parameters VARCHAR(255) NULL,
  PatientUid CHAR(36) NULL,
  RemoteCSID VARCHAR(255) NULL,
  RenderingQuality VARCHAR(255) NULL,
  RetriesToPerform INT NULL,
  RetryFaxNumber VARCHAR(255) NULL,
  SenderCSID VARCHAR(255) NULL,
  SequentialNumber INT NULL,
  ServicedBy VARCHAR(255) NULL,
  StatusDetail VARCHAR(255) NULL,
  StatusID INT NULL,
  Subject VARCHAR(255) NULL,
  SubmitTime DATETIME NULL,
  Submitted TINYINT(1) NULL DEFAULT 0,
  TransactionID DECIMAL(19,0) NULL,
  TrialsPerformed INT NULL,
  Units DECIMAL(19,4) NULL,
  UserUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  XDN VARCHAR(255) NULL,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE FDB_Dispensable (
  FDB_DispensableUid CHAR(36) NOT NULL PRIMARY KEY,
  descdisplay VARCHAR(255) NULL,
  medid VARCHAR(255) NULL
);

CREATE TABLE FDB_DrugName (
  FDB_DrugNameUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE FinancialCenter (
  FinancialCenterUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE HL7ActionTypeObject (
  HL7ActionTypeObjectUid CHAR(36) NOT NULL PRIMARY KEY,
  HL7PartnerMessageUid CHAR(36) NULL,
  ActionType VARCHAR(255) NULL,
  LastModifiedByUid CHAR(36) NULL,
  MessageContextXML LONGTEXT NULL,
  ObjectType VARCHAR(255) NULL,
  ObjectUid CHAR(36) NULL,
  ProcessingError TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE HL7IdMap (
  HL7IdMapUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalId VARCHAR(255) NULL,
  HL7PartnerUid CHAR(36) NULL,
  InternalUid CHAR(36) NULL,
  MapType VARCHAR(255) NULL
);

CREATE TABLE HL7Message (
  HL7MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  RetryTime DATETIME NULL,
  HL7PartnerMessageUid CHAR(36) NULL,
  LastModifiedByUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  MessageControlID INT NULL,
  OriginalActionType VARCHAR(255) NULL,
  OriginalAtoXml LONGTEXT NULL,
  OriginalObjectType VARCHAR(255) NULL,
  OriginalObjectUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL,
  RawMessage LONGTEXT NULL,
  RetryMinutes INT NULL,
  ServiceSiteUid CHAR(36) NULL,
  Status INT NULL,
  XmlMessage LONGTEXT NULL
);

CREATE TABLE HL7MessageError (
  HL7MessageErrorUid CHAR(36) NOT NULL PRIMARY KEY,
  HL7MessageUid CHAR(36) NULL,
  Error LONGTEXT NULL,
  ErrorCode INT NULL,
  ErrorStatus BIGINT NULL,
  LastModifiedDate DATETIME NULL,
  ActionTypeObjectUid CHAR(36) NULL
);

CREATE TABLE HL7MessageTracking (
  HL7MessageTrackingUid CHAR(36) NOT NULL PRIMARY KEY,
  HL7MessageUid CHAR(36) NULL,
  HL7PartnerMessageUid CHAR(36) NULL,
  ObjectType VARCHAR(255) NULL,
  ObjectUid CHAR(36) NULL
);

CREATE TABLE HL7Partner (
  HL7PartnerUid CHAR(36) NOT NULL PRIMARY KEY,
  AlertUserUid VARCHAR(255) NULL,
  BeginMessage LONGTEXT NULL,
  EndMessage LONGTEXT NULL,
  ExternalId VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  ReceiveMessageDirectory VARCHAR(255) NULL,
  RestTabXML LONGTEXT NULL,
  SendAck TINYINT(1) NULL DEFAULT 0,
  SendMessageDirectory VARCHAR(255) NULL,
  TestMode TINYINT(1) NULL DEFAULT 0,
  TranslatorAQN VARCHAR(255) NULL,
  TransmissionSettings LONGTEXT NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE HL7PartnerMessage (
  HL7PartnerMessageUid CHAR(36) NOT NULL PRIMARY KEY,
  FieldMappingTable LONGTEXT NULL,
  HL7PartnerUid CHAR(36) NULL,
  MessageEvent VARCHAR(255) NULL,
  MessageType VARCHAR(255) NULL,
  Notes LONGTEXT NULL,
  Receive TINYINT(1) NULL DEFAULT 0,
  SendFunction VARCHAR(255) NULL,
  ProcessorAQN VARCHAR(255) NULL,
  FindTableMappingXml LONGTEXT NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE HospitalRound (
  HospitalRoundUid CHAR(36) NOT NULL PRIMARY KEY,
  AdmitDate DATETIME NULL,
  DischargeDate DATETIME NULL,
  PatientUid CHAR(36) NULL,
  ServiceSiteUid CHAR(36) NULL
);

CREATE TABLE ImmunizationHistory (
  ImmunizationHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  AdministeredDateTime DATETIME NULL,
  CyvirixAccessionNumber VARCHAR(255) NULL,
  DateOnVIS DATETIME NULL,
  DateVISGiven DATETIME NULL,
  ExpirationDate DATE NULL,
  ImmzHistorySourceUid CHAR(36) NULL,
  ImmzRefusalUid CHAR(36) NULL,
  LastModifiedByUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  PatientRefused TINYINT(1) NULL DEFAULT 0,
  TypeofVaccineUid CHAR(36) NULL,
  VFCEligibilityUid CHAR(36) NULL,
  VaccineDose VARCHAR(255) NULL,
  VaccineFundingSourceUid CHAR(36) NULL,
  VaccineLotNo VARCHAR(255) NULL,
  VaccineMfrUid CHAR(36) NULL,
  VaccineRouteUid CHAR(36) NULL,
  VaccineSiteUid CHAR(36) NULL,
  VaccineUid CHAR(36) NULL,
  VisitProcedureUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  IsDelete TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ImmzCPII (
  ImmzCPIIUid CHAR(36) NOT NULL PRIMARY KEY,
  ImmzEvidenceOfImmunityUid CHAR(36) NULL,
  ImmunizationHistoryUid CHAR(36) NULL
);

CREATE TABLE InsuranceCarrier (
  InsuranceCarrierUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  CorporationUid CHAR(36) NULL
);

CREATE TABLE InsurancePlan (
  InsurancePlanUid CHAR(36) NOT NULL PRIMARY KEY,
  PayerTypologySourceUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  InsuranceCarrierUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  NoNetwork TINYINT(1) NULL DEFAULT 0,
  UseCarrierAmountAllowedFeeSchedule TINYINT(1) NULL DEFAULT 0,
  UseCarrierCodeValidation TINYINT(1) NULL DEFAULT 0,
  UseCarrierElectronicClaimFormat TINYINT(1) NULL DEFAULT 0,
  UseCarrierFeeSchedule TINYINT(1) NULL DEFAULT 0,
  UseCarrierPaperClaimFormat TINYINT(1) NULL DEFAULT 0,
  UseInsuranceCarrierAccountType TINYINT(1) NULL DEFAULT 0,
  UserCarrierReferralRequired TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE InterfaceMessageStructure (
  InterfaceMessageStructureUid CHAR(36) NOT NULL PRIMARY KEY,
  FieldXPath VARCHAR(255) NULL,
  HL7PartnerMessageUid CHAR(36) NULL
);

CREATE TABLE LaboratoryLocation (
  LaboratoryLocationUid CHAR(36) NOT NULL PRIMARY KEY,
  Address1Uid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  LaboratoryUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  UserDefined INT NULL
);

CREATE TABLE ListAccountType (
  AccountTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListAnswer (
  AnswerUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL
);

CREATE TABLE ListAnswerGroup (
  AnswerGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListAppointmentStatus (
  ListAppointmentStatusUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  ShowOnSchedule TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListAppointmentType (
  ListAppointmentTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL
);

CREATE TABLE ListAttachmentHandler (
  AttachmentHandlerUid CHAR(36) NOT NULL PRIMARY KEY,
  ViewerAQN VARCHAR(255) NULL,
  PrinterAQN VARCHAR(255) NULL,
  FileNameWildcard VARCHAR(255) NULL
);

CREATE TABLE ListAttachmentType (
  AttachmentTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  DisplayTypeID INT NULL
);

CREATE TABLE ListCalendar (
  ListCalendarUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ListCDASection (
  CDASectionUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListChargeTicketDiagnosis (
  ListChargeTicketDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListClaimClearingHouse (
  ListClaimClearingHouseUid CHAR(36) NOT NULL PRIMARY KEY,
  ERAStatus INT NULL
);

CREATE TABLE ListClaimFormatValueType (
  ClaimFormatValueTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListClinicalNoteType (
  ClinicalNoteTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  LOINCUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListCQM (
  CQMUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  MeasureUID VARCHAR(255) NULL,
  CMS VARCHAR(255) NULL
);

CREATE TABLE ListCVXCode (
  CVXCodeUid CHAR(36) NOT NULL PRIMARY KEY,
  CVXFullVaccineName VARCHAR(255) NULL,
  CVXShortDesc VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListDiagnosis (
  DiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  DiagnosisCode9 VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  LongDescription LONGTEXT NULL,
  Name VARCHAR(255) NULL,
  ShortDescription LONGTEXT NULL,
  Code VARCHAR(255) NULL,
  CodeDescription LONGTEXT NULL
);

CREATE TABLE ListDiscontinueReason (
  DiscontinueReasonUid CHAR(36) NOT NULL PRIMARY KEY,
  DescriptionUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  SnomedConceptID VARCHAR(255) NULL
);

CREATE TABLE ListDisease (
  DiseaseUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListDpnGroup (
  DpnGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  MaxNodeLevel INT NULL,
  Name VARCHAR(255) NULL,
  Node0Description LONGTEXT NULL,
  Node1Description LONGTEXT NULL,
  Node2Description LONGTEXT NULL,
  Node3Description LONGTEXT NULL,
  Node4Description LONGTEXT NULL
);

CREATE TABLE ListDpnNode (
  DpnNodeUid CHAR(36) NOT NULL PRIMARY KEY,
  AllowsBilaterality TINYINT(1) NULL DEFAULT 0,
  DisplayOrder INT NULL,
  IsPlan TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  ExcludeFromReport TINYINT(1) NULL DEFAULT 0,
  FindUid CHAR(36) NULL,
  FindTableUid CHAR(36) NULL
);

CREATE TABLE ListEligibilityAAAErrorCode (
  ListEligibilityAAAErrorCodeUid CHAR(36) NOT NULL PRIMARY KEY,
  ANSICode VARCHAR(255) NULL,
  EligibilityStatusUid CHAR(36) NULL
);

CREATE TABLE ListEmploymentStatus (
  EmploymentStatusUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListEthnicity (
  EthnicityUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  ANSICode VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListFaxCoverSheet (
  ListFaxCoverSheetUid CHAR(36) NOT NULL PRIMARY KEY,
  DocData LONGBLOB NULL,
  DocName VARCHAR(255) NULL,
  DocType VARCHAR(255) NULL
);

CREATE TABLE ListFaxServer (
  FaxServerUid CHAR(36) NOT NULL PRIMARY KEY,
  AQN VARCHAR(255) NULL,
  DocData LONGBLOB NULL,
  DocType VARCHAR(255) NULL,
  Password VARCHAR(255) NULL,
  ServiceURL VARCHAR(255) NULL,
  UserName VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListFilter (
  FilterUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  ReportParameters VARCHAR(255) NULL,
  Type VARCHAR(255) NULL,
  MaxRows INT NULL,
  AllowMaintenance TINYINT(1) NULL DEFAULT 0,
  HasSecurity TINYINT(1) NULL DEFAULT 0,
  SecurityGroupUid CHAR(36) NULL,
  Criteria LONGTEXT NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListFormattingTemplate (
  FormattingTemplateUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  TemplateText LONGTEXT NULL
);

CREATE TABLE ListGender (
  ListGenderUid CHAR(36) NOT NULL PRIMARY KEY,
  ANSICode VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListHistoryGroup (
  HistoryGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  Name VARCHAR(255) NULL,
  ResultsAQN VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL
);

CREATE TABLE ListHxRelationship (
  HxRelationshipUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListImmzEvidenceOfImmunity (
  ImmzEvidenceOfImmunityUid CHAR(36) NOT NULL PRIMARY KEY,
  ConceptCode VARCHAR(255) NULL,
  ConceptName VARCHAR(255) NULL,
  HL7Table0396Code VARCHAR(255) NULL
);

CREATE TABLE ListImmzHistorySource (
  ImmzHistorySourceUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL
);

CREATE TABLE ListImmzReminderRecall (
  ImmzReminderRecallUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListIntegrationPartner (
  IntegrationPartnerUid CHAR(36) NOT NULL PRIMARY KEY,
  AdditionalOutboundXML LONGTEXT NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  TestMode TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListLaboratory (
  LaboratoryUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListLaboratoryOrder (
  LaboratoryOrderUid CHAR(36) NOT NULL PRIMARY KEY,
  LabOrderCode VARCHAR(255) NULL,
  LaboratoryUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListLanguage (
  ListLanguageUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Code VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListLOINC (
  LOINCUid CHAR(36) NOT NULL PRIMARY KEY,
  COMPONENT VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListMaritalStatus (
  ListMaritalStatusUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  ANSICode VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListMedication (
  MedicationUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  RxNorm VARCHAR(255) NULL,
  Strength VARCHAR(255) NULL,
  StrengthUnits VARCHAR(255) NULL,
  descdisplay VARCHAR(255) NULL,
  medid INT NULL
);

CREATE TABLE ListMessageSubType (
  ListMessageSubTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  MessageTypeUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListMessageType (
  MessageTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListMessageUrgency (
  MessageUrgencyUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListMisc (
  ListMiscUid CHAR(36) NOT NULL PRIMARY KEY,
  Val VARCHAR(255) NULL,
  ListType VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListNegationReason (
  NegationReasonUid CHAR(36) NOT NULL PRIMARY KEY,
  DescriptionUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  SnomedConceptID VARCHAR(255) NULL
);

CREATE TABLE ListObservation (
  ObservationUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  LOINCUid CHAR(36) NULL,
  LaboratoryOrderUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  ObservationTypeID INT NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListObservationItem (
  ObservationItemUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  LOINCUid CHAR(36) NULL,
  Measurement VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  SnomedConceptID VARCHAR(255) NULL
);

CREATE TABLE ListObservationOrder (
  ListObservationOrderUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ListPatientClass (
  PatientClassUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  ANSICode VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListPatientStatus (
  PatientStatusUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListPayerTypologySource (
  PayerTypologySourceUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListPaymentType (
  PaymentTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListPharmacy (
  PharmacyUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListPhoneType (
  PhoneTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListProcedure (
  ProcedureUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL,
  DescriptionUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  GenerateObservationOrder TINYINT(1) NULL DEFAULT 0,
  Inactive TINYINT(1) NULL DEFAULT 0,
  IsEM TINYINT(1) NULL DEFAULT 0,
  LOINCUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  LongDescription LONGTEXT NULL,
  Name VARCHAR(255) NULL,
  Notes LONGTEXT NULL,
  ProcedureCodeTypeUid CHAR(36) NULL,
  ProcedureGroupUid CHAR(36) NULL,
  ShortDescription LONGTEXT NULL,
  SnomedConceptID VARCHAR(255) NULL,
  UserDefined INT NULL,
  LaboratoryUid CHAR(36) NULL,
  MasterProcedureUid CHAR(36) NULL
);

CREATE TABLE ListProcedureGroup (
  ProcedureGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListProcedureHistoryTerm (
  ProcedureHistoryTermUid CHAR(36) NOT NULL PRIMARY KEY,
  HistoryGroupUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListProcedureModifier (
  ProcedureModifierUid CHAR(36) NOT NULL PRIMARY KEY,
  ANSICode VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  LongDescription LONGTEXT NULL,
  Modifier VARCHAR(255) NULL,
  ProcedureCodeTypeUid CHAR(36) NULL,
  ShortDescription LONGTEXT NULL
);

CREATE TABLE ListProcedurePanel (
  ListProcedurePanelUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ListProductParameter (
  ListProductParameterUid CHAR(36) NOT NULL PRIMARY KEY,
  GuidValue CHAR(36) NULL,
  ParameterName VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  IntegerValue INT NULL,
  StringValue VARCHAR(255) NULL,
  XMLValue LONGTEXT NULL,
  BoolValue VARCHAR(255) NULL
);

CREATE TABLE ListQuestion (
  QuestionUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  AnswerGroupUid CHAR(36) NULL,
  DescriptionUid CHAR(36) NULL,
  DisplayOrder INT NULL,
  HistoryGroupUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  SnomedConceptID VARCHAR(255) NULL,
  Header VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListRace (
  RaceUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  ANSICode VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListRelationship (
  RelationshipUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  ANSICode VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListReport (
  ReportUid CHAR(36) NOT NULL PRIMARY KEY,
  DefaultReportDefinition CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListReportRdl (
  ReportRdlUid CHAR(36) NOT NULL PRIMARY KEY,
  ReportUid CHAR(36) NULL,
  ReportDefinition LONGTEXT NULL
);

CREATE TABLE ListServiceSite (
  ServiceSiteUid CHAR(36) NOT NULL PRIMARY KEY,
  AddressUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  FinancialCenterUid CHAR(36) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  InternalSite TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  ServiceSiteTypeUid CHAR(36) NULL
);

CREATE TABLE ListServiceSiteType (
  ServiceSiteTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  ANSICode VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  UserDefined INT NULL
);

CREATE TABLE ListSIGQuantityUnitOfMeasure (
  SIGQuantityUnitOfMeasureUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ListSymptom (
  SymptomUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListSystem (
  SystemUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListTimeFrame (
  TimeFrameUid CHAR(36) NOT NULL PRIMARY KEY,
  AddToDate TINYINT(1) NULL DEFAULT 0,
  DefaultValue INT NULL,
  Name VARCHAR(255) NULL,
  TimespanUnitType VARCHAR(255) NULL,
  UseBirthDate TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListTypeofVaccine (
  TypeofVaccineUid CHAR(36) NOT NULL PRIMARY KEY,
  CVXCodeUid CHAR(36) NULL,
  CVXCodeUnspecifiedUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListUserDefinedControl (
  ListUserDefinedControlUid CHAR(36) NOT NULL PRIMARY KEY,
  Label VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  UserDefinedControlGroupUid CHAR(36) NULL
);

CREATE TABLE ListUserDefinedControlGroup (
  UserDefinedControlGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListUserDefinedData (
  UserDefinedDataUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ListUserDefinedTemplate (
  UserDefinedTemplateUid CHAR(36) NOT NULL PRIMARY KEY,
  UserDefinedControlGroupUid CHAR(36) NULL
);

CREATE TABLE ListUserSetting (
  UserSettingUid CHAR(36) NOT NULL PRIMARY KEY,
  ClinicalNoteTypes VARCHAR(255) NULL
);

CREATE TABLE ListVaccineFundingSource (
  VaccineFundingSourceUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Notes LONGTEXT NULL
);

CREATE TABLE ListVaccineMfr (
  ListVaccineMfrUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListVaccineRoute (
  ListVaccineRouteUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListVaccineSite (
  ListVaccineSiteUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE ListVFCEligibility (
  ListVFCEligibilityUid CHAR(36) NOT NULL PRIMARY KEY,
  Description LONGTEXT NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE MapItem (
  MapItemUid CHAR(36) NOT NULL PRIMARY KEY,
  FindTableToItemUid CHAR(36) NULL,
  MapItemToName VARCHAR(255) NULL,
  SubstitutionText LONGTEXT NULL,
  MapSourceUid CHAR(36) NULL,
  FindTableFromItemUid CHAR(36) NULL,
  Name VARCHAR(255) NULL
);

CREATE TABLE MapSource (
  MapSourceUid CHAR(36) NOT NULL PRIMARY KEY,
  Notes LONGTEXT NULL,
  Name VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  FindTableFromUid CHAR(36) NULL,
  FindTableToUid CHAR(36) NULL
);

CREATE TABLE MasterSnomedDescription (
  MasterSnomedDescriptionUid CHAR(36) NOT NULL PRIMARY KEY,
  DescriptionUid CHAR(36) NULL,
  conceptId VARCHAR(255) NULL,
  term VARCHAR(255) NULL,
  category VARCHAR(255) NULL
);

CREATE TABLE MedicationSIG (
  MedicationSIGUid CHAR(36) NOT NULL PRIMARY KEY,
  RXNORMCode VARCHAR(255) NULL,
  CreatedDateTime DATETIME NULL,
  DiscontinueReasonUid CHAR(36) NULL,
  DiscontinueRecordDate DATETIME NULL,
  FDB_CLASSID VARCHAR(255) NULL,
  FDB_GCN_SEQNO VARCHAR(255) NULL,
  FDB_HIC_SEQN VARCHAR(255) NULL,
  FDB_MEDID VARCHAR(255) NULL,
  FDB_MNID VARCHAR(255) NULL,
  FullTextSIG VARCHAR(255) NULL,
  IsAdministered TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  OverallStartDate DATETIME NULL,
  OverallStopDate DATETIME NULL,
  ProviderUid CHAR(36) NULL,
  SIGQuantityUnitOfMeasureUid CHAR(36) NULL,
  ScheduleEPCS VARCHAR(255) NULL,
  Strength VARCHAR(255) NULL,
  StrengthUnits VARCHAR(255) NULL
);

CREATE TABLE MessageAA (
  MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  Approved TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  Notes LONGTEXT NULL,
  Rejected TINYINT(1) NULL DEFAULT 0,
  RelAttachmentGroupUid CHAR(36) NULL
);

CREATE TABLE MessageHL7 (
  MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  LastModifiedDate DATETIME NULL,
  ObservationOrderUid CHAR(36) NULL,
  ReviewNotes LONGTEXT NULL
);

CREATE TABLE MessageNote (
  MessageNoteUid CHAR(36) NOT NULL PRIMARY KEY,
  CreatedDateTime DATETIME NULL,
  LastModifiedDate DATETIME NULL,
  MessageUid CHAR(36) NULL,
  Note LONGTEXT NULL
);

CREATE TABLE MessageTransmission (
  MessageTransmissionUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL,
  TranslatorAQN VARCHAR(255) NULL,
  TransmissionSettings LONGTEXT NULL,
  OutboundFilePrefix VARCHAR(255) NULL,
  OutboundFileSuffix VARCHAR(255) NULL,
  TestMode TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE MessageVaccineAdministration (
  MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  LastModifiedDate DATETIME NULL,
  Note LONGTEXT NULL
);

CREATE TABLE MU2_InterfaceDataMapping (
  MU2_InterfaceDataMappingUid CHAR(36) NOT NULL PRIMARY KEY,
  CCDCode VARCHAR(255) NULL,
  DataElementName VARCHAR(255) NULL,
  PRMCode VARCHAR(255) NULL,
  Rootid VARCHAR(255) NULL,
  TopicIndicator VARCHAR(255) NULL,
  CQMVersion VARCHAR(255) NULL
);

CREATE TABLE ObservationOrder (
  ObservationOrderUid CHAR(36) NOT NULL PRIMARY KEY,
  AbnormalFlag INT NULL,
  AbnormalFlagCode VARCHAR(255) NULL,
  AttachmentTypeUid CHAR(36) NULL,
  CyvirixAccessionNumber VARCHAR(255) NULL,
  ElectronicResult TINYINT(1) NULL DEFAULT 0,
  ExtractDateTime DATETIME NULL,
  LabAccessionNumber VARCHAR(255) NULL,
  LaboratoryUid CHAR(36) NULL,
  LaboratoryOrderUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  Notes LONGTEXT NULL,
  ObservationUid CHAR(36) NULL,
  OrderDate DATE NULL,
  OrderDateTime DATETIME NULL,
  OrderProviderUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  ReceiveDateTime DATETIME NULL,
  ResultDate DATETIME NULL,
  ResultDateTime DATETIME NULL,
  ResultStatusCode VARCHAR(255) NULL,
  ResultStatusID INT NULL,
  Technician VARCHAR(255) NULL,
  TrackingNum VARCHAR(255) NULL,
  UrgentTypeID INT NULL,
  VisitUid CHAR(36) NULL,
  VisitProcedureUid CHAR(36) NULL,
  ApproveDate DATETIME NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  IsDelete TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE ObservationValue (
  ObservationValueUid CHAR(36) NOT NULL PRIMARY KEY,
  AbnormalFlagCode VARCHAR(255) NULL,
  ApproveDate DATETIME NULL,
  ApproveProvider VARCHAR(255) NULL,
  ApproveProviderUid CHAR(36) NULL,
  DateTimeValue DATETIME NULL,
  DisplayOrder INT NULL,
  LaboratoryUid CHAR(36) NULL,
  LaboratoryLocationUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  MeasurementUnits VARCHAR(255) NULL,
  MetricValue1 VARCHAR(255) NULL,
  MetricValue2 VARCHAR(255) NULL,
  Modifier1Name VARCHAR(255) NULL,
  Modifier2Name VARCHAR(255) NULL,
  Name VARCHAR(255) NULL,
  Notes LONGTEXT NULL,
  ObservationItemUid CHAR(36) NULL,
  ObservationOrderUid CHAR(36) NULL,
  ObservationValue VARCHAR(255) NULL,
  ReferenceRange VARCHAR(255) NULL,
  ResultStatusCode VARCHAR(255) NULL,
  ResultStatusID INT NULL,
  StringMax VARCHAR(255) NULL,
  StringMin VARCHAR(255) NULL,
  VisitUid CHAR(36) NULL,
  IsVitals TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE Patient (
  PersonUid CHAR(36) NOT NULL PRIMARY KEY,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  MedicalRecordNumber VARCHAR(255) NULL,
  LastModifiedDate DATETIME NULL,
  PatientClassUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL,
  ServiceSiteUid CHAR(36) NULL,
  UserDefinedXml LONGTEXT NULL
);

CREATE TABLE PatientCareManagementLog (
  PatientCareManagementLogUid CHAR(36) NOT NULL PRIMARY KEY,
  IntegrationPartnerUid CHAR(36) NULL,
  IsCCM TINYINT(1) NULL DEFAULT 0,
  IsCPO TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  LogDate DATETIME NULL,
  LogMinutes INT NULL,
  LoggedFromMessageUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL,
  Received TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE PatientFamilyHistory (
  PatientFamilyHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  ActiveDate DATE NULL,
  HxRelationshipUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  Notes LONGTEXT NULL,
  PatientUid CHAR(36) NULL,
  RecordDateTime DATE NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE PatientFamilyHistoryDisease (
  PatientFamilyHistoryDiseaseUid CHAR(36) NOT NULL PRIMARY KEY,
  ActiveDate DATE NULL,
  DiseaseUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  PatientFamilyHistoryUid CHAR(36) NULL,
  RecordDateTime DATE NULL
);

CREATE TABLE PatientHistory (
  PatientHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  ActiveDate DATE NULL,
  ActiveStateUid CHAR(36) NULL,
  HistoryGroupDisplayOrder INT NULL,
  HistoryGroupName VARCHAR(255) NULL,
  HistoryGroupUid CHAR(36) NULL,
  InactiveDate DATETIME NULL,
  LastModifiedDate DATETIME NULL,
  Notes LONGTEXT NULL,
  OriginCreateTime DATE NULL,
  PatientUid CHAR(36) NULL,
  VisitProcedureUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE PatientHistoryDetail (
  PatientHistoryDetailUid CHAR(36) NOT NULL PRIMARY KEY,
  AnswerUid CHAR(36) NULL,
  AnswerName VARCHAR(255) NULL,
  Denies TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  PatientHistoryUid CHAR(36) NULL,
  QuestionDisplayOrder INT NULL,
  QuestionName VARCHAR(255) NULL,
  QuestionUid CHAR(36) NULL,
  RecordDateTime DATE NULL
);

CREATE TABLE PatientPartnerTransaction (
  PatientPartnerTransactionUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountName VARCHAR(255) NULL,
  AccountNumber VARCHAR(255) NULL,
  AccountType VARCHAR(255) NULL,
  Action VARCHAR(255) NULL,
  Amount DECIMAL(19,4) NULL,
  BranchID VARCHAR(255) NULL,
  ClientID VARCHAR(255) NULL,
  CreatedDateTime DATETIME NULL,
  EntryMethod VARCHAR(255) NULL,
  HL7PartnerUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  Notes LONGTEXT NULL,
  OriginalTransactionUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  PaymentMethod VARCHAR(255) NULL,
  PlanID VARCHAR(255) NULL,
  ReferenceNumber VARCHAR(255) NULL,
  SuperbillUid CHAR(36) NULL,
  TransactionTimeStamp DATETIME NULL,
  TransactionType VARCHAR(255) NULL,
  TransactionUid CHAR(36) NULL
);

CREATE TABLE PatientProblemDiagnosisHistory (
  PatientProblemDiagnosisHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  PatientUid CHAR(36) NULL,
  DiseaseUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  RecordDateTime DATETIME NULL,
  LastModifiedByUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE PatientProcedureHistory (
  PatientProcedureHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  ActiveDate DATETIME NULL,
  Code VARCHAR(255) NULL,
  GroupingUid CHAR(36) NULL,
  HistoryGroupUid CHAR(36) NULL,
  InactiveDate DATETIME NULL,
  IsCurrentHistoryRow TINYINT(1) NULL DEFAULT 0,
  PatientUid CHAR(36) NULL,
  PerformDate DATETIME NULL,
  PerformTimeFrameUid CHAR(36) NULL,
  ProcedureHistoryTermUid CHAR(36) NULL,
  ProcedureUid CHAR(36) NULL,
  TermName VARCHAR(255) NULL,
  VisitUid CHAR(36) NULL,
  LastModifiedByUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE PatientProviderRelationship (
  PatientProviderRelationshipUid CHAR(36) NOT NULL PRIMARY KEY,
  PatientUid CHAR(36) NULL,
  ProviderCareTypeUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL
);

CREATE TABLE Person (
  PersonUid CHAR(36) NOT NULL PRIMARY KEY,
  Address1Uid CHAR(36) NULL,
  Address2Uid CHAR(36) NULL,
  AkaFirstName VARCHAR(255) NULL,
  AkaLastName VARCHAR(255) NULL,
  BirthTime DATETIME NULL,
  Birthdate DATE NULL,
  Deathdate DATE NULL,
  DriverLicenseNumber VARCHAR(255) NULL,
  Email1 VARCHAR(255) NULL,
  FirstName VARCHAR(255) NULL,
  FullName VARCHAR(255) NULL,
  GenderUid CHAR(36) NULL,
  Hispanic TINYINT(1) NULL DEFAULT 0,
  Inactive TINYINT(1) NULL DEFAULT 0,
  IsPediatric TINYINT(1) NULL DEFAULT 0,
  LanguageUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  LastName VARCHAR(255) NULL,
  MainAccountUid CHAR(36) NULL,
  MaritalStatusUid CHAR(36) NULL,
  MiddleName VARCHAR(255) NULL,
  Notes LONGTEXT NULL,
  Phone1Uid CHAR(36) NULL,
  Phone2Uid CHAR(36) NULL,
  Phone3Uid CHAR(36) NULL,
  Phone4Uid CHAR(36) NULL,
  Prefix VARCHAR(255) NULL,
  PrimaryEthnicityUid CHAR(36) NULL,
  PrimaryRaceUid CHAR(36) NULL,
  SocialSecurityNumber VARCHAR(255) NULL,
  Suffix VARCHAR(255) NULL
);

CREATE TABLE PersonContact (
  PersonContactUid CHAR(36) NOT NULL PRIMARY KEY,
  PersonUid CHAR(36) NULL,
  ContactPersonUid CHAR(36) NULL,
  RelationshipUid CHAR(36) NULL
);

CREATE TABLE PersonEmployer (
  PersonEmployerUid CHAR(36) NOT NULL PRIMARY KEY,
  PersonUid CHAR(36) NULL,
  EmployerUid CHAR(36) NULL,
  EmploymentStatusUid CHAR(36) NULL,
  StartDate DATETIME NULL,
  EndDate DATETIME NULL
);

CREATE TABLE PersonInsurancePlan (
  PersonInsurancePlanUid CHAR(36) NOT NULL PRIMARY KEY,
  CorporationUid CHAR(36) NULL,
  EffectiveDate DATETIME NULL,
  ExpirationDate DATETIME NULL,
  InsurancePlanUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  PersonUid CHAR(36) NULL,
  PlanGroupID VARCHAR(255) NULL,
  PlanMemberID VARCHAR(255) NULL
);

CREATE TABLE Phone (
  PhoneUid CHAR(36) NOT NULL PRIMARY KEY,
  PhoneNumber VARCHAR(255) NULL,
  IsComplete TINYINT(1) NULL DEFAULT 0,
  PhoneType VARCHAR(255) NULL,
  PhoneTypeUid CHAR(36) NULL
);

CREATE TABLE PracticeSettings (
  PracticeSettingsUid CHAR(36) NOT NULL PRIMARY KEY,
  DefaultSystemARBatchOwnerUid CHAR(36) NULL,
  MainAddressUid CHAR(36) NULL,
  MainPhoneUid CHAR(36) NULL,
  Name VARCHAR(255) NULL,
  PayToServiceSiteUid CHAR(36) NULL,
  RouteDocumentFaxSendErrorToUserGroupUid CHAR(36) NULL,
  RxReportRdlUid CHAR(36) NULL,
  ScheduleIIRxReportRdlUid CHAR(36) NULL,
  StatementsByFinancialCenter TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE Provider (
  PersonUid CHAR(36) NOT NULL PRIMARY KEY,
  ClinicCenterUid CHAR(36) NULL,
  DefaultReviewerUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  IsBillingProvider TINYINT(1) NULL DEFAULT 0,
  RxReportRdlUid CHAR(36) NULL,
  UPIN VARCHAR(255) NULL,
  ProviderUid CHAR(36) NULL
);

CREATE TABLE ProviderSignature (
  ProviderSignatureUid CHAR(36) NOT NULL PRIMARY KEY,
  Signature LONGBLOB NULL
);

CREATE TABLE RawAttachment (
  RawAttachmentUid CHAR(36) NOT NULL PRIMARY KEY,
  AttachmentContent LONGBLOB NULL,
  AttachmentUid CHAR(36) NULL
);

CREATE TABLE RecordDisclosureAudit (
  RecordDisclosureAuditUid CHAR(36) NOT NULL PRIMARY KEY,
  TransmissionOutboundUid CHAR(36) NULL,
  Status INT NULL,
  StatusDate DATETIME NULL
);

CREATE TABLE RelAttachmentGroup (
  RelAttachmentGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  AttachmentGroupUid CHAR(36) NULL,
  MessageUid CHAR(36) NULL,
  ObservationOrderUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL,
  PersonUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE RelChargeTicketCategoryDiagnosis (
  RelChargeTicketCategoryDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  ChargeTicketDiagnosisUid CHAR(36) NULL
);

CREATE TABLE RelChargeTicketDiagnosis (
  RelChargeTicketDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  CodeDescription LONGTEXT NULL,
  RelChargeTicketCategoryDiagnosisUid CHAR(36) NULL
);

CREATE TABLE RelDpnGroupDpnNode (
  RelDpnGroupDpnNodeUid CHAR(36) NOT NULL PRIMARY KEY,
  DefaultFlag TINYINT(1) NULL DEFAULT 0,
  DisplayOrder INT NULL,
  DpnGroupUid CHAR(36) NULL,
  DpnNodeUid CHAR(36) NULL,
  EffectiveConjunctor VARCHAR(255) NULL,
  EffectiveName VARCHAR(255) NULL,
  EffectiveNaturalLanguage VARCHAR(255) NULL,
  IsNodeLeaf TINYINT(1) NULL DEFAULT 0,
  Name VARCHAR(255) NULL,
  NodeLevel INT NULL,
  ParentRelDpnGroupDpnNodeUid CHAR(36) NULL,
  PreSelected TINYINT(1) NULL DEFAULT 0,
  SnomedConceptID VARCHAR(255) NULL,
  SnomedDescriptionUid CHAR(36) NULL
);

CREATE TABLE RelHL7PartnerPatientConsent (
  RelHL7PartnerPatientConsentUid CHAR(36) NOT NULL PRIMARY KEY,
  PatientUid CHAR(36) NULL,
  IntegrationPartnerUid CHAR(36) NULL,
  HL7PartnerUid CHAR(36) NULL,
  IsConsented TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE RelHospitalRoundProvider (
  RelHospitalRoundProviderUid CHAR(36) NOT NULL PRIMARY KEY,
  ProviderUid CHAR(36) NULL,
  HospitalRoundUid CHAR(36) NULL
);

CREATE TABLE RelMessageHL7ObservationOrder (
  RelMessageHL7ObservationOrderUid CHAR(36) NOT NULL PRIMARY KEY,
  LastModifiedDate DATETIME NULL,
  MessageUid CHAR(36) NULL,
  ObservationOrderUid CHAR(36) NULL
);

CREATE TABLE RelObservationItemLaboratory (
  RelObservationItemLaboratoryUid CHAR(36) NOT NULL PRIMARY KEY,
  LaboratoryUid CHAR(36) NULL,
  ObservationItemUid CHAR(36) NULL,
  StringMax VARCHAR(255) NULL,
  StringMin VARCHAR(255) NULL
);

CREATE TABLE RelObservationObservationItem (
  RelObservationObservationItemUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  ObservationItemUid CHAR(36) NULL,
  ObservationUid CHAR(36) NULL
);

CREATE TABLE RelPatientMedication (
  RelPatientMedicationUid CHAR(36) NOT NULL PRIMARY KEY,
  ActiveDate DATETIME NULL,
  InactiveDate DATETIME NULL,
  MedicationSIGUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL
);

CREATE TABLE RelPatientStatus (
  RelPatientStatusUid CHAR(36) NOT NULL PRIMARY KEY,
  PatientStatusUid CHAR(36) NULL,
  PatientUid CHAR(36) NULL
);

CREATE TABLE RelPersonEthnicity (
  RelPersonEthnicityUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  EthnicityUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  PersonUid CHAR(36) NULL
);

CREATE TABLE RelPersonRace (
  RelPersonRaceUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  LastModifiedDate DATETIME NULL,
  PersonUid CHAR(36) NULL,
  RaceUid CHAR(36) NULL
);

CREATE TABLE RelProcedureDpn (
  RelProcedureDpnUid CHAR(36) NOT NULL PRIMARY KEY,
  DpnGroupUid CHAR(36) NULL,
  ForResultingProcedures TINYINT(1) NULL DEFAULT 0,
  ProcedureUid CHAR(36) NULL,
  UserDefinedTemplateUid CHAR(36) NULL
);

CREATE TABLE RelProcedureLaboratoryOrder (
  RelProcedureLaboratoryOrderUid CHAR(36) NOT NULL PRIMARY KEY,
  LaboratoryOrderUid CHAR(36) NULL,
  ProcedureUid CHAR(36) NULL
);

CREATE TABLE RelProcedureTypeofVaccine (
  RelProcedureTypeofVaccineUid CHAR(36) NOT NULL PRIMARY KEY,
  ProcedureUid CHAR(36) NULL,
  TypeofVaccineUid CHAR(36) NULL
);

CREATE TABLE RelQuestionAnswerSnomed (
  RelQuestionAnswerSnomedUid CHAR(36) NOT NULL PRIMARY KEY,
  AnswerSnomedConceptID VARCHAR(255) NULL,
  AnswerSnomedDescriptionUid CHAR(36) NULL,
  AnswerUid CHAR(36) NULL,
  QuestionUid CHAR(36) NULL
);

CREATE TABLE RelRosSystemSymptom (
  RelRosSystemSymptomUid CHAR(36) NOT NULL PRIMARY KEY,
  RosSymptomUid CHAR(36) NULL,
  RosSystemUid CHAR(36) NULL
);

CREATE TABLE RelTypeofVaccineTypeofVaccineElement (
  RelTypeofVaccineTypeofVaccineElementUid CHAR(36) NOT NULL PRIMARY KEY,
  TypeofVaccineUid CHAR(36) NULL,
  TypeofVaccineElementUid CHAR(36) NULL,
  VaccineUid CHAR(36) NULL
);

CREATE TABLE RelVaccineTypeofVaccine (
  RelVaccineTypeofVaccineUid CHAR(36) NOT NULL PRIMARY KEY,
  TypeofVaccineUid CHAR(36) NULL,
  VaccineUid CHAR(36) NULL
);

CREATE TABLE RelVisitMedication (
  RelVisitMedicationUid CHAR(36) NOT NULL PRIMARY KEY,
  CallingFromServer TINYINT(1) NULL DEFAULT 0,
  FulfillmentDateTime DATETIME NULL,
  FulfillmentSequentialNumber INT NULL,
  MedicationSIGUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  ePAStatus INT NULL,
  eRxStatus VARCHAR(255) NULL,
  eRxStatusUid CHAR(36) NULL,
  ePAStatusNote LONGTEXT NULL
);

CREATE TABLE Remark (
  RemarkUid CHAR(36) NOT NULL PRIMARY KEY,
  BillingType TINYINT(1) NULL DEFAULT 0,
  CreatedDateTime DATETIME NULL,
  DemographicType TINYINT(1) NULL DEFAULT 0,
  Message LONGTEXT NULL,
  OwnerType VARCHAR(255) NULL,
  RemarkTypeUid CHAR(36) NULL,
  SchedulingType TINYINT(1) NULL DEFAULT 0,
  OwnerUid CHAR(36) NULL,
  CreatedByUid CHAR(36) NULL,
  Owner VARCHAR(255) NULL,
  RemarkType VARCHAR(255) NULL
);

CREATE TABLE RemarkType (
  RemarkTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  RemarkType VARCHAR(255) NULL
);

CREATE TABLE SecurityUserGroup (
  SecurityUserGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  SecurityUid CHAR(36) NULL,
  ObjectName VARCHAR(255) NULL,
  ObjectUid CHAR(36) NULL,
  UserGroupUid CHAR(36) NULL,
  Permission INT NULL
);

CREATE TABLE SIGDetail (
  SIGDetailUid CHAR(36) NOT NULL PRIMARY KEY,
  DosageQuantity VARCHAR(255) NULL,
  DosageUnit VARCHAR(255) NULL,
  Frequency VARCHAR(255) NULL,
  ItemStartDate DATETIME NULL,
  ItemStopDate DATETIME NULL,
  MedicationSIGUid CHAR(36) NULL
);

CREATE TABLE SMSReplyHistory (
  SMSReplyHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  ReplyXml LONGTEXT NULL,
  CreatedDate DATETIME NULL
);

CREATE TABLE StatementBatch (
  StatementBatchUid CHAR(36) NOT NULL PRIMARY KEY,
  StatementActionUid CHAR(36) NULL
);

CREATE TABLE StatementBatchDetail (
  StatementBatchDetailUid CHAR(36) NOT NULL PRIMARY KEY,
  StatementBatchUid CHAR(36) NULL,
  AccountResponsiblePartyUid CHAR(36) NULL,
  FinancialCenterUid CHAR(36) NULL
);

CREATE TABLE Superbill (
  SuperbillUid CHAR(36) NOT NULL PRIMARY KEY,
  AppointmentUid CHAR(36) NULL,
  ClaimingProviderUid CHAR(36) NULL,
  ExternalID VARCHAR(255) NULL,
  InsuranceBalance DECIMAL(19,4) NULL,
  PatientUid CHAR(36) NULL,
  PatientBalance DECIMAL(19,4) NULL,
  SuperbillStatusUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  ARBatchUid CHAR(36) NULL,
  DateOfService DATETIME NULL,
  CareTypeUid CHAR(36) NULL,
  CareManagementLogMonth VARCHAR(255) NULL
);

CREATE TABLE SuperbillDiagnosis (
  SuperbillDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  Code10 VARCHAR(255) NULL,
  CodeDescription LONGTEXT NULL,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE SuperbillProcedure (
  SuperbillProcedureUid CHAR(36) NOT NULL PRIMARY KEY,
  DFTGeneratedDateTime DATETIME NULL,
  PatientBalance DECIMAL(19,4) NULL,
  SuperbillUid CHAR(36) NULL,
  ProcedureUid CHAR(36) NULL,
  Units INT NULL,
  DisplayOrder INT NULL
);

CREATE TABLE TimeFrame (
  TimeFrameUid CHAR(36) NOT NULL PRIMARY KEY,
  Answer VARCHAR(255) NULL,
  FuzzyDate DATETIME NULL,
  Value VARCHAR(255) NULL
);

CREATE TABLE TransmissionConfiguration (
  TransmissionConfigurationUid CHAR(36) NOT NULL PRIMARY KEY,
  TransmissionType VARCHAR(255) NULL,
  AdditionalConfigurationXML LONGTEXT NULL,
  AdditionalOutboundXML LONGTEXT NULL,
  AutoQueueLastRun DATETIME NULL,
  CorepointClientID VARCHAR(255) NULL,
  CorepointDownloaderAQN VARCHAR(255) NULL,
  CorepointMachineID VARCHAR(255) NULL,
  IntegrationPartnerUid CHAR(36) NULL,
  RegistrationURL VARCHAR(255) NULL,
  TestMode TINYINT(1) NULL DEFAULT 0,
  TestRegistrationURL VARCHAR(255) NULL,
  Description VARCHAR(255) NULL,
  AutoQueue TINYINT(1) NOT NULL DEFAULT 0,
  AutoSend TINYINT(1) NOT NULL DEFAULT 1,
  AutoDownload TINYINT(1) NOT NULL DEFAULT 0,
  AutoProcessDownloads TINYINT(1) NOT NULL DEFAULT 0,
  OutboundQueueGeneratorAQN VARCHAR(255) NULL,
  CorepointSenderAQN VARCHAR(255) NULL,
  CorepointDataExportGeneratorAQN VARCHAR(255) NULL,
  CorepointDownloadProcessorAQN VARCHAR(255) NULL
);

CREATE TABLE TransmissionData (
  TransmissionDataUid CHAR(36) NOT NULL PRIMARY KEY,
  ClaimClearingHouseUid CHAR(36) NULL,
  DataContent LONGTEXT NULL,
  Filename VARCHAR(255) NULL,
  IsError TINYINT(1) NULL DEFAULT 0,
  LastError LONGTEXT NULL,
  MessageProcessed TINYINT(1) NULL DEFAULT 0,
  RawMessage LONGTEXT NULL,
  TransmissionType VARCHAR(255) NULL,
  TransmissionReceivedDate DATETIME NULL,
  IsDownloadComplete TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE TransmissionOutbound (
  TransmissionOutboundUid CHAR(36) NOT NULL PRIMARY KEY,
  RawMessage LONGTEXT NULL,
  TransmissionControlXML LONGTEXT NULL,
  EnqueuedTimestamp DATETIME NULL,
  Status INT NULL,
  Description LONGTEXT NULL,
  ForeignObjectUid CHAR(36) NULL,
  LastError LONGTEXT NULL,
  LastTransmissionAttempt DATETIME NULL,
  NextSendAttempt DATETIME NULL,
  NumberOfTransmissionAttempts INT NULL,
  PatientUid CHAR(36) NULL,
  SuccessfulTransmissionTimestamp DATETIME NULL,
  TransmissionType VARCHAR(255) NULL
);

CREATE TABLE UserGroupMember (
  UserGroupMemberUid CHAR(36) NOT NULL PRIMARY KEY,
  MemberUserUid CHAR(36) NULL,
  UserGroupUid CHAR(36) NULL
);

CREATE TABLE ViewFindRosSystemSymptom (
  ViewFindRosSystemSymptomUid CHAR(36) NOT NULL PRIMARY KEY,
  RosSymptomUid CHAR(36) NULL
);

CREATE TABLE ViewInterfaceMessageStructure (
  ViewInterfaceMessageStructureUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ViewMasterProcedure (
  ViewMasterProcedureUid CHAR(36) NOT NULL PRIMARY KEY,
  MasterProcedureUid CHAR(36) NULL,
  Code VARCHAR(255) NULL
);

CREATE TABLE ViewStatementResponsiblePartyStringDates (
  RPUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE ViewStatementResponsiblePartyStringDatesbyFinancialCenter (
  RPUid CHAR(36) NOT NULL PRIMARY KEY,
  FinancialCenterUid CHAR(36) NULL
);

CREATE TABLE ViewVisitAssessmentForm (
  ViewVisitAssessmentFormUid CHAR(36) NOT NULL PRIMARY KEY,
  XmlData LONGTEXT NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE Visit (
  VisitUid CHAR(36) NOT NULL PRIMARY KEY,
  AccountUid CHAR(36) NULL,
  AccountPeriodUid CHAR(36) NULL,
  AppointmentUid CHAR(36) NULL,
  ClinicalNoteTypeUid CHAR(36) NULL,
  CosignStatusID INT NULL,
  DefaultEndTime DATETIME NULL,
  DefaultStartTime DATETIME NULL,
  FinancialCenterUid CHAR(36) NULL,
  IsCompleted TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  PatientUid CHAR(36) NULL,
  PatientCaseUid CHAR(36) NULL,
  PersonUid CHAR(36) NULL,
  ProviderUid CHAR(36) NULL,
  ProviderCareTypeUid CHAR(36) NULL,
  ReferredByProviderUid CHAR(36) NULL,
  RenderingProviderUid CHAR(36) NULL,
  ServiceSiteUid CHAR(36) NULL,
  SuperbillRequired TINYINT(1) NULL DEFAULT 0,
  VisitDate DATE NULL,
  VisitTypeUid CHAR(36) NULL,
  CompletedDate DATETIME NULL
);

CREATE TABLE VisitCC (
  VisitCCUid CHAR(36) NOT NULL PRIMARY KEY,
  Description LONGTEXT NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE VisitComment (
  VisitCommentUid CHAR(36) NOT NULL PRIMARY KEY,
  SOComment LONGTEXT NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE VisitComplexity (
  VisitUid CHAR(36) NOT NULL PRIMARY KEY
);

CREATE TABLE VisitDiagnosis (
  VisitDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL,
  DiagnosisUid CHAR(36) NULL,
  DisplayOrder INT NULL,
  LastModifiedDate DATETIME NULL,
  Name VARCHAR(255) NULL,
  VisitUid CHAR(36) NULL
);

CREATE TABLE VisitProcedure (
  VisitProcedureUid CHAR(36) NOT NULL PRIMARY KEY,
  Code VARCHAR(255) NULL,
  DisplayOrder INT NULL,
  DpnGroupUid CHAR(36) NULL,
  DpnXml LONGTEXT NULL,
  IsPerformed TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  Name VARCHAR(255) NULL,
  NegationReasonUid CHAR(36) NULL,
  Notes LONGTEXT NULL,
  ProcedureUid CHAR(36) NULL,
  ProcedureModifier1Uid CHAR(36) NULL,
  Unit INT NULL,
  UserDefinedProcedureNoteXml LONGTEXT NULL,
  UserDefinedTemplateUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  IsDelete TINYINT(1) NULL DEFAULT 0,
  IsEM TINYINT(1) NULL DEFAULT 0
);

CREATE TABLE VisitProcedureDiagnosis (
  VisitProcedureDiagnosisUid CHAR(36) NOT NULL PRIMARY KEY,
  DisplayOrder INT NULL,
  LastModifiedDate DATETIME NULL,
  VisitDiagnosisUid CHAR(36) NULL,
  VisitProcedureUid CHAR(36) NULL
);

CREATE TABLE VisitRos (
  VisitRosUid CHAR(36) NOT NULL PRIMARY KEY,
  AllNormalFlag TINYINT(1) NULL DEFAULT 0,
  DenyFlag TINYINT(1) NULL DEFAULT 0,
  DisplayOrder INT NULL,
  IsAddendum TINYINT(1) NULL DEFAULT 0,
  IsDelete TINYINT(1) NULL DEFAULT 0,
  IsPatientInput TINYINT(1) NULL DEFAULT 0,
  LastModifiedDate DATETIME NULL,
  NeedToReview TINYINT(1) NULL DEFAULT 0,
  ProviderReviewed TINYINT(1) NULL DEFAULT 0,
  RosSymptomName VARCHAR(255) NULL,
  RosSymptomUid CHAR(36) NULL,
  RosSystemDisplayOrder INT NULL,
  RosSystemName VARCHAR(255) NULL,
  RosSystemSystemDisplayOrder INT NULL,
  RosSystemUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL
);

-- A partner message's definition: its field mapping and the processor that consumes or generates it.
CREATE OR REPLACE VIEW MessageXmlDefinition AS
SELECT pm.HL7PartnerMessageUid AS MessageXmlDefinitionUid, pm.FieldMappingTable, pm.FindTableMappingXml,
  pm.HL7PartnerMessageUid, pm.HL7PartnerUid, pm.MessageEvent, pm.MessageType, pm.ProcessorAQN
FROM HL7PartnerMessage pm;

-- Received messages with the processor their partner message is consumed by (MessageProcessor reads it).
CREATE OR REPLACE VIEW MessagesToConsume AS
SELECT m.HL7MessageUid, m.Status, m.LastModifiedDate, m.XmlMessage, m.HL7PartnerMessageUid, pm.HL7PartnerUid,
  pm.MessageType, pm.MessageEvent, m.HL7PartnerMessageUid AS MessageXmlDefinitionUid, pm.ProcessorAQN
FROM HL7Message m
  JOIN HL7PartnerMessage pm ON pm.HL7PartnerMessageUid = m.HL7PartnerMessageUid;

-- Action type objects waiting for an outbound message (a failed one stays, flagged ProcessingError, and is tried again).
CREATE OR REPLACE VIEW MessagesToGenerate AS
SELECT a.HL7ActionTypeObjectUid, a.ActionType, a.ObjectType, a.ObjectUid, a.MessageContextXML, a.HL7PartnerMessageUid,
  a.HL7PartnerMessageUid AS MessageXmlDefinitionUid
FROM HL7ActionTypeObject a;

-- Outbound messages for the transmitters.
CREATE OR REPLACE VIEW MessagesToSend AS
SELECT m.HL7MessageUid, m.HL7PartnerMessageUid, m.MessageControlID, m.RawMessage, m.XmlMessage, m.Status
FROM HL7Message m;

CREATE OR REPLACE VIEW HL7MessagesView AS
SELECT m.HL7MessageUid, m.XmlMessage, p.Name, pm.MessageType, pm.FieldMappingTable
FROM HL7Message m
  JOIN HL7PartnerMessage pm ON pm.HL7PartnerMessageUid = m.HL7PartnerMessageUid
  JOIN HL7Partner p ON p.HL7PartnerUid = pm.HL7PartnerUid;

-- Birth dates at noon, as the interface engine writes and searches them (ProcessorMessageBase.CleanBirthDate).
CREATE OR REPLACE VIEW ViewFindPatient AS
SELECT pe.PersonUid, TIMESTAMP(pe.Birthdate, '12:00:00') AS Birthdate, pe.FullName, pe.LastName, pe.FirstName, pe.SocialSecurityNumber, pt.Inactive,
  pt.ExternalID, pt.MedicalRecordNumber, ph.PhoneNumber
FROM Patient pt
  JOIN Person pe ON pe.PersonUid = pt.PersonUid
  LEFT JOIN Phone ph ON ph.PhoneUid = pe.Phone1Uid;

CREATE OR REPLACE VIEW ViewProvider AS
SELECT pr.PersonUid, pe.FirstName, pe.LastName, pe.MiddleName, pr.Inactive, pr.ExternalID,
  CASE WHEN EXISTS (SELECT 1 FROM UserPRM u WHERE u.PersonUid = pr.PersonUid AND COALESCE(u.Inactive, 0) = 0) THEN 1 ELSE 0 END AS IsActiveUser
FROM Provider pr
  JOIN Person pe ON pe.PersonUid = pr.PersonUid;

CREATE OR REPLACE VIEW ViewFindProvider AS
SELECT pr.PersonUid, pr.ExternalID, pe.FirstName, pe.LastName, pe.MiddleName
FROM Provider pr
  JOIN Person pe ON pe.PersonUid = pr.PersonUid;

-- A superbill's patient liability not yet distributed (distributions lower PatientBalance).
CREATE OR REPLACE VIEW AR_ViewSuperbillAggregate AS
SELECT s.SuperbillUid, s.PatientBalance AS UnAssignedLiabilityBalance
FROM Superbill s;
