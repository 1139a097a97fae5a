-- The message assemblies of results, orders, immunisations and documents (MessageAssemblies, QRDA/C-CDA import):
-- the procedures they call and the two counters they keep. The entity tables are in 10_entities.sql.

-- Named counters (GetSeedValue) and the Real World Testing usage metrics (RWTWriteMetric).
CREATE TABLE SeedValue (
  SeedName VARCHAR(64) NOT NULL PRIMARY KEY,
  SeedValue INT NOT NULL
);

CREATE TABLE RWTMetric (
  RWTMetricId INT AUTO_INCREMENT PRIMARY KEY,
  MetricType VARCHAR(64) NOT NULL,
  MetricSubType VARCHAR(64) NOT NULL,
  CreatedDateTime DATETIME NOT NULL
);

DELIMITER //

-- The next value of a named counter (the first is 1).
CREATE PROCEDURE GetSeedValue(IN SeedName VARCHAR(64))
BEGIN
  INSERT INTO SeedValue (SeedName, SeedValue) VALUES (SeedName, 1) ON DUPLICATE KEY UPDATE SeedValue = SeedValue + 1;
  SELECT s.SeedValue FROM SeedValue s WHERE s.SeedName = SeedName;
END //

-- One usage metric of the Real World Testing reports.
CREATE PROCEDURE RWTWriteMetric(IN MetricType VARCHAR(64), IN MetricSubType VARCHAR(64))
BEGIN
  INSERT INTO RWTMetric (MetricType, MetricSubType, CreatedDateTime) VALUES (MetricType, MetricSubType, NOW());
END //

-- The CMS number of the eCQM whose QRDA document names this measure (its version-specific id).
CREATE PROCEDURE ProcessQRDA_GetCMSNumber(IN MeasureUID VARCHAR(64))
BEGIN
  SELECT c.CQMUid, c.CMS AS CMSNumber FROM ListCQM c WHERE c.MeasureUID = MeasureUID;
END //

-- The product codes a QDM value set maps to (a negated or null-flavored code names only its value set): those of the
-- newest CQM version, or of all versions with AllRows = 'true'.
CREATE PROCEDURE ProcessQRDA_NegationProcedure(IN MeasureUID VARCHAR(64), IN ValueSet VARCHAR(255), IN AllRows VARCHAR(5))
BEGIN
  SELECT m.MU2_InterfaceDataMappingUid, m.PRMCode, m.CCDCode, m.CQMVersion FROM MU2_InterfaceDataMapping m
  WHERE m.TopicIndicator = ValueSet
    AND (AllRows = 'true' OR m.CQMVersion = (SELECT MAX(v.CQMVersion) FROM MU2_InterfaceDataMapping v WHERE v.TopicIndicator = ValueSet))
  ORDER BY m.CQMVersion DESC;
END //

-- The drug-database ids of the medications named by "code;RXNORM;name" tuples (separated by '|'): the medid of the list
-- medication with that RxNorm code (the drug database's other ids are not held here).
CREATE PROCEDURE LoadCCDAMapImportMedication(IN TupleList TEXT)
BEGIN
  SELECT m.MedicationUid AS CCDAMapImportMedicationUid, CAST(m.medid AS CHAR) AS medid, m.medid AS medidNull,
    NULL AS gcnseqno, NULL AS hicl, NULL AS mnid, NULL AS classid
  FROM ListMedication m
  WHERE FIND_IN_SET(CONCAT(m.RxNorm, ';RXNORM'), REPLACE(REGEXP_REPLACE(TupleList, ';RXNORM;[^|]*', ';RXNORM'), '|', ',')) > 0;
END //

DELIMITER ;

-- The urgencies the result processors give the provider's result message.
INSERT INTO ListMessageUrgency (MessageUrgencyUid, Name) VALUES
  ('6A1F3C20-4B7E-4D15-9C2A-1E5B8D7F0A01', 'Routine'),
  ('6A1F3C20-4B7E-4D15-9C2A-1E5B8D7F0A02', 'Abnormal Lab'),
  ('6A1F3C20-4B7E-4D15-9C2A-1E5B8D7F0A03', 'Alert'),
  ('6A1F3C20-4B7E-4D15-9C2A-1E5B8D7F0A04', 'Critical');

-- The claim-format value type of a provider's NPI, by which the processors find a provider of a partner's id.
INSERT INTO ListClaimFormatValueType (ClaimFormatValueTypeUid, Inactive, Name) VALUES
  ('CE282F4E-A866-49BA-9636-C4BA0439E907', 0, 'Provider NPI');

-- The type of the attachment-approval messages (SystemGuid.AAMessageType; ORU_UnipathPDF finds it by name).
INSERT INTO ListMessageType (MessageTypeUid, Name) VALUES
  ('4C79E82A-6DE1-5D91-B12A-DA8DC58312EA', 'Attachment Approval');

-- The built-in vital-sign items (SystemGuid.Vital_*) that the C-CDA import stores vital signs under.
INSERT INTO ListObservationItem (ObservationItemUid, Name) VALUES
  ('2799C1BE-EBFA-5E63-8285-FEABDEDC243A', 'Temperature'), ('100906E0-AA7F-5F02-9694-F256FE9A2CD7', 'Blood Pressure'),
  ('9C732B3C-6FBB-53E5-A623-179729185961', 'Heart Rate'), ('151EE4CB-A9DE-5C58-AECE-5B0A92BA48A4', 'Height'),
  ('CB9AB511-C33D-506B-8E19-74CAE303559D', 'Weight'), ('1CD83946-297F-5C67-B958-61CCFDC4D9BB', 'BMI'),
  ('125AB3EF-54EE-5A8F-9488-377503A7BD91', 'Respiratory Rate');
