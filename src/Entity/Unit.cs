/*
 * Carries one row of the Unit table as GetUnitList builds it: six string columns and the integer
 * Orders, all exposed as settable properties.
 */
namespace ConsoleMPM.Entity
{
    class Unit
    {
        string _KodeUnit, _PWDUnit, _IPUnit, _DBUnit, _USRUnit, _INISIAL_CAB_INDUK;
        int _Orders;
        public string KodeUnit { get => _KodeUnit; set => _KodeUnit = value; }
        public string PWDUnit { get => _PWDUnit; set => _PWDUnit = value; }
        public string IPUnit { get => _IPUnit; set => _IPUnit = value; }
        public string DBUnit { get => _DBUnit; set => _DBUnit = value; }
        public string USRUnit { get => _USRUnit; set => _USRUnit = value; }
        public string INISIAL_CAB_INDUK { get => _INISIAL_CAB_INDUK; set => _INISIAL_CAB_INDUK = value; }
        public int Orders { get => _Orders; set => _Orders = value; }

        /// <summary>
        /// The parameters shadow the same-named fields, so each assignment below goes through the
        /// property setter into its field.
        /// </summary>
        public Unit(string _KodeUnit, string _PWDUnit, string _IPUnit, string _DBUnit, string _USRUnit, string _INISIAL_CAB_INDUK, int _Orders)
        {
            KodeUnit = _KodeUnit;
            PWDUnit = _PWDUnit;
            IPUnit = _IPUnit;
            DBUnit = _DBUnit;
            USRUnit = _USRUnit;
            INISIAL_CAB_INDUK = _INISIAL_CAB_INDUK;
            Orders = _Orders;
        }
    }
}
