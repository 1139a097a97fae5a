-- Stored procedures the code calls by name (CommandType.StoredProcedure, parameters by name without '@').
DELIMITER //

-- The job schedules: all of them (@AllJobs = 1, at start), else those flagged for a reload
-- (JobRestart or RunImmediately, e.g. after an edit).
CREATE PROCEDURE LoadJobSchedules(IN AllJobs INT)
BEGIN
  SELECT * FROM JobSchedule WHERE AllJobs = 1 OR JobRestart = 1 OR RunImmediately = 1;
END //

CREATE PROCEDURE RegistrationLoadSettings()
BEGIN
  SELECT RegistrationURL, CustomerName, CustomerNumber, CustomerUid, CustomerLicense, TestLicense, ReplicationMode
  FROM Registration;
END //

DELIMITER ;
