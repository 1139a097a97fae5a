-- The tables, views and stored procedures the jobs use (MariaDB standing in for SQL Server):
-- table = entity name, column = property name, keys are CHAR(36) <Entity>Uid columns.

-- The build the database expects (Status 0 = current); the job engine compares it with its own version.
CREATE TABLE VersionPRM (
  PRMBuild VARCHAR(50) NOT NULL,
  Status INT NOT NULL DEFAULT 0
);

-- Customer registration, read by the procedure RegistrationLoadSettings.
CREATE TABLE Registration (
  RegistrationUid CHAR(36) NOT NULL PRIMARY KEY,
  RegistrationURL VARCHAR(255) NOT NULL DEFAULT '',
  CustomerName VARCHAR(255) NOT NULL DEFAULT '',
  CustomerNumber VARCHAR(50) NOT NULL DEFAULT '',
  CustomerUid CHAR(36) NOT NULL,
  CustomerLicense VARCHAR(255) NOT NULL DEFAULT '',
  TestLicense SMALLINT NOT NULL DEFAULT 0,
  ReplicationMode INT NOT NULL DEFAULT 1
);

-- Job engine: jobs (class by assembly-qualified name), schedules, time bases, history.
CREATE TABLE Job (
  JobUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  AssemblyQualifiedName VARCHAR(500) NOT NULL,
  Inactive TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE JobScheduleTimeBase (
  JobScheduleTimeBaseUid CHAR(36) NOT NULL PRIMARY KEY,
  EnumName VARCHAR(50) NOT NULL
);

CREATE TABLE JobSchedule (
  JobScheduleUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  JobUid CHAR(36) NOT NULL,
  JobScheduleTimeBaseUid CHAR(36) NULL,
  JobRepeatFrom DATETIME NOT NULL,
  JobRepeatInterval VARCHAR(100) NOT NULL DEFAULT '',
  MethodParams TEXT NULL,
  JobSuccessHistoryDepth INT NOT NULL DEFAULT 10,
  RunImmediately TINYINT(1) NOT NULL DEFAULT 0,
  JobRestart TINYINT(1) NOT NULL DEFAULT 0,
  Inactive TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE JobHistory (
  JobHistoryUid CHAR(36) NOT NULL PRIMARY KEY,
  JobScheduleUid CHAR(36) NOT NULL,
  DateStarted DATETIME(3) NOT NULL,
  DateEnded DATETIME(3) NULL,
  Status SMALLINT NOT NULL DEFAULT 0,
  NeedNotification SMALLINT NOT NULL DEFAULT 0,
  JobInfo TEXT NULL,
  INDEX (JobScheduleUid)
);

-- Who is told about a job's runs.
CREATE TABLE ListJob (
  ListJobUid CHAR(36) NOT NULL PRIMARY KEY,
  JobUid CHAR(36) NOT NULL,
  NotifyOnSuccess TINYINT(1) NOT NULL DEFAULT 0,
  NotifyOnFailure TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE JobNotification (
  JobNotificationUid CHAR(36) NOT NULL PRIMARY KEY,
  JobUid CHAR(36) NOT NULL,
  MemberUserUid CHAR(36) NULL,
  MemberUserGroupUid CHAR(36) NULL
);

CREATE TABLE UserPRM (
  UserPRMUid CHAR(36) NOT NULL PRIMARY KEY,
  Settings LONGTEXT NULL,
  PersonUid CHAR(36) NULL,
  Login VARCHAR(255) NULL,
  ExternalID VARCHAR(255) NULL,
  UserSettingUid CHAR(36) NULL,
  Inactive TINYINT(1) NULL DEFAULT 0,
  SID INT NULL
);

CREATE TABLE ListUserGroup (
  ListUserGroupUid CHAR(36) NOT NULL PRIMARY KEY,
  Name VARCHAR(255) NULL
);

-- The single job engine instance allowed per database (Type 'JobEngine').
CREATE TABLE ListAppServer (
  ListAppServerUid CHAR(36) NOT NULL PRIMARY KEY,
  Type VARCHAR(50) NOT NULL,
  AppServerName VARCHAR(255) NULL,
  Port INT NOT NULL DEFAULT 0,
  DBServerName VARCHAR(255) NULL,
  DBName VARCHAR(255) NULL,
  AppServiceName VARCHAR(255) NULL,
  InstallPath VARCHAR(500) NULL,
  Version VARCHAR(50) NULL,
  LastConnectedDate DATETIME NULL
);

-- Messages (task messages to users and groups).
CREATE TABLE Message (
  MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  MessageTypeUid CHAR(36) NULL,
  MessageSubTypeUid CHAR(36) NULL,
  MessageUrgencyUid CHAR(36) NULL,
  PersonUid CHAR(36) NULL,
  VisitUid CHAR(36) NULL,
  Header VARCHAR(255) NULL,
  CreatedDateTime DATETIME NULL,
  DateCompleted DATETIME NULL,
  LastModifiedDate DATETIME NULL,
  CreatedDate DATETIME NULL,
  CompletedByUid CHAR(36) NULL
);

CREATE TABLE MessageTask (
  MessageUid CHAR(36) NOT NULL PRIMARY KEY,
  Note TEXT NULL,
  CPOProviderUid CHAR(36) NULL,
  CPODate DATETIME NULL,
  CPOApproved TINYINT(1) NULL DEFAULT 0,
  CPOMinutes INT NULL,
  LastModifiedDate DATETIME NULL
);

CREATE TABLE MessageUser (
  MessageUserUid CHAR(36) NOT NULL PRIMARY KEY,
  MessageUid CHAR(36) NOT NULL,
  UserUid CHAR(36) NULL,
  UserGroupUid CHAR(36) NULL,
  LastModifiedDate DATETIME NULL,
  INDEX (MessageUid)
);
