create table procedures(name text primary key, body text);
create table XXPNM_STG_PASST(NO_REKENING text, Tanggal text, Kode_Cab text, JENIS_PINJAMAN text, POKOK_SALDO_AKHIR text);
insert into procedures values ('sp_migrate_to_XXPNM_STG', 'insert into ORACLE_STG.XXPNM_STG_PASST select * from XXPNM_STG_PASST;');
