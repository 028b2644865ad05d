/*
 * Reads the next transaction number from the row count of tbl_wmntdata, and checks a login against
 * tbl_user, storing the matched user in LoginClass.
 */
using System;
using System.Data;
using Npgsql;
using System.Data.SqlClient;
using System.Windows.Forms;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    class LoadConfigurationClass
    {
        public static int ReadCurrentTxn()
        {
            int currentTxn = 0;
            string QueryStr = "SELECT COUNT(*) FROM tbl_wmntdata";
            DataTable dt = DBQueryClass.GetDataFromTable(QueryStr);
            foreach (DataRow row in dt.Rows)
            {
                // With 5 rows, the next number is 6. If no row comes back, the value stays 0 and
                // the check below makes it 1.
                currentTxn = Convert.ToInt32(dt.Rows[0][0].ToString()) + 1;
            }

            if (currentTxn == 0) currentTxn = 1;

            return currentTxn;
        }

        public static bool CheckLogin(string UserID, string PWD)
        {
            // The typed password is encrypted with the same key, because the comparison is made on
            // the stored encrypted form.
            string CryptWordString = CryptoEngineClass.Encrypt(PWD, CryptoEngineClass.keyValue);
            string QueryStr = "SELECT name,usrtype FROM tbl_user where name='"+ SqlText(UserID) + "' and password='"+ SqlText(CryptWordString) + "'";
            DataTable dt1 = DBQueryClass.GetDataFromTable(QueryStr);
            // The first match sets LoginClass and returns true. No match returns false and leaves
            // LoginClass unchanged.
            foreach (DataRow row in dt1.Rows)
            {
                LoginClass.UserName = dt1.Rows[0][0].ToString();
                LoginClass.UserType = dt1.Rows[0][1].ToString();
                return true;
            }

            return false;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
