/*
 * Data-access layer that runs single SQL statements and stored procedures against the configured
 * databases. Each method builds its own DBFactory connection, runs one command inside try,
 * discards any exception and closes the connection in finally. A failure therefore shows up only
 * as the default return value: 0 for most int methods (CekMonitorBot defaults to 1) and an empty
 * string for the string ones. The monitor_bot status acts as a run flag: Program proceeds only
 * when CekMonitorBot reads 0, and MonitorBotStoping writes 0 once a run finishes.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using ConsoleMPM.Factory;
using ConsoleMPM.Config;

namespace ConsoleMPM.Model
{
    class MPMModel
    {
        public MPMModel()
        {

        }
        /// <summary>
        /// Writes msg with the server's current time from getdate(). Returns the rows inserted: 1
        /// on success and 0 when the insert or the connection fails.
        /// </summary>
        public int LogMonitoring(string msg)
        {
            string getConnString = DBConfig.KONVE_CONSTRING;

            DBFactory _dbFactory = new DBFactory();

            int result = 0;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);

            try
            {
                string query = "insert into LogMonitoring(Status,Tanggal) values (@Status,getdate());";
                SqlCommand cmd = new SqlCommand(query, _sqlConn);
                // A null msg becomes an empty string so the parameter always carries a value
                // instead of a C# null.
                cmd.Parameters.AddWithValue("@Status", msg ?? "");
                result = cmd.ExecuteNonQuery();
            }
            catch
            {
            }

            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }

            return result;
        }
        public int CekMonitorBot()
        {
            // Starts at 1 so that an empty table, a failed connection or a NULL status all read as
            // running, which keeps Program from starting another run.
            int varStatus = 1;
            string SQLQuery = "select top 1 status from monitor_bot";

            string getConnString = DBConfig.KONVE_CONSTRING;

            DBFactory _dbFactory = new DBFactory();

            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);


            try
            {

                SqlCommand sqlCmd = new SqlCommand(SQLQuery, _sqlConn);
                SqlDataReader dataReader = sqlCmd.ExecuteReader();
                // TOP 1 returns at most one row, so this loop runs zero or one time.
                while (dataReader.Read())
                {
                    varStatus = Convert.ToInt32(dataReader["status"]);
                }
            }
            catch
            {

            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return varStatus;
        }
        public int MonitorBotRunning()
        {
            string getConnString = DBConfig.KONVE_CONSTRING;

            DBFactory _dbFactory = new DBFactory();

            int result = 0;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);

            try
            {
               
                // The timestamp is sent as local time formatted as text with seconds, not as a
                // DateTime parameter.
                DateTime dTimeNow = DateTime.Now;
                String strCurrDate = dTimeNow.ToString("yyyy-MM-dd HH:mm:ss");

                // No WHERE clause: every row of monitor_bot is set to running, and result is the
                // number of rows changed.
                string query = "UPDATE monitor_bot SET status = 1, latest_process = @latest_process";
                SqlCommand cmd = new SqlCommand(query, _sqlConn);
                cmd.Parameters.AddWithValue("@latest_process", strCurrDate);
                result = cmd.ExecuteNonQuery();
            }
            catch
            {
            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }
        public int MonitorBotStoping()
        {
            string getConnString = DBConfig.KONVE_CONSTRING;

            DBFactory _dbFactory = new DBFactory();

            int result = 0;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);

            try
            {
                
                // Clears the flag on every row, so the next CekMonitorBot call reads 0 and lets a
                // new run start.
                string query = "UPDATE monitor_bot SET status = 0";
                SqlCommand cmd = new SqlCommand(query, _sqlConn);
                result = cmd.ExecuteNonQuery();
            }
            catch
            {
            }

            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }
        public string InsertTableStaging(string tanggal1, string tanggal2)
        {
            DBFactory _dbFactory = new DBFactory();
            string getConnString = DBConfig.KONVE_CONSTRING;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);
            string result = "";
            try
            {
              
                SqlCommand cmd = new SqlCommand("sp_IM_integrasi_oracle_stg", _sqlConn);
                // A timeout of 0 lets the procedure run without a time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@yyyymmdd", SqlDbType.VarChar).Value = tanggal1;
                cmd.Parameters.Add("@yyyymmdd1", SqlDbType.VarChar).Value = tanggal2;
                SqlParameter p1 = new SqlParameter("@RV", SqlDbType.SmallInt);
                p1.Direction = ParameterDirection.Output;
                SqlParameter p2 = new SqlParameter("@MSGERR", SqlDbType.VarChar, 255);
                p2.Direction = ParameterDirection.Output;


                p1.Size = 7;
                cmd.Parameters.Add(p1);
                cmd.Parameters.Add(p2);

                cmd.ExecuteNonQuery();

                // Result comes from the @RV output parameter converted to text; if the procedure
                // leaves it NULL, DBNull converts to an empty string, the same value a failure
                // returns.
                result = p1.Value.ToString();

            }
            catch
            {

            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }
        public string InsertToOracleStaging()
        {
            DBFactory _dbFactory = new DBFactory();
            string getConnString = DBConfig.KONVE_CONSTRING;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);
            string result = "";
            try
            {
             
                SqlCommand cmd = new SqlCommand("sp_PullDataOracleStaging", _sqlConn);
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.ExecuteNonQuery();

                // "1" only means ExecuteNonQuery returned without throwing; nothing the procedure
                // produces is checked.
                result = "1";

            }
            catch
            {

            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }
        /// <summary>
        /// Empties XXPNM_STG_PASST on the INT_KONVE database. ExecuteNonQuery returns -1 for a
        /// statement that is not an INSERT, UPDATE or DELETE, so a successful truncate yields -1
        /// and a failure yields 0. Program treats any non-zero value as success.
        /// </summary>
        public int KosongkanXXPNM_STG_PASST()
        {
            string getConnString = DBConfig.INT_KONVE_CONSTRING;

            DBFactory _dbFactory = new DBFactory();

            int result = 0;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);

            try
            {
               
                string query = "truncate table XXPNM_STG_PASST";
                SqlCommand cmd = new SqlCommand(query, _sqlConn);
                result = cmd.ExecuteNonQuery();
            }
            catch
            {
            }

            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }

            return result;
        }
        public string InsertTableMMS2Staging(string conn, string tanggal1, string tanggal2)
        {
            DBFactory _dbFactory = new DBFactory();
            SqlConnection _sqlConn = _dbFactory.CreateConnection(conn);
            string result = "";
            try
            {
               
                SqlCommand cmd = new SqlCommand("sp_Integrasi_Oracle_STG", _sqlConn);
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@yyyymmdd1", SqlDbType.VarChar).Value = tanggal1;
                cmd.Parameters.Add("@yyyymmdd2", SqlDbType.VarChar).Value = tanggal2;

                cmd.ExecuteNonQuery();

                result = "1";
            }
            catch
            {

            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }
        /// <summary>
        /// Runs the migration procedure on the INT_KONVE database after the per-unit work; Program
        /// prints success only when this returns "1".
        /// </summary>
        public string prosessMigrateToSTG()
        {
            DBFactory _dbFactory = new DBFactory();
            string getConnString = DBConfig.INT_KONVE_CONSTRING;
            SqlConnection _sqlConn = _dbFactory.CreateConnection(getConnString);
            string result = "";
            try
            {
               
                SqlCommand cmd = new SqlCommand("sp_migrate_to_XXPNM_STG", _sqlConn);
                cmd.CommandTimeout = 0;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.ExecuteNonQuery();

                result = "1";
            }
            catch
            {

            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return result;
        }

    }
}
