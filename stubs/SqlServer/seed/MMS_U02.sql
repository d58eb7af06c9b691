create table procedures(name text primary key, body text);
create table Loan(NO_REKENING text, Tanggal text, Kode_Cab text, JENIS_PINJAMAN text, POKOK_SALDO_AKHIR text);
insert into Loan values ('U02-001', strftime('%Y%m%d', 'now', 'localtime', '-1 day'), 'U02', 'MMS', '750000'), ('U02-002', strftime('%Y%m%d', 'now', 'localtime', '-40 day'), 'U02', 'MMS', '950000');
insert into procedures values ('sp_Integrasi_Oracle_STG', 'insert into INT_KONVE.XXPNM_STG_PASST select * from Loan where Tanggal between @yyyymmdd1 and @yyyymmdd2;');
