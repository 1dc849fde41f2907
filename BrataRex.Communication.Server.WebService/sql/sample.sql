-- Sample plant for tests and tries; load after schema.sql.
-- Two controllers (1: LS920 ventilation, 2: Avalon heating), three groups in areas A, B, C,
-- eleven objects, their live values, statistics, calendar 2026, program data and events 2026.
SET NAMES utf8mb4;
USE bratarex_data;

INSERT INTO PlantInfo (ID, Name, Description, MasterPwd, CCUNumber) VALUES
  (1, 'Exempelverket', 'Provanläggning: ventilation LB01 och värme VS01', '', '2');

INSERT INTO serverstatus (ID, ServerCounter, ServerMessage, FileChanged) VALUES
  (1, 1234, '<SERVERMSG><DIALUP MainGroupID="2" Time="60"/><OBJECT_ERROR Message="Inga fel"/></SERVERMSG>', 0);

INSERT INTO CCUStatic (CCU, Description, IPAdress) VALUES
  (1, 'DUC 1 LS920 Ventilation', '192.168.10.11'),
  (2, 'DUC 2 Avalon Värme', '192.168.10.12');

INSERT INTO statgroup (GroupID, PlantID, Name, ParentID, DialUpGroup) VALUES
  (1, 1, 'LB01 Ventilation', 0, ''),
  (2, 1, 'VS01 Värme', 0, ''),
  (3, 1, 'Tidkanaler', 0, '');

INSERT INTO area (ID, GroupID, Area) VALUES
  (1, 1, 'A'),
  (2, 2, 'B'),
  (3, 3, 'C');

-- Base columns, then the Text columns each type reads (see schema.sql and the type's Set).
-- AnalogIn (2): Text1 Min, Text2 Max, Text3 Unit, Text4 decimals, Text7 'true' = has limits,
--   limit n (n=1..3) at Text9/14/19 key (non-empty = used), Text10/15/20 limit,
--   Text12/17/22 alarm text, Text13/18/23 alarm class.
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2, Text3, Text4, Text7,
                      Text9, Text10, Text12, Text13, Text14, Text15, Text17, Text18) VALUES
  (101, 1, 'LB01-GT11 Tilluftstemperatur', 2, 1, 'LS920 001-10-1', 1, 0,
   '0', '50', '°C', '1', 'true',
   'GT11H', '28', 'Hög tilluftstemperatur', 'B', 'GT11L', '12', 'Låg tilluftstemperatur', 'B'),
  (201, 1, 'VS01-GT41 Framledningstemperatur', 2, 2, 'AVALON 002-10-1', 1, 0,
   '0', '100', '°C', '1', 'false',
   '', '', '', '', '', '', '', '');

-- Manoeuvre (3): Text1 on text, Text2 off text, Text3 manual steer (bool), Text5 delay,
--   Text6 NO/NC, Text7..9 auto / forced start / forced stop ("name,objectid"),
--   Text10 double manoeuvre (bool), Text11 'true' = has indication module,
--   Text12 conflict alarm class, Text13/14 indication on/off text, Text15 indication address.
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2, Text3, Text5, Text6, Text7, Text10, Text11, Text12,
                      Text13, Text14, Text15) VALUES
  (102, 1, 'LB01-TF01 Tilluftsfläkt', 3, 1, 'LS920 001-20-1', 2, 1,
   'TILL', 'FRÅN', 'false', '0', 'NO', 'T1,301', 'false', 'true', 'A',
   'DRIFT', 'STOPP', 'LS920 001-30-1');

-- Alarm (1): Text1 alarm text, Text2 class, Text3 blocking, Text4 ack blocking (non-empty =
--   true), Text5 delay, Text6 NO/NC.  Indication (4): Text1 on, Text2 off, Text5 delay, Text6 NO/NC.
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2, Text5, Text6) VALUES
  (103, 1, 'LB01-TF01 Motorskydd', 1, 1, 'LS920 001-30-2', 3, 2, 'Motorskydd löst', 'A', '0', 'NC'),
  (203, 1, 'VS01-P1 Pumplarm', 1, 2, 'AVALON 002-20-2', 3, 0, 'Pumplarm', 'B', '5', 'NC'),
  (202, 1, 'VS01-P1 Cirkulationspump', 4, 2, 'AVALON 002-20-1', 2, 0, 'DRIFT', 'STOPP', '0', 'NO');

-- Regulator (10): GetProgramList reads Text1 = controller, Text2 = number; Regulator.Set reads
--   Text2 = controller and Text3 = number. Controller 1, number 1 here, so
--   every reader agrees. Text4 measured value, Text5 set point, Text6..10 show values,
--   Text11..14 hold / I-block / J-block / forced ("name,objectid"),
--   Text15..22 outputs "name|min|max|iblock|jblock".
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2, Text3, Text4, Text5, Text6, Text15) VALUES
  (104, 1, 'LB01-RC1 Tilluftsregulator', 10, 1, 'LS920 001', 4, 0,
   '1', '1', '1', 'GT11,101', 'R1BV', 'R1UT', 'SV01|R1MIN|R1MAX||');

-- Curve (8): Text1 XMin, Text2 XMax, Text3 YMin, Text4 YMax, Text5 unit, Text6 decimals,
--   Text7/8 has min/max limit (bool), Text9 number of break points.
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8, Text9) VALUES
  (204, 1, 'VS01 Värmekurva', 8, 2, 'AVALON 002', 4, 0,
   '-20', '20', '20', '70', '°C', '1', 'true', 'true', '3');

-- TimeSchedule (11): Text1 controller, Text2 number.
INSERT INTO statdata (ObjectID, PlantID, Name, ObjecttypeID, ParentID, Adress, SortNo, LedNo,
                      Text1, Text2) VALUES
  (301, 1, 'TK1 Ventilation LB01', 11, 3, 'LS920 001', 1, 0, '1', '1'),
  (302, 1, 'TK1 Värme VS01', 11, 3, 'AVALON 002', 2, 0, '2', '1'),
  (303, 1, 'TK2 Ventilation LB01 natt', 11, 3, 'LS920 001', 3, 0, '1', '2');

-- One live row per object (ObjectList.InitDynamic pairs them by position when the counts match).
INSERT INTO dyntable (ObjectID, PlantID, CurrentValue, ValueTime, Manual, Alarm, Ack, ErrCode, Status) VALUES
  (101, 1, '29.1', '2026-03-10 12:00:00', 0, 1, 0, 0,
   '<STATUS><ALARMLIMIT><LIMIT1 ALARM="1" ACK="0"/><LIMIT2 ALARM="0" ACK="0"/></ALARMLIMIT><CALIBRATION OFFSET="0.5"/></STATUS>'),
  (102, 1, '1', '2026-03-10 12:00:00', 0, 0, 0, 0, '<STATUS><INDICATION STATUS="1"/></STATUS>'),
  (103, 1, '1', '2026-03-10 12:00:00', 0, 1, 1, 0, ''),
  (104, 1, '35.0', '2026-03-10 12:00:00', 0, 0, 0, 0, '<STATUS><OUTPUTS><O1 VALUE="35.0"/></OUTPUTS></STATUS>'),
  (201, 1, '55.2', '2026-03-10 12:00:00', 0, 0, 0, 0, ''),
  (202, 1, '1', '2026-03-10 12:00:00', 0, 0, 0, 0, ''),
  (203, 1, '0', '2026-03-10 12:00:00', 0, 0, 0, 0, ''),
  (204, 1, '45.0', '2026-03-10 12:00:00', 0, 0, 0, 0, ''),
  (301, 1, '1', '2026-03-10 12:00:00', 0, 0, 0, 0, ''),
  (302, 1, '0', '2026-03-10 12:00:00', 1, 0, 0, 0, ''),
  (303, 1, '0', '2026-03-10 12:00:00', 0, 0, 0, 0, '');

-- Times as 'yyyy-MM-dd HH:mm:ss' text or '' (unset); run times in seconds.
INSERT INTO statistics (ObjectID, TimeAlarm, TimeNormal, TimeOn, TimeOff, TimeReset,
                        AlarmRunTime, AlarmCounter, RunTime, Counter, StatValue) VALUES
  (102, '', '', '2026-03-10 06:00:00', '2026-03-09 18:00:00', '', 0, 0, 4442400, 512, 0),
  (103, '2026-03-02 07:15:00', '2026-03-02 08:02:00', '', '', '2026-03-02 07:20:00', 2820, 3, 0, 0, 0),
  (202, '', '', '2026-03-03 06:00:00', '2026-03-02 22:00:00', '', 0, 0, 7200000, 140, 12.5),
  (203, '2026-03-04 12:30:00', '', '', '', '', 600, 1, 0, 0, 0);

-- Swedish holidays 2026. DayType: 9 Eve (StorHelgafton), 10 Holiday (Helgdag), 11 Special1.
INSERT INTO calendar (`Date`, DayType, `Text`) VALUES
  ('2026-01-01', 10, 'Nyårsdagen'),
  ('2026-01-05', 9,  'Trettondagsafton'),
  ('2026-01-06', 10, 'Trettondedag jul'),
  ('2026-04-03', 10, 'Långfredagen'),
  ('2026-04-05', 10, 'Påskdagen'),
  ('2026-04-06', 10, 'Annandag påsk'),
  ('2026-05-01', 10, 'Första maj'),
  ('2026-05-14', 10, 'Kristi himmelsfärdsdag'),
  ('2026-06-06', 10, 'Sveriges nationaldag'),
  ('2026-06-19', 9,  'Midsommarafton'),
  ('2026-06-20', 10, 'Midsommardagen'),
  ('2026-07-20', 11, 'Semesterstängt'),
  ('2026-12-24', 9,  'Julafton'),
  ('2026-12-25', 10, 'Juldagen'),
  ('2026-12-26', 10, 'Annandag jul'),
  ('2026-12-31', 9,  'Nyårsafton');

-- Program data. Each XML document starts with its root element (the parsers take FirstChild,
-- so an <?xml ...?> declaration would make them return null).
-- 301/302 time schedules: Data1 = TimeSchedule.Data, Data2 = DateSchedule list.
-- 204 curve: Data1 = Curve.Data. 104 regulator: Data1 = RegulatorData.Parameters.
INSERT INTO semidyntable (ObjectID, PlantID, Data1, Data2) VALUES
  (301, 1,
   '<TimeSchedule UserID="1" Name="TK1 Ventilation LB01" CCU="1" Number="1" ObjectID="301" StartDelay="0" StopDelay="0"><Weekday><Time Start="06:00" Stop="18:00"/></Weekday><Saturday><Time Start="08:00" Stop="13:00"/></Saturday></TimeSchedule>',
   '<DateSchedule UserID="1"><Date Start="2026-06-19 00:00:00" Stop="2026-06-21 23:59:00" Value="0" On="False"/><Date Start="2026-12-24 00:00:00" Stop="2026-12-26 23:59:00" Value="0" On="False"/></DateSchedule>'),
  (302, 1,
   '<TimeSchedule UserID="1" Name="TK1 Värme VS01" CCU="2" Number="1" ObjectID="302" StartDelay="0" StopDelay="0"><Everyday><Time Start="05:00" Stop="22:00"/></Everyday><Holiday><Time Start="07:00" Stop="20:00"/></Holiday></TimeSchedule>',
   '<DateSchedule UserID="1"><Date Start="2026-07-06 00:00:00" Stop="2026-08-02 23:59:00" Value="18" On="True"/></DateSchedule>'),
  (204, 1,
   '<Curve Displacement="0" NumberOfBreakpoints="3" UserID="1"><BP X="-20" Y="65"/><BP X="0" Y="45"/><BP X="20" Y="25"/></Curve>',
   ''),
  (104, 1,
   '<RegulatorParameter UserID="1" CCU="1" Number="1" ObjectID="104" DZone="R1DZ," LoopTime="R1LT," PValue="R1P," DValue="R1D,"></RegulatorParameter>',
   '');

INSERT INTO pictureobject (ObjectID, PlantID, Picture) VALUES
  (101, 1, 'LB01 PAGE1'), (102, 1, 'LB01 PAGE1'), (103, 1, 'LB01 PAGE1'), (104, 1, 'LB01 PAGE1'),
  (201, 1, 'VS01 PAGE1'), (202, 1, 'VS01 PAGE1'), (203, 1, 'VS01 PAGE1'), (204, 1, 'VS01 PAGE1');

USE bratarex_trend;

-- Events 2026 in areas A (group 1), B (group 2) and C (group 3).
-- CodeEx is '' or <EVENTEX USERID=".." ACKSIGN=".." VALUE=".."/> (EventData.InitEvent).
INSERT INTO event2026 (ID, ObjectID, PlantID, ParentID, EventTime, Code, CodeEx, AlarmClass) VALUES
  (1, 103, 1, 1, '2026-03-02 07:15:00', 'ALARM_ON',      '', 'A'),
  (2, 103, 1, 1, '2026-03-02 07:20:00', 'ACKNOWLEDGE',   '<EVENTEX USERID="1" ACKSIGN="AB"/>', 'A'),
  (3, 202, 1, 2, '2026-03-03 06:00:00', 'INDICATION_ON', '', ''),
  (4, 203, 1, 2, '2026-03-04 12:30:00', 'ALARM_ON',      '', 'B'),
  (5, 301, 1, 3, '2026-03-05 09:10:00', 'TIME_CHANGE',   '<EVENTEX USERID="1"/>', ''),
  (6, 102, 1, 1, '2026-03-06 06:00:00', 'MANOEUVRE_ON',  '', ''),
  (7, 204, 1, 2, '2026-03-07 10:00:00', 'CURVE_CHANGE',  '<EVENTEX USERID="2"/>', '');
