-- The interface engine's pipeline (MessageProcessor and the ADT processors): the procedures and function they call
-- and the MessageProcessor schedule. The tables and views are in 10_entities.sql.

DELIMITER //

-- The provider (as ViewProvider) or service site that the partner's HL7IdMap row of this type maps an external id to.
CREATE PROCEDURE Hl7FindInternalMapEntry(IN Hl7PartnerUid CHAR(36), IN MapType VARCHAR(50), IN ExternalId VARCHAR(255))
BEGIN
  IF MapType = 'Provider' THEN
    SELECT v.* FROM ViewProvider v JOIN HL7IdMap m ON m.InternalUid = v.PersonUid
    WHERE m.HL7PartnerUid = Hl7PartnerUid AND m.MapType = MapType AND m.ExternalId = ExternalId;
  ELSE
    SELECT s.* FROM ListServiceSite s JOIN HL7IdMap m ON m.InternalUid = s.ServiceSiteUid
    WHERE m.HL7PartnerUid = Hl7PartnerUid AND m.MapType = MapType AND m.ExternalId = ExternalId;
  END IF;
END //

-- The next free numeric id of a table's column (one more than the highest numeric value), e.g. Patient.ExternalId.
CREATE PROCEDURE GetUniqueID(IN TableName VARCHAR(64), IN ColumnName VARCHAR(64))
BEGIN
  SET @uniqueIdSql = CONCAT('SELECT CAST(COALESCE(MAX(CAST(`', REPLACE(ColumnName, '`', ''), '` AS UNSIGNED)), 0) + 1 AS CHAR) AS UniqueID FROM `',
    REPLACE(TableName, '`', ''), '` WHERE `', REPLACE(ColumnName, '`', ''), '` REGEXP ''^[0-9]+$''');
  PREPARE uniqueIdStatement FROM @uniqueIdSql;
  EXECUTE uniqueIdStatement;
  DEALLOCATE PREPARE uniqueIdStatement;
END //

-- A practice (this server's) local time in UTC.
CREATE FUNCTION getPracticeUTCDateTime(target DATETIME) RETURNS DATETIME NOT DETERMINISTIC NO SQL
BEGIN
  RETURN CONVERT_TZ(target, @@session.time_zone, '+00:00');
END //

-- An outbound action with its partner message and partner, loaded before a processor generates its message.
CREATE PROCEDURE HL7FetchConfig(IN HL7ActionTypeObjectUid CHAR(36))
BEGIN
  SELECT a.* FROM HL7ActionTypeObject a WHERE a.HL7ActionTypeObjectUid = HL7ActionTypeObjectUid;
  SELECT pm.* FROM HL7PartnerMessage pm JOIN HL7ActionTypeObject a ON a.HL7PartnerMessageUid = pm.HL7PartnerMessageUid
  WHERE a.HL7ActionTypeObjectUid = HL7ActionTypeObjectUid;
  SELECT p.* FROM HL7Partner p JOIN HL7PartnerMessage pm ON pm.HL7PartnerUid = p.HL7PartnerUid
    JOIN HL7ActionTypeObject a ON a.HL7PartnerMessageUid = pm.HL7PartnerMessageUid
  WHERE a.HL7ActionTypeObjectUid = HL7ActionTypeObjectUid;
END //

DELIMITER ;

-- MessageProcessor every 10 seconds: consumes the received messages and generates the outbound ones (nothing when there
-- are none).
INSERT INTO Job (JobUid, Name, AssemblyQualifiedName) VALUES
  ('3B8C1E5A-6F2D-4C1B-9E7A-2D5F8A4C6B10', 'Interface Engine Message Processor', 'cyviRix.Framework.InterfaceEngine.MessageProcessor, InterfaceEngine');

INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval) VALUES
  ('7E4D2A9C-1B3F-4E5A-8C6D-0F9B2E7A5D31', 'Interface Engine Message Processor every 10 seconds', '3B8C1E5A-6F2D-4C1B-9E7A-2D5F8A4C6B10',
   '9DF6AC17-D08A-4E23-9ADE-3767052FE9EB', NOW(), '10');
