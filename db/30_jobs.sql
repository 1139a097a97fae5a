-- The interface engine's scheduled jobs of its top level (jobs area): their Job rows and schedules (inactive: each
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

-- Payment types of Processor/CSV/Constants/CSVPaymentMethod.cs and of ClearGageCSVProcessor (its fixed uids, ACH, and
-- SystemGuid.PaymentTypePureAdjustmentUid for discounts).
INSERT INTO ListPaymentType (PaymentTypeUid, Name) VALUES
  ('40814717-1DA2-47F4-B137-C7E685DD944B', 'Cash'), ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B02', 'Check'),
  ('95145AD5-0373-4CDD-90D5-7E3601C83680', 'Credit Card'), ('0B47F0A6-B8FE-4F1F-AEC0-769F26F87873', 'Visa'),
  ('9EA4C67F-27F7-41A3-B247-58DD712E5DA3', 'Mastercard'), ('4F1F3C2E-8D0A-4A37-9E0B-1C5A7D2E3B06', 'Discover'),
  ('5E0BE267-BCCF-4FED-B68A-3ADCD61C098C', 'American Express'), ('71728EC1-173C-45F2-AE99-C8515904F230', 'ACH'),
  ('D65CE417-5886-51A5-9572-C36E3D4AAC4B', 'Pure Adjustment');

-- The partner jobs of its Transmission namespace, inactive until a practice sets up the partner (README): the
-- CircleLink and Persivia care-management imports hourly, PointClickCare's visit documents and the delimited report
-- nightly.
INSERT INTO Job (JobUid, Name, AssemblyQualifiedName) VALUES
  ('8F0148F2-1A2D-402D-9CC4-CE93D4527C8A', 'CircleLink CCM Batch Data', 'cyviRix.Framework.InterfaceEngine.Transmission.CircleLinkCCMGetBatchData, InterfaceEngine'),
  ('E6FFBAF4-6405-4BE0-BFF8-1AD1C975F0D0', 'Persivia CCM Batch Data', 'cyviRix.Framework.InterfaceEngine.Transmission.PersiviaCCMGetBatchData, InterfaceEngine'),
  ('840C9600-9095-495D-A60A-F8322C480307', 'PointClickCare Nightly', 'cyviRix.Framework.InterfaceEngine.Transmission.PointClickCareNightlyJob, InterfaceEngine'),
  ('436B66E0-EBD5-42A3-9651-E8E4406DDB9D', 'Generic Send Delimited File', 'cyviRix.Framework.InterfaceEngine.Transmission.GenericSendDelimitedFile, InterfaceEngine');

-- Daily time base C0F62C7D-... (03_seed.sql): hour, minute, weekdays only.
INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval, MethodParams, Inactive) VALUES
  ('5AD285F9-F33A-4BF8-B15F-E1521B134251', 'CircleLink CCM batch data hourly', '8F0148F2-1A2D-402D-9CC4-CE93D4527C8A', 'A69F6306-F179-4183-A4CC-8797B4E1437F', NOW(), '0', NULL, 1),
  ('6971206A-66C3-4152-91E9-3690B96FAF1B', 'Persivia CCM batch data hourly', 'E6FFBAF4-6405-4BE0-BFF8-1AD1C975F0D0', 'A69F6306-F179-4183-A4CC-8797B4E1437F', NOW(), '0', NULL, 1),
  ('260625AB-06E5-423F-8999-D9AA2EE3ACF4', 'PointClickCare visit documents nightly', '840C9600-9095-495D-A60A-F8322C480307', 'C0F62C7D-C28A-496E-8056-365FD58D4E7E', NOW(), '2,0,0', NULL, 1),
  ('F544B4B2-2D77-4F17-9371-3BA9D74FBB52', 'Generic send delimited file nightly', '436B66E0-EBD5-42A3-9651-E8E4406DDB9D', 'C0F62C7D-C28A-496E-8056-365FD58D4E7E', NOW(), '3,0,0',
   '<Control Name="findPartnerMessage" Value="" Guid=""/><Control Name="findReport" Value=""/><Control Name="prmTextBoxFilter" Value=""/><Control Name="prmTextBoxDelimiter" Value="|"/>', 1);

-- PointClickCareNightlyJob's record of each visit's last send (Sent, or the error of a failed send).
CREATE TABLE PCCVisitSend (
  VisitUid CHAR(36) NOT NULL PRIMARY KEY,
  IsStrikeOut TINYINT(1) NOT NULL DEFAULT 0,
  Sent TINYINT(1) NOT NULL DEFAULT 0,
  ErrorMessage LONGTEXT NULL,
  LastModifiedDate DATETIME NOT NULL
);

DELIMITER //
-- The visits PointClickCareNightlyJob sends: completed visits at a service site that an active "Pointclickcare%" map
-- source maps to a facility, not yet sent or whose last send failed.
CREATE PROCEDURE cus_PCC_GetFailedVisitSends()
BEGIN
  SELECT v.VisitUid FROM Visit v
  WHERE v.IsCompleted = 1 AND NOT EXISTS (SELECT 1 FROM PCCVisitSend s WHERE s.VisitUid = v.VisitUid AND s.Sent = 1)
    AND EXISTS (SELECT 1 FROM MapItem i JOIN MapSource m ON m.MapSourceUid = i.MapSourceUid
      WHERE m.Name LIKE 'Pointclickcare%' AND m.Inactive = 0 AND i.FindTableFromItemUid = v.ServiceSiteUid);
END //

-- A visit sent (IsStrikeOut 'True' or 'False', as the job passes it).
CREATE PROCEDURE cus_PCC_UpsertVisitSend(IN visitUid CHAR(36), IN IsStrikeOut VARCHAR(5), IN errorMessage LONGTEXT)
BEGIN
  REPLACE INTO PCCVisitSend (VisitUid, IsStrikeOut, Sent, ErrorMessage, LastModifiedDate) VALUES (visitUid, IsStrikeOut = 'True', 1, errorMessage, NOW());
END //

-- A visit whose send failed, with the error.
CREATE PROCEDURE cus_PCC_UpsertFailedVisitSend(IN visitUid CHAR(36), IN IsStrikeOut VARCHAR(5), IN errorMessage LONGTEXT)
BEGIN
  REPLACE INTO PCCVisitSend (VisitUid, IsStrikeOut, Sent, ErrorMessage, LastModifiedDate) VALUES (visitUid, IsStrikeOut = 'True', 0, errorMessage, NOW());
END //

-- GenericSendDelimitedFile's report as an outbound message of the partner message, waiting to be sent as the messages
-- MessageProcessor generates do (Status SAVED = 7); the text is both the raw message and the one the translators read.
CREATE PROCEDURE Cus_InsertDelimitedFileIntoHL7Message(IN HL7PartnerMessageUid CHAR(36), IN message LONGTEXT)
BEGIN
  INSERT INTO HL7Message (HL7MessageUid, HL7PartnerMessageUid, RawMessage, XmlMessage, Status, LastModifiedDate)
  VALUES (UUID(), HL7PartnerMessageUid, message, message, 7, NOW());
END //
DELIMITER ;
