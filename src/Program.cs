/*
 * Console entry point that lets the operator start one of two consolidation runs. The LKMS branch
 * pings two servers and, only when both answer, logs success and hands control to the controller's
 * RunLKMS. The MMS branch pings one server, loads the unit list and proceeds only when the
 * monitor_bot flag reads 0. It then empties the staging table, queues one thread-pool work item
 * per unit and blocks until a shared counter drops to zero, before running the migration and
 * clearing the flag. The static xGlobals holds the dates and the model and controller instances
 * that every worker thread shares.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;
using ConsoleMPM.Model;
using ConsoleMPM.Entity;
using System.Collections.Generic;
using ConsoleMPM.Controller;
using MMSSecLibNew;
using System.Linq;
using ConsoleMPM.Config;

namespace ConsoleMPM
{
    class Program
    {
        /// <summary>
        /// Number of queued units whose JobsTask has not yet finished; it is changed only while
        /// holding locker, and MmsMenu waits on locker until it reaches 0.
        /// </summary>
        public int runningTasks = 0;
        public object locker = new object();

        /// <summary>
        /// Wrapper for the single state object that QueueUserWorkItem passes to JobsTask.
        /// </summary>
        public class DataInfo
        {
            Unit _Unit;
            public Unit Unit
            {
                get => _Unit;
                set => _Unit = value;
            }

        }

        public static class xGlobals
        {
            /// <summary>
            /// Set once in MmsMenu before any work item is queued, and only read by the workers
            /// afterwards.
            /// </summary>
            public static string tgl_1, tgl_2;
            public static int TotalUnit = 0;
            /// <summary>
            /// Console size is captured once when xGlobals is first used; later window resizes do
            /// not change the padding widths.
            /// </summary>
            public static int yMax = Console.WindowHeight;
            public static int xMax = Console.WindowWidth;
            /// <summary>
            /// One controller and one model instance are shared by the main thread and every worker
            /// thread.
            /// </summary>
            public static MPMController _MPMController = new MPMController();
            public static MPMModel _MPMModel = new MPMModel();
            public static UnitModel _UnitModel = new UnitModel();
            

        }
        static void Main(string[] args)
        {
            Console.Title = "Proses Konsolidasi Data - Oracle STG";
            Console.WriteLine("Console Menu");
            Console.WriteLine("1. LKMS Console");
            Console.WriteLine("2. MMS Console");
            Console.Write("Please choose Menu = ");
            string firstMenu = Console.ReadLine();
            switch (firstMenu)
            {
                case "1":
                    Console.Clear();
                    LkmsMenu();
                    break;
                case "2":
                    Console.Clear();
                    MmsMenu();
                    break;
                // An unrecognised choice re-enters Main recursively, so each wrong entry adds a
                // stack frame rather than looping.
                default:
                    Console.Clear();
                    Console.WriteLine("Please choose 1 or 2 number!");
                    Program.Main(new string[0]);
                    break;
                // ReadLine returns null when input has ended; this case just returns instead of
                // prompting again.
                case null:
                    break;

            }

        }
        public static void LkmsMenu()
        {
            Console.WriteLine("Please wait...");
            string txtIP_Konve = "Checking the connection to server [" + DBConfig.KONVE_IP + "]";
            // Both hosts are pinged before anything is printed, and the four branches below cover
            // every combination of the two results.
            bool pingIp = Program.PingHost(DBConfig.KONVE_IP);

            string txtIP_Trn_Konve = "Checking the connection to server [" + DBConfig.TRN_KONVE_IP + "]";
            bool pingIpTrnKonve = Program.PingHost(DBConfig.TRN_KONVE_IP);
            string msg = "";
            if (pingIp && pingIpTrnKonve)
            {
                // Padding to width minus 6 leaves room for "[OK]", and width minus 10 for
                // "[Failed]", so both tags end at the same column. With an 80-column window the
                // label fills 74 characters plus 4 for [OK], or 70 plus 8 for [Failed], both
                // ending at 78.
                Console.Write(txtIP_Konve.PadRight((xGlobals.xMax - 6), '.'));
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[OK]");
                Console.ResetColor();

                Console.Write(txtIP_Trn_Konve.PadRight((Program.xGlobals.xMax - 6), '.'));
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[OK]");
                Console.ResetColor();
                // Only this branch logs to LogMonitoring and starts RunLKMS; the failure branches
                // pause a second and return.
                msg = "Succeed";
                Program.xGlobals._MPMModel.LogMonitoring(msg);
                xGlobals._MPMController.RunLKMS();
            }
            else if (pingIp == true && pingIpTrnKonve == false)
            {
                Console.Write(txtIP_Konve.PadRight((Program.xGlobals.xMax - 6), '.'));
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[OK]");
                Console.ResetColor();
                Console.Write(txtIP_Trn_Konve.PadRight((xGlobals.xMax - 10), '.'));
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[Failed]");
                Console.WriteLine("**NOTE: Ups, Request time out. Please contact your Administrator! ");
                Console.ResetColor();
                Thread.Sleep(1000);
            }
            else if (pingIp == false && pingIpTrnKonve == true)
            {
                Console.Write(txtIP_Konve.PadRight((Program.xGlobals.xMax - 10), '.'));
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[Failed]");
                Console.WriteLine("**NOTE: Ups, Request time out. Please contact your Administrator/helpdesk@mail.example! ");
                Console.ResetColor();

                Console.Write(txtIP_Trn_Konve.PadRight((Program.xGlobals.xMax - 6), '.'));
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[OK]");
                Console.ResetColor();
                Thread.Sleep(1000);
            }
            else
            {
                Console.Write(txtIP_Konve.PadRight((Program.xGlobals.xMax - 10), '.'));
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[Failed]");
                Console.WriteLine("**NOTE: Ups, Request time out. Please contact your Administrator/helpdesk@mail.example! ");
                Console.ResetColor();

                Console.Write(txtIP_Trn_Konve.PadRight((Program.xGlobals.xMax - 10), '.'));
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[Failed]");
                Console.WriteLine("**NOTE: Ups, Request time out. Please contact your Administrator! ");
                Console.ResetColor();
                Thread.Sleep(1000);

            }

        }

        public static void MmsMenu()
        {
            Console.WriteLine("Please Wait...");
            string txtIP = "Checking the connection to server [" + DBConfig.MMS_KONVE_IP + "]";
            bool pingIp = Program.PingHost(DBConfig.MMS_KONVE_IP);
            string msg = "";
            if (pingIp){
                Console.Write(txtIP.PadRight((Program.xGlobals.xMax - 6), '.'));
                Console.ForegroundColor = ConsoleColor.Green;
                Console.WriteLine("[OK]");
                Console.ResetColor();

                UnitModel _UnitModel = new UnitModel();
                string _strConn = DBConfig.MMS_KONVE_CONSTRING;
                IList<Unit> _UnitList;
                try
                {
                    // A failure loading the unit list prints the message and goes straight to
                    // KeyPadAction without touching the monitor flag.
                    _UnitList = _UnitModel.GetUnitList(_strConn);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    Program.xGlobals._MPMController.KeyPadAction();
                    return;
                }
                xGlobals.TotalUnit = _UnitList.Count();
                Console.WriteLine("Total Unit => " + xGlobals.TotalUnit);

                // 0 means the flag was cleared by a finished run. Any other value, including the
                // default of 1 when the read fails, means another run is treated as active.
                int _cKey = Program.xGlobals._MPMModel.CekMonitorBot();

                if (_cKey == 0)
                {
                    // Index 0 is read directly, so tanggals() must return at least one element.
                    IList<Tanggal> _Tanggal = xGlobals._MPMController.tanggals();
                    xGlobals.tgl_1 = _Tanggal[0].tanggal1;
                    xGlobals.tgl_2 = _Tanggal[0].tanggal2;

                    msg = "Succeed";
                    xGlobals._MPMModel.LogMonitoring(msg);


                    // A successful truncate returns -1 from ExecuteNonQuery and a failure returns
                    // 0, so only a failed truncate skips the per-unit work.
                    int varTruncate = Program.xGlobals._MPMModel.KosongkanXXPNM_STG_PASST();

                    if (varTruncate != 0)
                    {
                        // A fresh Program instance supplies the counter and lock that the worker
                        // threads share, since JobsTask is an instance method.
                        Program _Program = new Program();
                        foreach (Unit _u in _UnitList)
                        {
                            lock (_Program.locker)
                            {
                                // The counter is raised before the item is queued, so a worker can
                                // never decrement its own unit before that unit has been counted.
                                _Program.runningTasks++;
                            }
                            DataInfo _DataInfo = new DataInfo();
                            _DataInfo.Unit = _u;
                            ThreadPool.QueueUserWorkItem(_Program.JobsTask, _DataInfo);
                            Thread.Sleep(1);

                        }
                        lock (_Program.locker)
                        {
                            // Monitor.Wait releases the lock while sleeping and reacquires it when
                            // a worker pulses, and the while loop rechecks the count after each
                            // wake-up.
                            while (_Program.runningTasks > 0)
                            {
                                Monitor.Wait(_Program.locker);
                            }
                        }
                        lock (_Program.locker)
                        {
                            Monitor.Pulse(_Program.locker);

                        }

                        Console.ResetColor();

                        Console.WriteLine("\r\n PROSES KONSOLIDASI SELESAI... \n");
                        Console.WriteLine("=====================================================");

                        string result = Program.xGlobals._MPMModel.prosessMigrateToSTG();
                        if (result == "1")
                        {
                            Console.WriteLine("\r\n ...MIGRATE TO [10.61.3.47].[ORACLE_STG] SELESAI... \n");
                            Console.WriteLine("=====================================================");
                        }
                        else
                        {
                            Console.WriteLine("\r\n ...MIGRATE TO [10.61.3.47].[ORACLE_STG] GAGAL... \n");
                            Console.WriteLine("=====================================================");
                        }
                    }
                    else
                    {
                        Console.WriteLine("Truncate table XXPNM_STG_PASST gagal...");
                    }
                    // The flag is cleared whether or not the truncate succeeded, but only when
                    // this run found it at 0.
                    Program.xGlobals._MPMModel.MonitorBotStoping();
                }
                else
                {
                    Console.WriteLine("Bot still running...");
                }
                Program.xGlobals._MPMController.KeyPadAction();
             
            }
            else
            {
                Console.Write(txtIP.PadRight((Program.xGlobals.xMax - 10), '.'));
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine("[Failed]");
                Console.WriteLine("**NOTE: Ups, Request time out. Please contact your Administrator/helpdesk@mail.example! ");
                Console.ResetColor();
                Thread.Sleep(1000);
            }
            
        }
        /// <summary>
        /// Runs on a thread-pool thread for one unit: builds that unit's connection string and
        /// calls RunMMS with the shared dates. It then decrements the counter and pulses locker so
        /// MmsMenu can recheck it.
        /// </summary>
        public void JobsTask(object item)
        {
            // cast the object to the appropriate type
            Unit _unit = ((DataInfo)item).Unit;

            SecurityApp _SecurityApp = new SecurityApp();
            string strTemplate = "\rON Cab : {0} | DATABASE : {1} | ON UNIT : {2} | Data Order : {3} ";
            Console.WriteLine(strTemplate, _unit.INISIAL_CAB_INDUK, _unit.IPUnit, _unit.KodeUnit, _unit.Orders);

            string vKodeUnit = _unit.KodeUnit.Trim();
            string vPswUnit = _unit.PWDUnit.Trim();
            // The trimmed unit code and stored password go in by ref, and the returned string
            // becomes the connection password.
            string vsPswd = _SecurityApp.DecodeDBase(ref vKodeUnit, ref vPswUnit);


            // Server, database and user come from the unit record; pool settings apply per
            // distinct connection string, so each unit gets its own pool.
            string conn = "Server=" + _unit.IPUnit + ";Database=" + _unit.DBUnit + ";User ID=" + _unit.USRUnit + ";Password=" + vsPswd + ";Trusted_Connection=False;MultipleActiveResultSets=True;Connection Timeout=60;Max Pool Size=200;Min Pool Size=20";
            Program.xGlobals._MPMController.RunMMS(conn, xGlobals.tgl_1, xGlobals.tgl_2);

            lock (locker)
            {
                this.runningTasks--;
                Monitor.Pulse(locker);
            }

        }
        /// <summary>
        /// Restarts the menu from the top by calling Main again.
        /// </summary>
        public static void ReRun()
        {
            Main(new string[0]);
           
        }
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = new Ping();

            try
            {
                // Send uses the default timeout, and any status other than Success counts as
                // unreachable. A PingException also yields false, while other exceptions
                // propagate.
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }

            return pingable;
        }
    }
}
