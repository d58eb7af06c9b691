create table sql_logins(name text primary key, password text);
insert into sql_logins values ('mpm_bot', 'MpmBot#2026'), ('mms_u01', 'Unit01#pw'), ('mms_u02', 'Unit02#pw');
