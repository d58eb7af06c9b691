create table procedures(name text primary key, body text);
create table monitor_bot(status int, latest_process text);
insert into monitor_bot values (0, null);
create table LogMonitoring(Status text, Tanggal text);
create table Loan(NO_REKENING text, Tanggal text, Kode_Cab text, JENIS_PINJAMAN text, POKOK_SALDO_AKHIR text);
create table STG_Loan(NO_REKENING text, Tanggal text, Kode_Cab text, JENIS_PINJAMAN text, POKOK_SALDO_AKHIR text);
insert into Loan values ('LKMS-001', strftime('%Y%m%d', 'now', 'localtime', '-1 day'), 'LK1', 'KUR', '1500000'), ('LKMS-002', strftime('%Y%m%d', 'now', 'localtime', '-40 day'), 'LK1', 'KUR', '2500000');
insert into procedures values ('sp_IM_integrasi_oracle_stg', 'delete from STG_Loan;
insert into STG_Loan select * from Loan where Tanggal between @yyyymmdd and @yyyymmdd1;
select count(*) > 0 as RV, case when count(*) = 0 then ''no LKMS loans in the period'' end as MSGERR from STG_Loan;'),
('sp_PullDataOracleStaging', 'insert into ORACLE_STG.XXPNM_STG_PASST select * from STG_Loan;');
