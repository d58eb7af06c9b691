using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Data.Sqlite;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConsoleMPM.Tests
{
    // Each test runs Program against a fresh SQL Server stand-in on 127.0.0.1:1433.
    public class JobTests : IDisposable
    {
        const string Migrated = "select NO_REKENING from XXPNM_STG_PASST order by 1";
        readonly StandInServer _server;

        public JobTests()
        {
            // Pooled connections from an earlier test would point at a stopped server, so pools
            // are emptied before each new one starts.
            SqlConnection.ClearAllPools();
            _server = new StandInServer(1433);
        }

        public void Dispose() => _server.Stop();

        /// <summary>
        /// Each input line answers one prompt; once input runs out ReadLine returns null, so the
        /// Enter check ends the program instead of reopening the menu.
        /// </summary>
        static string Run(string input)
        {
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            Program.ReRun();
            return output.ToString();
        }

        /// <summary>
        /// Reads the first column of every row straight from a database's SQLite file, joined by
        /// commas, so "" means no rows; it also runs plain updates.
        /// </summary>
        string Sql(string database, string sql)
        {
            using SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(_server.Dir, database + ".db") + ";Pooling=False");
            db.Open();
            using SqliteDataReader r = new SqliteCommand(sql, db).ExecuteReader();
            List<string> rows = new List<string>();
            while (r.Read()) rows.Add(r.GetValue(0).ToString());
            return string.Join(",", rows);
        }

        /// <summary>
        /// Saves the test host's config file and refreshes appSettings so DBConfig's next read sees
        /// the new address.
        /// </summary>
        static void SetMmsKonveIp(string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["MMS_KONVE_IP"].Value = value;
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        [Fact]
        public void WrongChoiceShowsTheMenuAgainAndTwoRunsTheMmsConsole()
        {
            string output = Run("3\n2\n");
            Assert.Contains("Please choose 1 or 2 number!\nConsole Menu", output);
            Assert.Contains("Total Unit => 2", output);
            // A wrong choice alone leaves the program waiting at the menu prompt when input ends.
            Assert.EndsWith("Please choose Menu = ", Run("3\n"));
        }

        [Fact]
        public void MmsConsoleMigratesEachUnitsLoansOfThePeriod()
        {
            string output = Run("2\n");
            Assert.Contains("Total Unit => 2", output);
            Assert.Contains("PROSES KONSOLIDASI SELESAI", output);
            Assert.Contains("MIGRATE TO [10.61.3.47].[ORACLE_STG] SELESAI", output);
            Assert.Equal("U01-001,U02-001", Sql("ORACLE_STG", Migrated));
            Assert.Equal("Succeed", Sql("KONVE", "select Status from LogMonitoring"));
            Assert.Equal("0", Sql("KONVE", "select status from monitor_bot"));
        }

        [Fact]
        public void LkmsConsoleStagesTheLoansOfThePeriod()
        {
            Assert.Contains("INSERT TO [ORACLE_STG] SELESAI", Run("1\n"));
            Assert.Equal("LKMS-001", Sql("KONVE", "select NO_REKENING from STG_Loan"));
            Assert.Equal("LKMS-001", Sql("ORACLE_STG", Migrated));
        }

        [Fact]
        public void FailuresMigrateNothingOrOnlyWhatSucceeded()
        {
            // With the flag already set, both menu choices stop before staging, migrate nothing
            // and leave the flag at 1.
            Sql("KONVE", "update monitor_bot set status = 1");
            Assert.Contains("Bot still running...", Run("2\n"));
            Assert.Contains("Bot still running...", Run("1\n"));
            Assert.Equal("", Sql("ORACLE_STG", Migrated));
            Assert.Equal("1", Sql("KONVE", "select status from monitor_bot"));
            Sql("KONVE", "update monitor_bot set status = 0");

            // Without the target table the LKMS run reports GAGAL; the rename is undone right
            // after.
            Sql("ORACLE_STG", "alter table XXPNM_STG_PASST rename to OLD_PASST");
            Assert.Contains("INSERT TO [ORACLE_STG] GAGAL", Run("1\n"));
            Sql("ORACLE_STG", "alter table OLD_PASST rename to XXPNM_STG_PASST");

            Sql("KONVE", "delete from Loan");
            Assert.Contains("INSERT TO [ORACLE_STG] GAGAL", Run("1\n"));
            Assert.Equal("", Sql("ORACLE_STG", Migrated));

            // U02 with U01's PWDUnit fails to log in, yet U01 still migrates, so one unit's
            // failure does not stop the others.
            Sql("MMS_KONVE", "update Unit set PWDUnit = (select PWDUnit from Unit where KodeUnit = 'U01') where KodeUnit = 'U02'");
            string output = Run("2\n");
            Assert.Matches(@"\[MMS_U02\]\.+\[Failed\]", output);
            Assert.Contains("Login failed for user 'mms_u02'", output);
            Assert.Equal("U01-001", Sql("ORACLE_STG", Migrated));

            // A NULL Orders makes GetUnitList throw, so no run reaches SELESAI.
            Sql("MMS_KONVE", "update Unit set Orders = null where KodeUnit = 'U02'");
            Assert.DoesNotContain("SELESAI", Run("2\n"));
            Assert.Equal("U01-001", Sql("INT_KONVE", Migrated));

            // A host that cannot be resolved fails the connection, and the Failed line names that
            // host; finally restores the address for later tests.
            SetMmsKonveIp("nohost.invalid");
            try
            {
                Assert.Matches(@"\[nohost\.invalid\]\.+\[Failed\]", Run("2\n"));
            }
            finally
            {
                SetMmsKonveIp("127.0.0.1");
            }
        }
    }
}
