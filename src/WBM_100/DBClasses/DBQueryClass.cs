/*
 * Runs PostgreSQL statements through Npgsql using connection strings named in the application
 * configuration. Each call builds and opens a fresh connection, stores it in the static _conn (or
 * _conn2 for the second string), runs one statement and closes it. Most methods turn errors into
 * return values: the message text for updates, null for reads and 0 for GetTareWeight.
 * ClearDataRecord instead lets errors reach the caller.
 */
using System.Data;
using System.Configuration;
using Npgsql;
using System;

namespace WBM_100.DBClasses
{
    class DBQueryClass
    {
        /// <summary>
        /// Both settings are resolved once, the first time the class is used.
        /// </summary>
        private static ConnectionStringSettings ConString = ConfigurationManager.ConnectionStrings["PostgreConnectionStr"];
        private static ConnectionStringSettings ConString2 = ConfigurationManager.ConnectionStrings["PostgreConnectionStr2"];
        /// <summary>
        /// Shared by the methods that use the first connection string; each call overwrites it with
        /// its own new connection.
        /// </summary>
        static NpgsqlConnection _conn;
        static NpgsqlConnection _conn2;

        #region --------------MISC SETTING FUNCTIONS--------------

        /// <summary>
        /// Returns "Success" after ExecuteNonQuery, otherwise the exception message, so callers
        /// must compare the string to tell the two cases apart.
        /// </summary>
        public static string QueryInserUpdate(string queryStr)
        {
            try
            {
                string connectionString = ConString.ConnectionString;
                _conn = new NpgsqlConnection(connectionString);
                NpgsqlCommand comd = _conn.CreateCommand();
                _conn.Open();

                comd = new NpgsqlCommand(queryStr, _conn);
                comd.ExecuteNonQuery();

                _conn.Close();
                return "Success";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                if (_conn != null) _conn.Close();
            }
        }

        /// <summary>
        /// The query text must refer to parameters named image1, image2 and image3; the three byte
        /// arrays are bound to them instead of being spliced into the SQL.
        /// </summary>
        public static string QueryInserUpdateWithImage(string queryStr, byte[] imgBytes, byte[] imgBytes2, byte[] imgBytes3)
        {
            try
            {
                string connectionString = ConString.ConnectionString;
                _conn = new NpgsqlConnection(connectionString);
                NpgsqlCommand comd = _conn.CreateCommand();
                _conn.Open();

                comd.CommandText = queryStr;
                comd.Parameters.AddWithValue("image1", imgBytes);
                comd.Parameters.AddWithValue("image2", imgBytes2);
                comd.Parameters.AddWithValue("image3", imgBytes3);
                comd.ExecuteNonQuery();

                _conn.Close();
                return "Success";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                if (_conn != null) _conn.Close();
            }
        }

        /// <summary>
        /// Fills a DataSet and returns its first table; any failure returns null, so callers need a
        /// null check.
        /// </summary>
        public static DataTable GetDataFromTable(string queryStr)
        {
            try
            {
                string connectionString = ConString.ConnectionString;
                _conn = new NpgsqlConnection(connectionString);
                _conn.Open();

                using (NpgsqlDataAdapter dAdapter = new NpgsqlDataAdapter(queryStr, _conn))
                {
                    DataSet dt = new DataSet();
                    dAdapter.Fill(dt);
                    _conn.Close();
                    return dt.Tables[0];
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (_conn != null) _conn.Close();
            }
        }

        /// <summary>
        /// Same as GetDataFromTable but runs against the PostgreConnectionStr2 connection string
        /// through _conn2.
        /// </summary>
        public static DataTable GetDataFromTableEmailServer(string queryStr)
        {
            try
            {
                string connectionString = ConString2.ConnectionString;
                _conn2 = new NpgsqlConnection(connectionString);
                _conn2.Open();

                using (NpgsqlDataAdapter dAdapter = new NpgsqlDataAdapter(queryStr, _conn2))
                {
                    DataSet dt = new DataSet();
                    dAdapter.Fill(dt);
                    _conn2.Close();
                    return dt.Tables[0];
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (_conn2 != null) _conn2.Close();
            }
        }

        /// <returns>Tare Weight Value.</returns>
        public static int GetTareWeight(string queryStr)
        {
            // If the query fails or returns no rows, the result is 0.
            int tareWt = 0;
            DataTable dtable = DBQueryClass.GetDataFromTable(queryStr);
            if (dtable == null) return tareWt;
            foreach (DataRow workRow in dtable.Rows)
            {
                // Each pass reads row 0, so the result is the first row's first column.
                tareWt = Convert.ToInt32(dtable.Rows[0][0].ToString());
            }
            return tareWt;
        }
        /// <summary>
        /// No try block: open or execute errors reach the caller, and whenever the method does
        /// return, it returns true.
        /// </summary>
        public static bool ClearDataRecord(string Query)
        {
            _conn = new NpgsqlConnection(ConString.ConnectionString);
            _conn.Open();
            NpgsqlCommand myCommand = new NpgsqlCommand(Query, _conn);
            myCommand.ExecuteNonQuery();
            _conn.Close();
            return true;
        }
        #endregion
    }
}
