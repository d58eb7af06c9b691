/*
 * Plain data holders for one loan record and for a pair of date strings; neither class validates,
 * parses or computes anything. A Loan is filled entirely through its constructor or its property
 * setters. Every amount, rate and date except the two integer fields is kept as a string, so any
 * arithmetic or date comparison must convert first. In Program, the first Tanggal from the
 * controller's tanggals() supplies the two date strings that every MMS worker passes to RunMMS.
 */
namespace ConsoleMPM.Entity
{
    class Loan
    {
        /// <summary>
        /// Backing fields for the string properties below; amounts and dates alike stay as text
        /// exactly as supplied, with no trimming or format check.
        /// </summary>
        string _NO_REKENING, _Tanggal, _Kode_Cab, _JENIS_PINJAMAN, _POKOK_SALDO_AKHIR, _BUNGA_SALDO_AKHIR, _POKOK_TUNGGAKAN_AKHIR, _BUNGA_TUNGGAKAN_AKHIR, _DENDA_TUNGGAKAN_AKHIR,
            _KOLEKTIBILITAS, _KOLEK, _KOLEKT, _KOLEKTIBILITAS_RSC, _tgl_tg_pokok, _ft_pokok, _tgl_tg_bunga, _ft_bunga, _tgl_RsC, _denda_bln_ini, _accrual, _ppap, _id_account_management;


        /// <summary>
        /// The only numeric fields; a Loan that never has them assigned leaves both at 0, unlike
        /// the string fields, which stay null.
        /// </summary>
        int _TGK_ANGS_KE, _status_sup;
        public string NO_REKENING { get => _NO_REKENING; set => _NO_REKENING = value; }
        /// <summary>
        /// Shares its name with the Tanggal class below; in expressions inside Loan the name
        /// resolves to this property.
        /// </summary>
        public string Tanggal { get => _Tanggal; set => _Tanggal = value; }
        public string Kode_Cab { get => _Kode_Cab; set => _Kode_Cab = value; }
        public string JENIS_PINJAMAN { get => _JENIS_PINJAMAN; set => _JENIS_PINJAMAN = value; }
        public string POKOK_SALDO_AKHIR { get => _POKOK_SALDO_AKHIR; set => _POKOK_SALDO_AKHIR = value; }
        public string BUNGA_SALDO_AKHIR { get => _BUNGA_SALDO_AKHIR; set => _BUNGA_SALDO_AKHIR = value; }
        public string POKOK_TUNGGAKAN_AKHIR { get => _POKOK_TUNGGAKAN_AKHIR; set => _POKOK_TUNGGAKAN_AKHIR = value; }
        public string BUNGA_TUNGGAKAN_AKHIR { get => _BUNGA_TUNGGAKAN_AKHIR; set => _BUNGA_TUNGGAKAN_AKHIR = value; }
        public string DENDA_TUNGGAKAN_AKHIR { get => _DENDA_TUNGGAKAN_AKHIR; set => _DENDA_TUNGGAKAN_AKHIR = value; }
        public string KOLEKTIBILITAS { get => _KOLEKTIBILITAS; set => _KOLEKTIBILITAS = value; }
        public string KOLEK { get => _KOLEK; set => _KOLEK = value; }
        public string KOLEKT { get => _KOLEKT; set => _KOLEKT = value; }
        public string KOLEKTIBILITAS_RSC { get => _KOLEKTIBILITAS_RSC; set => _KOLEKTIBILITAS_RSC = value; }
        public string tgl_tg_pokok { get => _tgl_tg_pokok; set => _tgl_tg_pokok = value; }
        public string ft_pokok { get => _ft_pokok; set => _ft_pokok = value; }
        public string tgl_tg_bunga { get => _tgl_tg_bunga; set => _tgl_tg_bunga = value; }
        public string ft_bunga { get => _ft_bunga; set => _ft_bunga = value; }
        public int TGK_ANGS_KE { get => _TGK_ANGS_KE; set => _TGK_ANGS_KE = value; }
        public string tgl_RsC { get => _tgl_RsC; set => _tgl_RsC = value; }
        public string denda_bln_ini { get => _denda_bln_ini; set => _denda_bln_ini = value; }
        public int status_sup { get => _status_sup; set => _status_sup = value; }
        public string accrual { get => _accrual; set => _accrual = value; }
        public string ppap { get => _ppap; set => _ppap = value; }
        public string id_account_management { get => _id_account_management; set => _id_account_management = value; }

        /// <summary>
        /// Parameters reuse the backing-field names, so within this body each _X names the
        /// parameter and hides the field. Values reach the fields only because each line assigns
        /// through the property setter; writing _X = _X here would assign the parameter to itself
        /// and leave the field null or 0.
        /// </summary>
        public Loan(string _NO_REKENING, string _Tanggal, string _Kode_Cab, string _JENIS_PINJAMAN, string _POKOK_SALDO_AKHIR, string _BUNGA_SALDO_AKHIR, string _POKOK_TUNGGAKAN_AKHIR,
            string _BUNGA_TUNGGAKAN_AKHIR, string _DENDA_TUNGGAKAN_AKHIR, string _KOLEKTIBILITAS, string _KOLEK, string _KOLEKT, string _KOLEKTIBILITAS_RSC, string _tgl_tg_pokok, string _ft_pokok,
            string _tgl_tg_bunga, string _ft_bunga, int _TGK_ANGS_KE, string _tgl_RsC, string _denda_bln_ini, int _status_sup, string _accrual, string _ppap, string _id_account_management)
        {
            NO_REKENING = _NO_REKENING;
            Tanggal = _Tanggal;
            Kode_Cab = _Kode_Cab;
            JENIS_PINJAMAN = _JENIS_PINJAMAN;
            POKOK_SALDO_AKHIR = _POKOK_SALDO_AKHIR;
            BUNGA_SALDO_AKHIR = _BUNGA_SALDO_AKHIR;
            POKOK_TUNGGAKAN_AKHIR = _POKOK_TUNGGAKAN_AKHIR;
            BUNGA_TUNGGAKAN_AKHIR = _BUNGA_TUNGGAKAN_AKHIR;
            DENDA_TUNGGAKAN_AKHIR = _DENDA_TUNGGAKAN_AKHIR;
            KOLEKTIBILITAS = _KOLEKTIBILITAS;
            KOLEK = _KOLEK;
            KOLEKT = _KOLEKT;
            KOLEKTIBILITAS_RSC = _KOLEKTIBILITAS_RSC;
            tgl_tg_pokok = _tgl_tg_pokok;
            ft_pokok = _ft_pokok;
            tgl_tg_bunga = _tgl_tg_bunga;
            ft_bunga = _ft_bunga;
            TGK_ANGS_KE = _TGK_ANGS_KE;
            tgl_RsC = _tgl_RsC;
            denda_bln_ini = _denda_bln_ini;
            status_sup = _status_sup;
            accrual = _accrual;
            ppap = _ppap;
            id_account_management = _id_account_management;
          

        }

    }

    /// <summary>
    /// Pair of date strings with no relation enforced between them; tanggal1 and tanggal2 are
    /// stored as given and become xGlobals.tgl_1 and tgl_2 in Program.
    /// </summary>
    class Tanggal
    {
        string _tanggal1,  _tanggal2;
        public string tanggal1 { get => _tanggal1; set => _tanggal1 = value; }
       
        public string tanggal2 { get => _tanggal2; set => _tanggal2 = value; }
        public Tanggal(string _tanggal1,  string _tanggal2)
        {
            tanggal1 = _tanggal1;
            
            tanggal2 = _tanggal2;
        }

    }
}
