create table Unit(KodeUnit text, PWDUnit text, IPUnit text, DBUnit text, USRUnit text, INISIAL_CAB_INDUK text, Orders int);
insert into Unit values ('U01', 'AF5YIQAAdkBG', '127.0.0.1', 'MMS_U01', 'mms_u01', 'CB1', 1), ('U02', 'AF5bIQAAdkBF', '127.0.0.1', 'MMS_U02', 'mms_u02', 'CB1', 2);
