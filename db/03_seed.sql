-- Seed rows: the build, the registration, the job engine's time bases, its own schedule and the sample job.
-- Fixed uids are the SystemGuid values of cyviRix.Prm.BusinessObject.

-- Must equal the assemblies' version (Directory.Build.props).
INSERT INTO VersionPRM (PRMBuild, Status) VALUES ('11.0.0.0', 0);

INSERT INTO Registration (RegistrationUid, CustomerName, CustomerNumber, CustomerUid, ReplicationMode)
VALUES ('07C74AD7-0E4F-4FE7-9D56-EB3D18ACC606', '', '', 'CF5A0E56-A1A1-4CC8-9309-4EF680B7B7CF', 1);

INSERT INTO JobScheduleTimeBase (JobScheduleTimeBaseUid, EnumName) VALUES
  ('A79C917C-B0AB-4F23-A513-54DF890EF647', 'RunOnce'),
  ('9DF6AC17-D08A-4E23-9ADE-3767052FE9EB', 'Seconds'),
  ('0898DE28-7A7C-4C0A-B012-BA05460E5A47', 'Minutes'),
  ('A69F6306-F179-4183-A4CC-8797B4E1437F', 'Hourly'),
  ('C0F62C7D-C28A-496E-8056-365FD58D4E7E', 'Daily'),
  ('8D9240CF-AB6A-479F-B68E-73E0C9615326', 'Weekly'),
  ('1306D60F-31F6-4711-B003-C81097086DB1', 'Monthly');

INSERT INTO Job (JobUid, Name, AssemblyQualifiedName) VALUES
  ('ADDC82DE-CF70-4D33-BEEE-6410820FD5E3', 'Job Scheduler', 'cyviRix.JobEngine.Jobs.JobScheduler, cyviRix.JobEngine'),
  ('17BCB95E-8AB2-4D31-9462-E4C1FF49B982', 'Job Example', 'cyviRix.JobEngine.Jobs.JobExample, cyviRix.JobEngine');

-- SystemGuid.JobScheduler: the engine's own row; JobExample every 5 seconds.
INSERT INTO JobSchedule (JobScheduleUid, Name, JobUid, JobScheduleTimeBaseUid, JobRepeatFrom, JobRepeatInterval) VALUES
  ('6A55A3D1-B794-4B55-859B-246B79665D2D', 'Job Scheduler', 'ADDC82DE-CF70-4D33-BEEE-6410820FD5E3', 'A79C917C-B0AB-4F23-A513-54DF890EF647', NOW(), ''),
  ('5484A3F5-1C00-4DA2-B9AC-804C658903C5', 'Job Example every 5 seconds', '17BCB95E-8AB2-4D31-9462-E4C1FF49B982', '9DF6AC17-D08A-4E23-9ADE-3767052FE9EB', NOW(), '5');

INSERT INTO ListJob (ListJobUid, JobUid, NotifyOnSuccess, NotifyOnFailure) VALUES
  ('B8BE708E-9EE7-49A7-8D4A-122800152129', '17BCB95E-8AB2-4D31-9462-E4C1FF49B982', 0, 1);
