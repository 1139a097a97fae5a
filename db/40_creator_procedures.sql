-- Stored procedures of the outbound segment generators (Creator/, ORM, DFTP03, MDM), over the entity tables of
-- 10_entities.sql, returning the column names the generators read. A Guid column holds NULL or the empty Guid when unset.
DELIMITER //

-- A provider (keyed by its PersonUid) with the person's name parts.
CREATE OR REPLACE VIEW HL7ViewProvider AS
  SELECT pr.PersonUid AS ProviderUid, pr.ExternalID, pr.UPIN, pe.FirstName, pe.LastName, pe.MiddleName, pe.Prefix, pe.Suffix
  FROM Provider pr LEFT JOIN Person pe ON pe.PersonUid = pr.PersonUid //

-- One row per procedure of a visit (a charge): the procedure, its diagnoses (the first one, and all as a comma list in
-- display order), its modifier, the plan of the visit's first account insurance, and the performing (rendering, else
-- visit) provider, the ordering (visit) provider and the billing (the superbill's claiming) provider.
CREATE OR REPLACE VIEW HL7ViewCharge AS
  SELECT vp.VisitProcedureUid, vp.VisitUid, vp.DisplayOrder,
    lp.ExternalID AS `Procedure ID`, lp.ExternalID AS `Procedure External ID`, IFNULL(vp.Code, lp.Code) AS `Procedure Code`,
    IFNULL(vp.Name, lp.Name) AS `Procedure Description`, v.VisitDate AS `Procedure date/time`, v.VisitDate AS DateOfService,
    vp.Unit AS `Transaction Quantity`, 'CPT' AS RecordType, sb.ExternalID AS `Control Group No`,
    ld.ExternalID AS `Diags ID`, vd.Code AS `Diags Code`,
    (SELECT GROUP_CONCAT(d.Code ORDER BY x.DisplayOrder SEPARATOR ',') FROM VisitProcedureDiagnosis x
       JOIN VisitDiagnosis d ON d.VisitDiagnosisUid = x.VisitDiagnosisUid WHERE x.VisitProcedureUid = vp.VisitProcedureUid) AS Diagnosis,
    m.Modifier AS Modifiers,
    (SELECT ip.Name FROM AccountInsurance ai
       JOIN PersonInsurancePlan pip ON pip.PersonInsurancePlanUid = ai.PersonInsurancePlanUid
       JOIN InsurancePlan ip ON ip.InsurancePlanUid = pip.InsurancePlanUid
       WHERE ai.AccountPeriodUid = v.AccountPeriodUid ORDER BY ai.DisplayOrder LIMIT 1) AS InsurancePlanName,
    pb.ExternalID AS `PerformedBy External ID`, pb.FirstName AS `PerformedBy First name`, pb.LastName AS `PerformedBy Last Name`,
    pb.MiddleName AS `PerformedBy Middle Name`, pb.Prefix AS `PerformedBy Prefix`, pb.Suffix AS `PerformedBy Suffix`, pb.UPIN AS `PerformedBy UPIN`,
    ob.ExternalID AS `OrderedBy External ID`, ob.FirstName AS `OrderedBy First name`, ob.LastName AS `OrderedBy Last Name`,
    ob.MiddleName AS `OrderedBy Middle Name`, ob.Prefix AS `OrderedBy Prefix`, ob.Suffix AS `OrderedBy Suffix`, ob.UPIN AS `OrderedBy UPIN`,
    bp.ExternalID AS `Billing External ID`, bp.FirstName AS `Billing First name`, bp.LastName AS `Billing Last Name`,
    bp.MiddleName AS `Billing Middle Name`, bp.Suffix AS `Billing Suffix`
  FROM VisitProcedure vp
    JOIN Visit v ON v.VisitUid = vp.VisitUid
    LEFT JOIN ListProcedure lp ON lp.ProcedureUid = vp.ProcedureUid
    LEFT JOIN VisitDiagnosis vd ON vd.VisitDiagnosisUid = (SELECT x.VisitDiagnosisUid FROM VisitProcedureDiagnosis x
       WHERE x.VisitProcedureUid = vp.VisitProcedureUid ORDER BY x.DisplayOrder LIMIT 1)
    LEFT JOIN ListDiagnosis ld ON ld.DiagnosisUid = vd.DiagnosisUid
    LEFT JOIN ListProcedureModifier m ON m.ProcedureModifierUid = vp.ProcedureModifier1Uid
    LEFT JOIN Superbill sb ON sb.SuperbillUid = (SELECT s.SuperbillUid FROM Superbill s WHERE s.VisitUid = v.VisitUid LIMIT 1)
    LEFT JOIN HL7ViewProvider pb ON pb.ProviderUid = IFNULL(NULLIF(v.RenderingProviderUid, '00000000-0000-0000-0000-000000000000'), v.ProviderUid)
    LEFT JOIN HL7ViewProvider ob ON ob.ProviderUid = v.ProviderUid
    LEFT JOIN HL7ViewProvider bp ON bp.ProviderUid = IFNULL(NULLIF(sb.ClaimingProviderUid, '00000000-0000-0000-0000-000000000000'), v.ProviderUid) //

-- The visit (PV1): its service site, financial center, the patient's class, the referring, rendering (else visit)
-- and admitting (visit) providers.
CREATE PROCEDURE HL7FetchVisit(IN VisitUid CHAR(36))
BEGIN
  SELECT v.VisitUid AS `Visit ID`, ss.ExternalID AS `Facility ID`, fc.Name AS FinancialCenter, pc.ExternalID AS `Patient Class`,
    v.VisitDate AS `Admit Date/Time`,
    rf.ExternalID AS `Referring ID`, rf.FirstName AS `Referring FirstName`, rf.LastName AS `Referring LastName`,
    rf.MiddleName AS `Referring Middle`, rf.Prefix AS `Referring Prefix`, rf.Suffix AS `Referring Suffix`, rf.UPIN AS `Referring UPIN`,
    rn.ExternalID AS `Renderer ID`, rn.FirstName AS `Renderer FirstName`, rn.LastName AS `Renderer LastName`,
    rn.MiddleName AS `Renderer Middle`, rn.Prefix AS `Renderer Prefix`, rn.Suffix AS `Renderer Suffix`, rn.UPIN AS `Renderer UPIN`,
    ad.FirstName AS `Admin FirstName`, ad.LastName AS `Admin LastName`, ad.UPIN AS `Admin UPIN`
  FROM Visit v
    LEFT JOIN Patient p ON p.PersonUid = v.PatientUid
    LEFT JOIN ListPatientClass pc ON pc.PatientClassUid = p.PatientClassUid
    LEFT JOIN ListServiceSite ss ON ss.ServiceSiteUid = v.ServiceSiteUid
    LEFT JOIN FinancialCenter fc ON fc.FinancialCenterUid = v.FinancialCenterUid
    LEFT JOIN HL7ViewProvider rf ON rf.ProviderUid = v.ReferredByProviderUid
    LEFT JOIN HL7ViewProvider rn ON rn.ProviderUid = IFNULL(NULLIF(v.RenderingProviderUid, '00000000-0000-0000-0000-000000000000'), v.ProviderUid)
    LEFT JOIN HL7ViewProvider ad ON ad.ProviderUid = v.ProviderUid
  WHERE v.VisitUid = VisitUid;
END //

-- The visit of a standing order: the same visit row.
CREATE PROCEDURE HL7FetchVisit_SO(IN VisitUid CHAR(36))
BEGIN
  CALL HL7FetchVisit(VisitUid);
END //

-- The visit as the IDX charge interface reads it: the superbill number is the control group; no authorization code is kept.
CREATE PROCEDURE CUS_HL7FetchVisit(IN VisitUid CHAR(36))
BEGIN
  SELECT v.VisitUid AS `Visit ID`, ss.ExternalID AS `Facility ID`,
    (SELECT s.ExternalID FROM Superbill s WHERE s.VisitUid = v.VisitUid LIMIT 1) AS `Control Group No`, '' AS AuthorizationCode,
    rf.ExternalID AS `Referring ID`, rf.FirstName AS `Referring FirstName`, rf.LastName AS `Referring LastName`,
    rf.MiddleName AS `Referring Middle`, rf.Suffix AS `Referring Suffix`
  FROM Visit v
    LEFT JOIN ListServiceSite ss ON ss.ServiceSiteUid = v.ServiceSiteUid
    LEFT JOIN HL7ViewProvider rf ON rf.ProviderUid = v.ReferredByProviderUid
  WHERE v.VisitUid = VisitUid;
END //

-- The procedures (PR1), the charges (FT1) and the IDX charges of a visit.
CREATE PROCEDURE HL7FetchSBProcs(IN VisitUid CHAR(36))
BEGIN
  SELECT c.* FROM HL7ViewCharge c WHERE c.VisitUid = VisitUid ORDER BY c.DisplayOrder;
END //

CREATE PROCEDURE HL7FetchFT1(IN VisitUid CHAR(36))
BEGIN
  SELECT c.* FROM HL7ViewCharge c WHERE c.VisitUid = VisitUid ORDER BY c.DisplayOrder;
END //

CREATE PROCEDURE CUS_HL7FetchFT1(IN VisitUid CHAR(36))
BEGIN
  SELECT c.* FROM HL7ViewCharge c WHERE c.VisitUid = VisitUid ORDER BY c.DisplayOrder;
END //

-- The diagnoses of a visit (DG1), in display order.
CREATE PROCEDURE HL7FetchSBDiags(IN VisitUid CHAR(36))
BEGIN
  SELECT vd.VisitDiagnosisUid, ld.ExternalID AS `Diags ID`, vd.Code AS `Diags Code`
  FROM VisitDiagnosis vd LEFT JOIN ListDiagnosis ld ON ld.DiagnosisUid = vd.DiagnosisUid
  WHERE vd.VisitUid = VisitUid ORDER BY vd.DisplayOrder;
END //

-- The disability periods of the visit's patient (DB1).
CREATE TABLE IF NOT EXISTS PersonDisability (
  PersonDisabilityUid CHAR(36) PRIMARY KEY,
  PersonUid CHAR(36),
  DisabledPersonIdentifier VARCHAR(255),
  StartDate DATE,
  EndDate DATE,
  ReturnToWorkDate DATE,
  UnableToWorkDate DATE
) //

CREATE PROCEDURE HL7FetchDisabilityInfo(IN VisitUid CHAR(36))
BEGIN
  SELECT d.PersonDisabilityUid, d.DisabledPersonIdentifier AS `Disabled person identifier`, d.StartDate AS `Disability start date`,
    d.EndDate AS `Disability End date`, d.ReturnToWorkDate AS `Disability return to work date`,
    d.UnableToWorkDate AS `Disability unable to work date`
  FROM PersonDisability d JOIN Visit v ON v.PatientUid = d.PersonUid
  WHERE v.VisitUid = VisitUid ORDER BY d.StartDate;
END //

-- The lab orders of an ORM action's visit (its ObjectUid), or of a visit: table 0 the action's partner message, table 1
-- the orders still to send (Cancelled = 0: status unset or Ordered) or to cancel (Cancelled = 1: status Cancelled, 9),
-- grouped by accession number. SO_or_SP: a standing order (no visit procedure) or a single procedure.
CREATE PROCEDURE HL7FetchOrderUids(IN HL7ActionTypeObjectUid CHAR(36), IN VisitUid CHAR(36), IN Cancelled INT)
BEGIN
  SELECT a.HL7PartnerMessageUid FROM HL7ActionTypeObject a WHERE a.HL7ActionTypeObjectUid = HL7ActionTypeObjectUid;
  SELECT o.ObservationOrderUid, a.HL7PartnerMessageUid,
    IF(NULLIF(o.VisitProcedureUid, '00000000-0000-0000-0000-000000000000') IS NULL, 'SO', 'SP') AS SO_or_SP,
    o.CyvirixAccessionNumber, o.PatientUid, o.VisitProcedureUid
  FROM ObservationOrder o
    LEFT JOIN HL7ActionTypeObject a ON a.HL7ActionTypeObjectUid = HL7ActionTypeObjectUid
  WHERE o.VisitUid = IFNULL(a.ObjectUid, VisitUid)
    AND IF(Cancelled = 1, IFNULL(o.ResultStatusID, 0) = 9, IFNULL(o.ResultStatusID, 0) IN (0, 1))
  ORDER BY o.CyvirixAccessionNumber;
END //

CREATE PROCEDURE HL7FetchMessageUids(IN HL7ActionTypeObjectUid CHAR(36), IN VisitUid CHAR(36))
BEGIN
  CALL HL7FetchOrderUids(HL7ActionTypeObjectUid, VisitUid, 0);
END //

CREATE PROCEDURE HL7FetchCancelledMessageUids(IN HL7ActionTypeObjectUid CHAR(36), IN VisitUid CHAR(36))
BEGIN
  CALL HL7FetchOrderUids(HL7ActionTypeObjectUid, VisitUid, 1);
END //

-- The messages a rejected document was attached to (MDM): column 6 is the MessageUid.
CREATE PROCEDURE cus_GetRejecteddocument(IN Attachmentuid CHAR(36))
BEGIN
  SELECT a.AttachmentUid, a.AttachmentGroupUid, r.RelAttachmentGroupUid, r.PersonUid, r.VisitUid, r.ObservationOrderUid, r.MessageUid
  FROM Attachment a JOIN RelAttachmentGroup r ON r.AttachmentGroupUid = a.AttachmentGroupUid
  WHERE a.AttachmentUid = Attachmentuid;
END //

DELIMITER ;
