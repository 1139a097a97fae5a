-- The patient administration message assemblies (MessageAssemblies ADT18, ADTA29, ADTUpdatePatientID): the
-- delete and merge procedures they call. The entity tables are in 10_entities.sql.
DELIMITER //

-- ADT^A18 merge: the merged (inactive) patient's appointments, visits, clinical history and messages move to the
-- surviving (active) patient; the merged patient and person are made inactive. Returns the surviving patient.
CREATE PROCEDURE HL7MergePatient(IN ActivePersonUid CHAR(36), IN InactivePersonUid CHAR(36))
BEGIN
  IF ActivePersonUid <> InactivePersonUid THEN
    UPDATE Appointment a SET a.PatientUid = ActivePersonUid WHERE a.PatientUid = InactivePersonUid;
    UPDATE Visit v SET v.PatientUid = ActivePersonUid WHERE v.PatientUid = InactivePersonUid;
    UPDATE HospitalRound h SET h.PatientUid = ActivePersonUid WHERE h.PatientUid = InactivePersonUid;
    UPDATE Superbill s SET s.PatientUid = ActivePersonUid WHERE s.PatientUid = InactivePersonUid;
    UPDATE ObservationOrder o SET o.PatientUid = ActivePersonUid WHERE o.PatientUid = InactivePersonUid;
    UPDATE ImmunizationHistory i SET i.PatientUid = ActivePersonUid WHERE i.PatientUid = InactivePersonUid;
    UPDATE PatientHistory ph SET ph.PatientUid = ActivePersonUid WHERE ph.PatientUid = InactivePersonUid;
    UPDATE PatientFamilyHistory f SET f.PatientUid = ActivePersonUid WHERE f.PatientUid = InactivePersonUid;
    UPDATE PatientProcedureHistory pp SET pp.PatientUid = ActivePersonUid WHERE pp.PatientUid = InactivePersonUid;
    UPDATE PatientProblemDiagnosisHistory pd SET pd.PatientUid = ActivePersonUid WHERE pd.PatientUid = InactivePersonUid;
    UPDATE RelPatientMedication m SET m.PatientUid = ActivePersonUid WHERE m.PatientUid = InactivePersonUid;
    UPDATE HL7Message hm SET hm.PatientUid = ActivePersonUid WHERE hm.PatientUid = InactivePersonUid;
    UPDATE Patient p SET p.Inactive = 1, p.LastModifiedDate = UTC_TIMESTAMP() WHERE p.PersonUid = InactivePersonUid;
    UPDATE Person pe SET pe.Inactive = 1, pe.LastModifiedDate = UTC_TIMESTAMP() WHERE pe.PersonUid = InactivePersonUid;
  END IF;
  SELECT p.* FROM Patient p WHERE p.PersonUid = ActivePersonUid;
END //

-- The merge of ADTUpdatePatientID (a changed patient id that another active patient already holds): the same merge.
CREATE PROCEDURE CUS_HL7MergePatient(IN ActivePersonUid CHAR(36), IN InactivePersonUid CHAR(36))
BEGIN
  CALL HL7MergePatient(ActivePersonUid, InactivePersonUid);
END //

-- ADT^A29 delete: a patient with appointments, visits, charges or results is kept, made inactive and returned (the
-- delete exceptions); any other patient is deleted with its person and the rows that only describe that person.
CREATE PROCEDURE HL7_DeletePatient(IN PatientUid CHAR(36))
BEGIN
  IF EXISTS (SELECT 1 FROM Appointment a WHERE a.PatientUid = PatientUid)
     OR EXISTS (SELECT 1 FROM Visit v WHERE v.PatientUid = PatientUid)
     OR EXISTS (SELECT 1 FROM Superbill s WHERE s.PatientUid = PatientUid)
     OR EXISTS (SELECT 1 FROM ObservationOrder o WHERE o.PatientUid = PatientUid) THEN
    UPDATE Patient p SET p.Inactive = 1, p.LastModifiedDate = UTC_TIMESTAMP() WHERE p.PersonUid = PatientUid;
    UPDATE Person pe SET pe.Inactive = 1, pe.LastModifiedDate = UTC_TIMESTAMP() WHERE pe.PersonUid = PatientUid;
  ELSE
    DELETE FROM PersonContact WHERE PersonContact.PersonUid = PatientUid;
    DELETE FROM PersonEmployer WHERE PersonEmployer.PersonUid = PatientUid;
    DELETE FROM RelPersonRace WHERE RelPersonRace.PersonUid = PatientUid;
    DELETE FROM RelPersonEthnicity WHERE RelPersonEthnicity.PersonUid = PatientUid;
    DELETE FROM PatientProviderRelationship WHERE PatientProviderRelationship.PatientUid = PatientUid;
    UPDATE HL7Message hm SET hm.PatientUid = NULL WHERE hm.PatientUid = PatientUid;
    DELETE FROM Patient WHERE Patient.PersonUid = PatientUid;
    DELETE FROM Person WHERE Person.PersonUid = PatientUid;
  END IF;
  SELECT p.* FROM Patient p WHERE p.PersonUid = PatientUid;
END //

DELIMITER ;

-- The patient class ADT04 gives a registered patient whose PV1 names none (outpatient, "O").
INSERT INTO ListPatientClass (PatientClassUid, ExternalID, ANSICode, Name, Inactive) VALUES
  ('5C7E2A91-3D4B-4F60-8A1C-9B2D6E0F4A11', 'O', 'O', 'Outpatient', 0);
