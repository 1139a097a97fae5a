-- The interface engine's scheduled jobs of 007's top level (jobs area): their Job rows and schedules (inactive: each
-- needs a partner, a fax server or credentials first), the care-management reviews the superbill job reads, and the
-- payment types the CSV payment imports fall back to. The entity tables are in 10_entities.sql.

INSERT INTO Job (JobUid, Name, AssemblyQualifiedName) VALUES
  ('999E75FB-D013-4B60-B378-61DE63730C66', 'AdvancedMD Listener', 'cyviRix.Framework.InterfaceEngine.AdvancedMDListener, InterfaceEngine'),
  ('563666FE-79DA-481E-B2FC-BFA63D259BEE', 'AdvancedMD Lookup Data Listener', 'cyviRix.Framework.InterfaceEngine.AdvancedMDLookUpDataListener, InterfaceEngine'),
  ('567AF8CB-0FB5-4C4D-A636-B2268469CF37', 'Check Fax Status', 'cyviRix.Framework.InterfaceEngine.CheckFaxStatus, InterfaceEngine'),
  ('C264A279-05DC-4C0D-95CA-9F722D5CC374', 'Diagnosis Description Lookup', 'cyviRix.Framework.InterfaceEngine.DiagnosisDescriptionLookupJob, InterfaceEngine'),
  ('259C5F83-AE77-400B-B171-CD4A0FE9E84D', 'ERA Message Processor', 'cyviRix.Framework.InterfaceEngine.ERAMessageProcessor, InterfaceEngine'),
  ('3D33927A-F79E-4039-A9C0-6200BC6F9D94', 'Care Management Superbills', 'cyviRix.Framework.InterfaceEngine.PatientCareManagementCreateSuperbill, InterfaceEngine'),
  ('EFEC014D-A9FA-43B2-9E38-54B064C9AA24', 'Send Fax', 'cyviRix.Framework.InterfaceEngine.SendFax, InterfaceEngine');

-- Time bases: Minutes 0898DE28-..., Hourly A69F6306-... (03_seed.sql). CheckFaxStatus's schedule has the uid its failure
-- notices name (CheckFaxStatus.cs).
INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval, MethodParams, Inactive) VALUES
  ('4F029EF2-7FCE-45A0-BF9C-E4EB45AD6309', 'AdvancedMD patients and visits every 15 minutes', '999E75FB-D013-4B60-B378-61DE63730C66', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '15',
   '<Control PatientPartnerMessageUid="" AppointmentPartnerMessageUid="" UserName="" Password="" Appname="" OfficeCode="" URL="" DateTime="" CutoffDate=""/>', 1),
  ('FEC37DFE-7B22-459F-B2C3-1351B8E6DBD8', 'AdvancedMD code lists hourly', '563666FE-79DA-481E-B2FC-BFA63D259BEE', 'A69F6306-F179-4183-A4CC-8797B4E1437F', NOW(), '0',
   '<Control PatientPartnerMessageUid="" AppointmentPartnerMessageUid="" UserName="" Password="" Appname="" OfficeCode="" URL="" DateTime=""/>', 1),
  ('0367D315-3D79-4A2E-981F-CAD47937E1ED', 'Check fax status every 5 minutes', '567AF8CB-0FB5-4C4D-A636-B2268469CF37', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '5', NULL, 1),
  ('52DE14D5-7822-4D48-9ABF-C500200CB478', 'Diagnosis descriptions hourly', 'C264A279-05DC-4C0D-95CA-9F722D5CC374', 'A69F6306-F179-4183-A4CC-8797B4E1437F', NOW(), '0', NULL, 1),
  ('3A781514-5D6E-4376-88EF-F7B86E1FBD44', 'ERA messages every 10 minutes', '259C5F83-AE77-400B-B171-CD4A0FE9E84D', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '10', NULL, 1),
  ('A5D00568-4CAC-438B-B0D9-1F856BE9815E', 'Care management superbills hourly', '3D33927A-F79E-4039-A9C0-6200BC6F9D94', 'A69F6306-F179-4183-A4CC-8797B4E1437F', NOW(), '0',
   '<Control Name="prmCheckBoxCCM" Value="true"/><Control Name="prmRadioButtonCCMStaffMinutes" Value="false"/><Control Name="prmCheckBoxCPO" Value="true"/><Control Name="prmCheckBoxBHI" Value="true"/><Control Name="prmCheckBoxAPCM" Value="true"/><Control Name="prmCheckBoxGUIDE" Value="true"/>', 1),
  ('B0A7C5E2-6F3D-4E8A-9C41-2D7E5F8A1B63', 'Send faxes every minute', 'EFEC014D-A9FA-43B2-9E38-54B064C9AA24', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1', NULL, 1);

-- Care types (PatientCareManagementService.GetCareTypeUid).
CREATE TABLE ListCareType (
  CareTypeUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(20) NOT NULL
);
INSERT INTO ListCareType (CareTypeUid, Name) VALUES
  ('6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1001', 'CCM'), ('6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1002', 'CPO'),
  ('6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1003', 'BHI'), ('6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1004', 'APCM'),
  ('6C1D8A40-3E0B-4F3A-9D51-0A7F3C2B1005', 'GUIDE');

-- A provider's accepted review of a patient's care-management minutes of one month (LogMonth 'yyyy-MM').
CREATE TABLE PatientCareManagementReview (
  PatientCareManagementReviewUid CHAR(36) NOT NULL PRIMARY KEY,
  PatientUid CHAR(36) NOT NULL,
  ProviderUid CHAR(36) NOT NULL,
  CareTypeUid CHAR(36) NOT NULL,
  LogMonth CHAR(7) NOT NULL,
  ApprovedMinutes INT NOT NULL DEFAULT 0,
  IsComplex TINYINT(1) NOT NULL DEFAULT 0,
  IsCOCM TINYINT(1) NOT NULL DEFAULT 0,
  IsGeneral TINYINT(1) NOT NULL DEFAULT 0,
  Accepted TINYINT(1) NOT NULL DEFAULT 0
);

-- Accepted reviews whose month and care type the patient has no superbill for yet.
CREATE VIEW ViewPatientCareManagementReviewAcceptedWithNoSuperbill AS
SELECT r.PatientCareManagementReviewUid, r.PatientUid, r.ProviderUid, r.CareTypeUid, t.Name AS CareType, r.LogMonth,
       r.ApprovedMinutes, r.IsComplex, r.IsCOCM, r.IsGeneral
FROM PatientCareManagementReview r JOIN ListCareType t ON t.CareTypeUid = r.CareTypeUid
WHERE r.Accepted = 1 AND NOT EXISTS (SELECT 1 FROM Superbill s WHERE s.PatientUid = r.PatientUid
  AND s.CareTypeUid = r.CareTypeUid AND s.CareManagementLogMonth = r.LogMonth);

-- Payment types of Processor/CSV/Constants/CSVPaymentMethod.cs.
INSERT INTO ListPaymentType (PaymentTypeUid, Name) VALUES
  ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B01', 'Cash'), ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B02', 'Check'),
  ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B03', 'Credit Card'), ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B04', 'Visa'),
  ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B05', 'Mastercard'), ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B06', 'Discover'),
  ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B07', 'American Express');
