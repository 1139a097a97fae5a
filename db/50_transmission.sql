-- The outbound-transmission (Corepoint "DralanoVault") jobs: the views the sender, queuing and download jobs select from
-- (the configuration settings only they read are in TransmissionConfiguration, 10_entities.sql), the sender's
-- ready-to-send procedure, and the audit log the fax transmitters write through cyviRix.Framework.Audit.Auditing.

-- Each outbound message with the sender and exporter of its transmission type.
CREATE OR REPLACE VIEW ViewTransmissionOutbound AS
SELECT o.TransmissionOutboundUid, o.TransmissionType, o.Status, c.TransmissionConfigurationUid,
       c.CorepointSenderAQN, c.CorepointDataExportGeneratorAQN
FROM TransmissionOutbound o LEFT JOIN TransmissionConfiguration c ON c.TransmissionType = o.TransmissionType;

-- The messages not yet transmitted (TransmissionOutbound.Statuss.Transmitted = 2), with their configuration's AutoSend.
CREATE OR REPLACE VIEW ViewTransmissionOutbound_ReadyToSend AS
SELECT o.TransmissionOutboundUid, o.TransmissionType, o.Status, o.NextSendAttempt, o.EnqueuedTimestamp,
       COALESCE(c.AutoSend, 1) AS AutoSend
FROM TransmissionOutbound o LEFT JOIN TransmissionConfiguration c ON c.TransmissionType = o.TransmissionType
WHERE o.Status <> 2;

CREATE OR REPLACE VIEW ViewTransmission_AutoQueue AS
SELECT TransmissionConfigurationUid, TransmissionType, Description, AutoQueue, OutboundQueueGeneratorAQN, AutoQueueLastRun
FROM TransmissionConfiguration;

CREATE OR REPLACE VIEW ViewTransmission_AutoDownload AS
SELECT TransmissionConfigurationUid, TransmissionType, Description, AutoDownload
FROM TransmissionConfiguration;

-- Downloads not yet processed, with the download processor of their transmission type.
CREATE OR REPLACE VIEW ViewTransmissionData_ToProcess AS
SELECT d.TransmissionDataUid, d.TransmissionType, d.TransmissionReceivedDate, c.TransmissionConfigurationUid,
       c.AutoProcessDownloads, c.CorepointDownloadProcessorAQN
FROM TransmissionData d JOIN TransmissionConfiguration c ON c.TransmissionType = d.TransmissionType
WHERE d.MessageProcessed = 0;

DELIMITER //
-- The messages the sender job sends now: new (Pending = 0) and enqueued (1) ones, and failed ones (TransmissionError
-- = 500) whose next attempt is due, of configurations that send automatically; by status, oldest first.
CREATE PROCEDURE LoadViewTransmissionOutbound_ReadyToSend()
BEGIN
  SELECT TransmissionOutboundUid, TransmissionType, Status, NextSendAttempt, EnqueuedTimestamp, AutoSend
  FROM ViewTransmissionOutbound_ReadyToSend
  WHERE AutoSend = 1 AND (Status IN (0, 1) OR (Status = 500 AND NextSendAttempt <= NOW()))
  ORDER BY Status, EnqueuedTimestamp;
END //
DELIMITER ;

CREATE TABLE IF NOT EXISTS AuditLog (
  AuditLogUid CHAR(36) NOT NULL PRIMARY KEY,
  AuditDate DATETIME NOT NULL,
  MachineName VARCHAR(255) NULL,
  Description LONGTEXT NULL,
  AuditAction VARCHAR(50) NULL,
  PatientUid CHAR(36) NULL,
  Details LONGTEXT NULL,
  UserUid CHAR(36) NULL
);

-- The jobs of this file, inactive until a practice sets up what their MethodParams name:
-- - the Corepoint jobs, every minute; the eRx sender sends the transmission types its MethodParams list (one
--   TransmissionType element each) of configurations that do not send automatically (AutoSend 0);
-- - OutboundQueueGenerator as its own job: queues CCDs and document requests for the configuration its MethodParams
--   name (findPartnerMessage's Guid, a TransmissionConfigurationUid);
-- - the outbound message sender (Transmission.MessageTransmissionJob): its partner messages, transmission row and
--   transmitter;
-- - receiving: the partner listener (the partner, and an IWebServiceListener's AQN with the user name and password it
--   signs in with) and the ActX results (their partner's RestTabXML holds its settings).
INSERT INTO Job (JobUid, Name, AssemblyQualifiedName) VALUES
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A01', 'DralanoVault Outbound Queuing', 'cyviRix.Framework.InterfaceEngine.DralanoVault.DralanoVaultOutboundQueuingJob, InterfaceEngine'),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A02', 'DralanoVault Sender', 'cyviRix.Framework.InterfaceEngine.DralanoVault.DralanoVaultSenderJob, InterfaceEngine'),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A03', 'DralanoVault Downloader', 'cyviRix.Framework.InterfaceEngine.DralanoVault.DralanoVaultDownloaderJob, InterfaceEngine'),
  ('40A548D0-D1BE-41B5-BF34-6544DDE4D997', 'eRx Corepoint Sender', 'cyviRix.Framework.InterfaceEngine.DralanoVault.ERxCorepointSenderJob, InterfaceEngine'),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A16', 'Outbound Queue Generator', 'cyviRix.Framework.InterfaceEngine.DralanoVault.CustomClasses.OutboundQueueGenerator, InterfaceEngine'),
  ('52985B8D-2366-48CD-A139-1D271BEAD2F5', 'Message Transmission', 'cyviRix.Framework.InterfaceEngine.Transmission.MessageTransmissionJob, InterfaceEngine'),
  ('F960698E-8414-406C-A196-C3344AEFD43A', 'HL7 Partner Listener', 'cyviRix.Framework.InterfaceEngine.Transmission.HL7PartnerListener, InterfaceEngine'),
  ('4C67D2BF-22AC-436A-BFA1-7E0748B57873', 'ActX Receive ORU Results', 'cyviRix.Framework.InterfaceEngine.Transmission.ActXReceiveORUResults, InterfaceEngine');

INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval, MethodParams, Inactive) VALUES
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1B01', 'DralanoVault queuing every minute', '6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A01', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1', NULL, 1),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1B02', 'DralanoVault sender every minute', '6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A02', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1',
   '<MethodParametersData><MaxRows>100</MaxRows><TimeOutForLoopException>10</TimeOutForLoopException></MethodParametersData>', 1),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1B03', 'DralanoVault downloader every minute', '6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A03', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1', NULL, 1),
  ('FCDA6782-381F-49C1-B23A-024E4EC58B7B', 'eRx Corepoint sender every minute', '40A548D0-D1BE-41B5-BF34-6544DDE4D997', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1',
   '<MethodParametersData><MaxRows>100</MaxRows><TimeOutForLoopException>10</TimeOutForLoopException><TransmissionType></TransmissionType></MethodParametersData>', 1),
  ('6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1B16', 'Outbound queue generator every minute', '6C1B0D4E-2F7A-4E59-9B0C-3D8E5A7F1A16', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1',
   '<Control Name="findPartnerMessage" Guid=""/>', 1),
  ('82AAA981-FC37-4D09-814C-5AFBD1A99761', 'Message transmission every minute', '52985B8D-2366-48CD-A139-1D271BEAD2F5', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1',
   '<Control PartnerMessageUids="" MessageTransmissionUid="" TransmitterAQN="cyviRix.Framework.InterfaceEngine.Transmission.GenericTransmitter, InterfaceEngine"/>', 1),
  ('8B388772-9787-4978-80E6-815F8AF2185B', 'HL7 partner listener every minute', 'F960698E-8414-406C-A196-C3344AEFD43A', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '1',
   '<Control HL7PartnerUid="" WebServiceListenerAQN="" UserName="" Password=""/>', 1),
  ('7605BDA2-395B-47EE-9B04-E0121FCFB083', 'ActX ORU results every 15 minutes', '4C67D2BF-22AC-436A-BFA1-7E0748B57873', '0898DE28-7A7C-4C0A-B012-BA05460E5A47', NOW(), '15', NULL, 1);

-- Every Job seeded by db/03-50 is told of a failed run to its JobNotification members, as Job Example (db/03_seed.sql).
INSERT INTO ListJob (ListJobUid, JobUid, NotifyOnSuccess, NotifyOnFailure)
SELECT UUID(), JobUid, 0, 1 FROM Job WHERE JobUid NOT IN (SELECT JobUid FROM ListJob);

-- Each message gets its MessageControlID (MSH-10 and the file names of the transmitters) when it is stored, as the
-- next number after the highest one, unless one is given.
DELIMITER //
CREATE TRIGGER HL7MessageControlID BEFORE INSERT ON HL7Message FOR EACH ROW
BEGIN
  IF COALESCE(NEW.MessageControlID, 0) = 0 THEN
    SET NEW.MessageControlID = (SELECT COALESCE(MAX(MessageControlID), 0) + 1 FROM HL7Message);
  END IF;
END //
DELIMITER ;
