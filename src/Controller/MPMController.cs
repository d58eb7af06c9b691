/*
 * Runs the console jobs through the shared model in Program.xGlobals and prints the outcome,
 * counting the model's string "1" as success. The LKMS job starts only when CekMonitorBot reports
 * 0. It then flags the bot as running, stages the period from tanggals, copies it onward only if
 * staging succeeded, and clears the flag. The MMS job stages one database for a given period.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ConsoleMPM.Entity;

namespace ConsoleMPM.Controller
{
    class MPMController
    {
        public IList<Tanggal> tanggals()
        {
            DateTime yesterday = DateTime.Today.AddDays(-1);
            IList<Tanggal> _Tanggal = new List<Tanggal>();
            // On the first of a month, yesterday is the last day of the previous month, so the
            // period spans that whole month.
            _Tanggal.Add(new Tanggal(new DateTime(yesterday.Year, yesterday.Month, 1).ToString("yyyyMMdd"), yesterday.ToString("yyyyMMdd")));
            return _Tanggal;
        }
        public void RunMMS(string conn, string tgl1, string tgl2)
        {
            SqlConnectionStringBuilder _conn = new SqlConnectionStringBuilder(conn);
            string txtUnit = "Konsolidasi data [" + _conn.DataSource + "].[" + _conn.InitialCatalog + "]";

            Program.xGlobals._MPMModel.MonitorBotRunning();
            string result = Program.xGlobals._MPMModel.InsertTableMMS2Staging(conn, tgl1, tgl2);
            // Keeps each dotted line and its colour whole when calls on this controller print at
            // once.
            lock (this)
            {
                if (result == "1")
                {
                    // Padding to xMax - 6 before the four-character [OK], or to xMax - 10 before
                    // the eight-character [Failed], ends both at xMax - 2; with xMax 60 that is 54
                    // + 4 or 50 + 8 characters.
                    Console.Write(txtUnit.PadRight((Program.xGlobals.xMax - 6), '.'));
                    Console.ForegroundColor = ConsoleColor.Green;
                    Console.WriteLine("[OK]");
                }
                else
                {
                    Console.Write(txtUnit.PadRight((Program.xGlobals.xMax - 10), '.'));
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("[Failed]");
                }
                Console.ResetColor();
            }
        }
        public void RunLKMS()
        {
            if (Program.xGlobals._MPMModel.CekMonitorBot() == 0)
            {
                IList<Tanggal> _Tanggal = tanggals();
                Program.xGlobals._MPMModel.MonitorBotRunning();
                string result = Program.xGlobals._MPMModel.InsertTableStaging(_Tanggal[0].tanggal1, _Tanggal[0].tanggal2);
                if (result == "1" && Program.xGlobals._MPMModel.InsertToOracleStaging() == "1")
                {
                    Console.WriteLine("\r\n ...INSERT TO [ORACLE_STG] SELESAI... \n");
                }
                else
                {
                    Console.WriteLine("\r\n ...INSERT TO [ORACLE_STG] GAGAL... \n");
                }
                Console.WriteLine("=====================================================");
                Program.xGlobals._MPMModel.MonitorBotStoping();
            }
            else
            {
                Console.WriteLine("Bot still running...");
            }
            KeyPadAction();
        }
        public void KeyPadAction()
        {
            Console.Write("Press Enter to go back to the menu, or any other key then Enter to exit... ");
            // At end of input ReadLine returns null, which is not "", so the method returns
            // without showing the menu again.
            if (Console.ReadLine() == "")
            {
                Console.Clear();
                Program.ReRun();
            }
        }
    }
}
