-- Schema of the data database (bratarex_data) and the trend database (bratarex_trend) that
-- BrataRex.Communication.Server.WebService/src/DAL/MySQL.cs reads and writes. MariaDB 10.11, run with
-- lower_case_table_names=1 (the code names tables in several cases: STATDATA and statdata, ...).
-- Loading this file drops and recreates both databases; sample.sql then fills them.
--
-- The code reads most rows by column position (DataRow.ItemArray), so the column ORDER below is
-- part of the contract, not just the names. Each table says which reader takes which index.
SET NAMES utf8mb4;

DROP DATABASE IF EXISTS bratarex_data;
DROP DATABASE IF EXISTS bratarex_trend;
CREATE DATABASE bratarex_data CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE bratarex_trend CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;

USE bratarex_data;

-- Objects. Read by ObjectList.Init -> Base.Set(object[]) and each type's Set(object[]):
--   0 ObjectID, 1 PlantID, 2 Name, 3 ObjecttypeID (ObjectType enum), 4 ParentID (group),
--   5 Adress (SysInfo "name[,objectid[,HWn]]"), 6 SortNo, 7 LedNo,
--   8.. Text1..Text23 = o[8]..o[30]: the per-type fields (type Set methods count from 7:
--   o[7+1] = Text1). Text1 = controller (CCU) and Text2 = number for program objects
--   (GetProgramList, GetTimeScheduleObjectNrList, TimeSchedule.Set). Text columns are NOT NULL
--   DEFAULT '': AnalogIn.Set casts Text9/Text14/Text19 with (string), which throws on DBNull,
--   and REPLACE INTO STATDATA (UpdateUserGroup) names only the first eight columns.
CREATE TABLE statdata (
  ObjectID     INT          NOT NULL,
  PlantID      INT          NOT NULL DEFAULT 1,
  Name         VARCHAR(100) NOT NULL DEFAULT '',
  ObjecttypeID INT          NOT NULL,
  ParentID     INT          NOT NULL DEFAULT 0,
  Adress       VARCHAR(100) NOT NULL DEFAULT '',
  SortNo       INT          NOT NULL DEFAULT 0,
  LedNo        INT          NOT NULL DEFAULT 0,
  Text1  VARCHAR(255) NOT NULL DEFAULT '', Text2  VARCHAR(255) NOT NULL DEFAULT '',
  Text3  VARCHAR(255) NOT NULL DEFAULT '', Text4  VARCHAR(255) NOT NULL DEFAULT '',
  Text5  VARCHAR(255) NOT NULL DEFAULT '', Text6  VARCHAR(255) NOT NULL DEFAULT '',
  Text7  VARCHAR(255) NOT NULL DEFAULT '', Text8  VARCHAR(255) NOT NULL DEFAULT '',
  Text9  VARCHAR(255) NOT NULL DEFAULT '', Text10 VARCHAR(255) NOT NULL DEFAULT '',
  Text11 VARCHAR(255) NOT NULL DEFAULT '', Text12 VARCHAR(255) NOT NULL DEFAULT '',
  Text13 VARCHAR(255) NOT NULL DEFAULT '', Text14 VARCHAR(255) NOT NULL DEFAULT '',
  Text15 VARCHAR(255) NOT NULL DEFAULT '', Text16 VARCHAR(255) NOT NULL DEFAULT '',
  Text17 VARCHAR(255) NOT NULL DEFAULT '', Text18 VARCHAR(255) NOT NULL DEFAULT '',
  Text19 VARCHAR(255) NOT NULL DEFAULT '', Text20 VARCHAR(255) NOT NULL DEFAULT '',
  Text21 VARCHAR(255) NOT NULL DEFAULT '', Text22 VARCHAR(255) NOT NULL DEFAULT '',
  Text23 VARCHAR(255) NOT NULL DEFAULT '',
  PRIMARY KEY (ObjectID),
  KEY ParentID (ParentID),
  KEY ObjecttypeID (ObjecttypeID)
);

-- Live values, one row per object. Read by DynamicList.Init:
--   0 ObjectID, 1 PlantID, 2 CurrentValue (text; '.' is turned into ','), 3 ValueTime,
--   4 Manual, 5 Alarm, 6 Ack (Convert.ToBoolean), 7 ErrCode (Convert.ToInt32),
--   8 Status (XML <STATUS>... read by AnalogIn/Manoeuvre/Regulator.InitDynamic, or '').
-- psGetCurrentAlarms uses "WHERE Alarm = 1".
CREATE TABLE dyntable (
  ObjectID     INT         NOT NULL,
  PlantID      INT         NOT NULL DEFAULT 1,
  CurrentValue VARCHAR(45) NOT NULL DEFAULT '0',
  ValueTime    DATETIME    NULL,
  Manual       TINYINT(1)  NOT NULL DEFAULT 0,
  Alarm        TINYINT(1)  NOT NULL DEFAULT 0,
  Ack          TINYINT(1)  NOT NULL DEFAULT 0,
  ErrCode      INT         NOT NULL DEFAULT 0,
  Status       TEXT        NOT NULL DEFAULT '',
  PRIMARY KEY (ObjectID),
  KEY Alarm (Alarm)
);

-- Groups. Read by GroupList.Init -> Group.Init(object[]):
--   0 GroupID, 1 PlantID, 2 Name, 3 ParentID, 4 DialUpGroup (optional, read when present).
-- Written by CreateStatGroupSql: REPLACE INTO STATGROUP (GroupID,PlantID,Name,ParentID).
CREATE TABLE statgroup (
  GroupID     INT          NOT NULL,
  PlantID     INT          NOT NULL DEFAULT 1,
  Name        VARCHAR(100) NOT NULL DEFAULT '',
  ParentID    INT          NOT NULL DEFAULT 0,
  DialUpGroup VARCHAR(45)  NOT NULL DEFAULT '',
  PRIMARY KEY (GroupID)
);

-- Areas of groups (a group may have several). GetAreas: 0 ID, 1 GroupID, 2 Area.
-- GetEventList joins area.GroupID = statdata.ParentID and filters area.Area='A' OR ...
CREATE TABLE area (
  ID      INT     NOT NULL AUTO_INCREMENT,
  GroupID INT     NOT NULL,
  Area    CHAR(1) NOT NULL,
  PRIMARY KEY (ID),
  KEY GroupID (GroupID)
);

-- GetPlantInformation reads the first row: 0 ID, 1 Name, 2 Description, 3 MasterPwd, 4 CCUNumber.
CREATE TABLE PlantInfo (
  ID          INT          NOT NULL,
  Name        VARCHAR(100) NOT NULL DEFAULT '',
  Description VARCHAR(255) NOT NULL DEFAULT '',
  MasterPwd   VARCHAR(45)  NOT NULL DEFAULT '',
  CCUNumber   VARCHAR(45)  NOT NULL DEFAULT '',
  PRIMARY KEY (ID)
);

-- GetServerInformation reads the first row: 1 ServerCounter, 2 ServerMessage (XML
-- <SERVERMSG>, parsed by ServerInformation.InitServerInformation), 3 FileChanged, compared as
-- ToString() == "1". FileChanged must be INT: a TINYINT(1) comes back as Boolean ("True").
CREATE TABLE serverstatus (
  ID            INT  NOT NULL,
  ServerCounter INT  NOT NULL DEFAULT 0,
  ServerMessage TEXT NOT NULL DEFAULT '',
  FileChanged   INT  NOT NULL DEFAULT 0,
  PRIMARY KEY (ID)
);

-- GetCalendarYear: 0 Date (Convert.ToDateTime), 1 DayType, 2 Text. DayType is unboxed straight
-- to EnumDayType, so it must come back as a .NET Int32: signed INT (not TINYINT, BIGINT or
-- UNSIGNED). Values follow TimeSchedule.Data's day order: 9 Eve (StorHelgafton),
-- 10 Holiday (Helgdag), 11..13 Specday1..3 (Special1..3).
CREATE TABLE calendar (
  `Date`  DATE         NOT NULL,
  DayType INT          NOT NULL,
  `Text`  VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (`Date`)
);

-- Program data as XML. psGetSemiData: SELECT * ... WHERE ObjectID='..';
-- psReplaceSemiData: REPLACE INTO semidyntable(ObjectID,PlantID,Data1,Data2).
--   0 ObjectID, 1 PlantID, 2 Data1 (TimeSchedule / Curve / RegulatorParameter XML),
--   3 Data2 (DateSchedule XML, read by GetDateSchedule).
CREATE TABLE semidyntable (
  ObjectID INT  NOT NULL,
  PlantID  INT  NOT NULL DEFAULT 1,
  Data1    TEXT NOT NULL DEFAULT '',
  Data2    TEXT NOT NULL DEFAULT '',
  PRIMARY KEY (ObjectID)
);

-- Commands to the controllers. SetCommand: INSERT INTO command (ObjectID,szCommand).
CREATE TABLE command (
  ID        INT           NOT NULL AUTO_INCREMENT,
  ObjectID  INT           NOT NULL,
  szCommand VARCHAR(1000) NOT NULL,
  PRIMARY KEY (ID)
);

-- Controllers. GetCCUListStatic: SELECT CCU, Description, IPAdress FROM CCUStatic ORDER BY CCU.
CREATE TABLE CCUStatic (
  CCU         INT          NOT NULL,
  Description VARCHAR(100) NOT NULL DEFAULT '',
  IPAdress    VARCHAR(45)  NOT NULL DEFAULT '',
  PRIMARY KEY (CCU)
);

-- GetStatistics (also as the first columns of "statistics INNER JOIN statdata/dyntable"):
--   0 ObjectID, 1..5 TimeAlarm, TimeNormal, TimeOn, TimeOff, TimeReset, 6 AlarmRunTime,
--   7 AlarmCounter, 8 RunTime, 9 Counter (Convert.ToInt32), 10 StatValue.
-- The times are text 'yyyy-MM-dd HH:mm:ss' or '': the code takes ToString() and uses it only
-- when it is 19 characters long, then parses it with the Swedish culture. A DATETIME column
-- would come back as DateTime, whose ToString() depends on the host culture (under the
-- invariant culture it is 19 characters but not Swedish, and the whole call returns null).
CREATE TABLE statistics (
  ObjectID     INT         NOT NULL,
  TimeAlarm    VARCHAR(19) NOT NULL DEFAULT '',
  TimeNormal   VARCHAR(19) NOT NULL DEFAULT '',
  TimeOn       VARCHAR(19) NOT NULL DEFAULT '',
  TimeOff      VARCHAR(19) NOT NULL DEFAULT '',
  TimeReset    VARCHAR(19) NOT NULL DEFAULT '',
  AlarmRunTime INT         NOT NULL DEFAULT 0,
  AlarmCounter INT         NOT NULL DEFAULT 0,
  RunTime      INT         NOT NULL DEFAULT 0,
  Counter      INT         NOT NULL DEFAULT 0,
  StatValue    DOUBLE      NOT NULL DEFAULT 0,
  PRIMARY KEY (ObjectID)
);

-- Objects per picture page. MySQL.cs drops and creates this table itself (UpdatePictureTable)
-- with "TYPE = MYISAM", which MariaDB rejects. This is the same table with ENGINE = MyISAM, so
-- that the {picturetable} joins work before the code's own CREATE is fixed.
CREATE TABLE pictureobject (
  ObjectID INTEGER UNSIGNED NOT NULL,
  PlantID  INTEGER UNSIGNED NOT NULL,
  Picture  VARCHAR(45)      NOT NULL,
  KEY Index_ObjectID USING BTREE (ObjectID),
  KEY Index_Picture USING BTREE (Picture)
) ENGINE = MyISAM;

USE bratarex_trend;

-- One event table per year, named event{year}: GetEventList puts the year into "event{year}".
-- ObjectList.InitEvent: 0 ID, 1 ObjectID, 4 EventTime, 5 Code, 6 CodeEx (XML <EVENTEX .../>
-- or ''); the queries use ID, ObjectID and EventTime by name. The order follows
-- Common's EventTableData: ID, ObjektID, PlantID, ParentID, EventTime, Code, CodeEx, AlarmClass.
-- Another year: CREATE TABLE bratarex_trend.event2027 LIKE bratarex_trend.event2026;
CREATE TABLE event2026 (
  ID         INT           NOT NULL AUTO_INCREMENT,
  ObjectID   INT           NOT NULL,
  PlantID    INT           NOT NULL DEFAULT 1,
  ParentID   INT           NOT NULL DEFAULT 0,
  EventTime  DATETIME      NOT NULL,
  Code       VARCHAR(45)   NOT NULL DEFAULT '',
  CodeEx     VARCHAR(1000) NOT NULL DEFAULT '',
  AlarmClass VARCHAR(10)   NOT NULL DEFAULT '',
  PRIMARY KEY (ID),
  KEY ObjectID (ObjectID),
  KEY EventTime (EventTime)
);

-- The connection pool logs on with an empty user and password (Uid=""; Pwd=""), i.e. as the
-- anonymous account that mariadb-install-db makes. It creates and drops pictureobject, so it
-- gets all privileges on the data database; the trend database likewise.
CREATE USER IF NOT EXISTS ''@'localhost';
GRANT ALL PRIVILEGES ON bratarex_data.* TO ''@'localhost';
GRANT ALL PRIVILEGES ON bratarex_trend.* TO ''@'localhost';
