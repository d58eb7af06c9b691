/*
 * Loads every row of the Unit table, sorted by Orders, into Unit objects over a connection from
 * DBFactory. The finally block hands that connection back to CloseConnection whether reading
 * succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ConsoleMPM.Entity;
using ConsoleMPM.Factory;

namespace ConsoleMPM.Model
{
    class UnitModel
    {
        public IList<Unit> GetUnitList(string connString)
        {
            IList<Unit> _UnitList = new List<Unit>();
            string SQLQuery = "select KodeUnit, PWDUnit, IPUnit, DBUnit, USRUnit, INISIAL_CAB_INDUK, Orders from Unit order by Orders";

            DBFactory _dbFactory = new DBFactory();

            SqlConnection _sqlConn = _dbFactory.CreateConnection(connString);

            try
            {
                SqlCommand sqlCmd = new SqlCommand(SQLQuery, _sqlConn);
                // ExecuteReader needs an open connection, so this relies on CreateConnection
                // returning one already opened.
                SqlDataReader dataReader = sqlCmd.ExecuteReader();
                while (dataReader.Read())
                {
                    // A NULL text column becomes "" through DBNull.ToString, but a NULL Orders
                    // makes Convert.ToInt32 throw, and the whole list is lost.
                    _UnitList.Add(new Unit(dataReader["KodeUnit"].ToString(), dataReader["PWDUnit"].ToString(), dataReader["IPUnit"].ToString(), dataReader["DBUnit"].ToString(),
                        dataReader["USRUnit"].ToString(), dataReader["INISIAL_CAB_INDUK"].ToString(), Convert.ToInt32(dataReader["Orders"])));
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _dbFactory.CloseConnection(_sqlConn);
            }
            return _UnitList;
        }
    }
}
