/*
 * Keeps the current transaction number in one shared static value and moves it to and from the
 * tbl_txnno table. GetTxnNo loads the stored number, and SetTxnNo writes back whatever TxnNoValue
 * holds when it runs.
 */
using WBM_100.DBClasses;
using System;
using System.Data;

namespace WBM_100.Classes
{
    class SetTxnClass
    {
        private static Int64 txnNoValue;
        public static Int64 TxnNoValue
        {
            get { return txnNoValue; }
            set { txnNoValue = value; }
        }
        public static void GetTxnNo()
        {
            string q = "SELECT txn_no FROM tbl_txnno";
            DataTable dt = DBQueryClass.GetDataFromTable(q);
            // The loop body always reads row 0, so any number of rows yields the first row's
            // value, and an empty table leaves TxnNoValue unchanged.
            foreach (DataRow dr in dt.Rows)
            {
                TxnNoValue = Convert.ToInt64(dt.Rows[0][0].ToString());
            }
        }

        public static string SetTxnNo()
        {
            string q = "update tbl_txnno set txn_no='" + TxnNoValue + "' where id='1'";
            // The database layer's response string is passed back as is, and callers judge success
            // from it.
            string Resp = DBQueryClass.QueryInserUpdate(q);
            return Resp;
        }
    }
}
