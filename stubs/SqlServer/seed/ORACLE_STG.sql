create table XXPNM_STG_PASST(NO_REKENING text, Tanggal text, Kode_Cab text, JENIS_PINJAMAN text, POKOK_SALDO_AKHIR text);
