/*
 * Opens and closes SQL Server connections; every MPMModel method gets a fresh connection here and
 * closes it in its finally block.
 */
using System;
using System.Data.SqlClient;
using ConsoleMPM.Config;

namespace ConsoleMPM.Factory
{
    class DBFactory
    {
        public DBFactory() { }
        public SqlConnection CreateConnection(string _connString)
        {
            SqlConnection _conn = null;

            // On a SqlException the message is printed and the instance is still returned closed,
            // so the caller's first command throws instead; other exception types propagate.
            try
            {
                _conn = new SqlConnection();
                _conn.ConnectionString = _connString;
                _conn.Open();
            }
            catch (SqlException ex)
            {
                Console.WriteLine(ex.Message);
            }
            return _conn;
        }

        public void CloseConnection(SqlConnection _conn)
        {
            _conn.Close();
        }
    }
}
