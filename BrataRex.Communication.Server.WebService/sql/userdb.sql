-- The user database (UserDB.mdb) as SQLite, for the Access stand-in (stubs/accessodbc, scripts/userdb.sh).
-- Columns are named and ordered as src/USER/User.cs and Edit.cs read them (SELECT * rows are read by index).
-- Types: INT (not INTEGER) keys, so the code's own ID counting decides IDs, not SQLite's rowid;
-- BIT flags come back as bool; VARCHAR texts.

-- Users: GetUserInformation reads columns 0..11 in this order; SaveUserInformation writes them by name.
CREATE TABLE Users (
    UID          INT NOT NULL PRIMARY KEY,
    Name         VARCHAR(50),
    SirName      VARCHAR(50),
    Descr        VARCHAR(255),
    MobileNumber VARCHAR(50),
    PhoneNumber  VARCHAR(50),
    EMail        VARCHAR(100),
    PassWord     VARCHAR(50),
    NumCode      VARCHAR(50),
    KKey         VARCHAR(50),
    KType        INT,
    AckSign      VARCHAR(50)
);

-- UserGroups: GetUserGroupInformation reads columns 0..3, then access flag UserAccessTypes n at
-- column 4+n; SaveUserGroupInformation writes it by name as Flag(n+1).
CREATE TABLE UserGroups (
    UGID      INT NOT NULL PRIMARY KEY,
    Name      VARCHAR(50),
    Descr     VARCHAR(255),
    MainGroup INT,
    Flag1  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM0
    Flag2  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM1
    Flag3  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM2
    Flag4  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM3
    Flag5  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM4
    Flag6  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM5
    Flag7  BIT NOT NULL DEFAULT 0,   -- UA_KVITT_ALARM6
    Flag8  BIT NOT NULL DEFAULT 0,   -- UA_CHANGE_SETP
    Flag9  BIT NOT NULL DEFAULT 0,   -- UA_CHANGE_MAN
    Flag10 BIT NOT NULL DEFAULT 0,   -- UA_CHANGE_MANSYS
    Flag11 BIT NOT NULL DEFAULT 0,   -- UA_CHANGE_AUT
    Flag12 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_TIMECH
    Flag13 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_KALENDAR
    Flag14 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_KURVEBP
    Flag15 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_KURVEPR
    Flag16 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_PIC
    Flag17 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_LOAD_DUC
    Flag18 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_USER_ACCOUNT
    Flag19 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_OBJEKT
    Flag20 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_PROPGRAM
    Flag21 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_REG
    Flag22 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_REGPARAM
    Flag23 BIT NOT NULL DEFAULT 0,   -- UA_VISUAL_TEXT
    Flag24 BIT NOT NULL DEFAULT 0,   -- UA_VISUAL_BILD1
    Flag25 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_NOTES
    Flag26 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_EDIT
    Flag27 BIT NOT NULL DEFAULT 0,   -- UA_EDIT_CONF
    Flag28 BIT NOT NULL DEFAULT 0,   -- UA_ALARMCONFIG
    Flag29 BIT NOT NULL DEFAULT 0,   -- UA_AVALONSETTINGS
    Flag30 BIT NOT NULL DEFAULT 0,   -- UA_ATLASSETTINGS
    Flag31 BIT NOT NULL DEFAULT 0,   -- UA_ATLASOTHER
    Flag32 BIT NOT NULL DEFAULT 0,   -- UA_FORCEOBJECT
    Flag33 BIT NOT NULL DEFAULT 0    -- UA_RESET_STATISTICS
);

-- Group memberships.
CREATE TABLE UserGroupList (
    UID  INT NOT NULL,
    UGID INT NOT NULL,
    PRIMARY KEY (UID, UGID)
);

-- Areas of a group: AreaID 1 is area "A", 2 is "B", and so on (User.cs converts both ways).
CREATE TABLE UserGroupAreas (
    UGID   INT NOT NULL,
    AreaID INT NOT NULL,
    PRIMARY KEY (UGID, AreaID)
);

-- Edit.cs: objects, and the controllers (PC, LS920, AVALON) whose time schedules (Tidkanal) it looks up.
CREATE TABLE Objekt (
    ObjektID    INT NOT NULL PRIMARY KEY,
    Namn        VARCHAR(50),
    ObjektTyp   INT,
    GruppID     INT,
    AdresstypID INT,
    NoEvent     BIT NOT NULL DEFAULT 0,
    OOff        BIT NOT NULL DEFAULT 0,
    SortNr      INT
);
CREATE TABLE PC (
    ObjektID INT NOT NULL PRIMARY KEY
);
CREATE TABLE LS920 (
    ObjektID INT NOT NULL PRIMARY KEY,
    DucID    INT
);
CREATE TABLE AVALON (
    ObjektID INT NOT NULL PRIMARY KEY,
    DucID    INT
);
CREATE TABLE Tidkanal (
    ObjektID INT NOT NULL,
    Nummer   INT NOT NULL,
    Namn     VARCHAR(50),
    PRIMARY KEY (ObjektID, Nummer)
);

-- Sample data. Group IDs 364..367 are the ones ConvertRegEditUser gives registry users
-- (level 1: 364, 2: 365, 3 and 4: 367, 5: 366).
INSERT INTO Users VALUES (1, 'admin',    'Administrator', 'Sample administrator', NULL, NULL, NULL, 'admin',    NULL, NULL, 0, 'ADM');
INSERT INTO Users VALUES (2, 'operator', 'Operator',      'Sample operator',      '070-0000001', '010-0000001', 'operator@example.com', 'operator', NULL, NULL, 0, 'OP');
INSERT INTO Users VALUES (3, 'viewer',   'Viewer',        'Sample viewer',        NULL, NULL, NULL, 'viewer',   NULL, NULL, 0, 'VW');
INSERT INTO Users VALUES (4, 'tech',     'Technician',    'Sample technician',    NULL, NULL, NULL, 'tech',     NULL, NULL, 0, 'TE');

--                                                        Flag1..7       8..14          15..21         22..28         29..33
INSERT INTO UserGroups VALUES (364, 'Viewers',        'Look only',           0, 0,0,0,0,0,0,0, 0,0,0,0,0,0,0, 0,0,0,0,0,0,0, 0,1,1,0,0,0,0, 0,0,0,0,0);
INSERT INTO UserGroups VALUES (365, 'Operators',      'Acknowledge, operate', 0, 1,1,1,1,1,1,1, 1,1,0,1,1,1,0, 0,0,0,0,0,0,0, 0,1,1,1,0,0,0, 0,0,0,0,0);
INSERT INTO UserGroups VALUES (366, 'Administrators', 'Everything',          0, 1,1,1,1,1,1,1, 1,1,1,1,1,1,1, 1,1,1,1,1,1,1, 1,1,1,1,1,1,1, 1,1,1,1,1);
INSERT INTO UserGroups VALUES (367, 'Technicians',    'Operate and edit',    0, 1,1,1,1,1,1,1, 1,1,1,1,1,1,1, 1,1,1,0,1,1,1, 1,1,1,1,1,1,1, 0,0,0,1,0);

INSERT INTO UserGroupList VALUES (1, 366);
INSERT INTO UserGroupList VALUES (2, 365);
INSERT INTO UserGroupList VALUES (2, 364);
INSERT INTO UserGroupList VALUES (3, 364);
INSERT INTO UserGroupList VALUES (4, 367);

INSERT INTO UserGroupAreas VALUES (364, 1);   -- A
INSERT INTO UserGroupAreas VALUES (365, 1);   -- A
INSERT INTO UserGroupAreas VALUES (365, 2);   -- B
INSERT INTO UserGroupAreas VALUES (366, 1);   -- A
INSERT INTO UserGroupAreas VALUES (366, 2);   -- B
INSERT INTO UserGroupAreas VALUES (366, 3);   -- C
INSERT INTO UserGroupAreas VALUES (367, 2);   -- B
INSERT INTO UserGroupAreas VALUES (367, 3);   -- C

-- A PC (object 1), an LS920 with DucID 1 (object 2) and an AVALON with DucID 2 (object 3),
-- with time schedules: PC number 1, LS920 numbers 1 and 2, AVALON number 1.
INSERT INTO Objekt VALUES (1, 'PC',         1, 0, 0, 0, 0, 1);
INSERT INTO Objekt VALUES (2, 'LS920 DUC 1', 2, 0, 0, 0, 0, 2);
INSERT INTO Objekt VALUES (3, 'AVALON DUC 2', 3, 0, 0, 0, 0, 3);
INSERT INTO PC VALUES (1);
INSERT INTO LS920 VALUES (2, 1);
INSERT INTO AVALON VALUES (3, 2);
INSERT INTO Tidkanal VALUES (1, 1, 'PC schedule 1');
INSERT INTO Tidkanal VALUES (2, 1, 'DUC 1 schedule 1');
INSERT INTO Tidkanal VALUES (2, 2, 'DUC 1 schedule 2');
INSERT INTO Tidkanal VALUES (3, 1, 'DUC 2 schedule 1');
