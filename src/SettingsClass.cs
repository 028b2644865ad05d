/*
 * Holds application settings in static fields behind plain properties, so every caller shares one
 * copy. LoadSettings fills the fields from tbl_settings by column position. UpdateSettings writes
 * the current values back to the row whose id is 1 and returns the message from DBQueryClass.
 * Before LoadSettings runs, string properties return null and ChargeType returns 0.
 */
using System;
using WBM_100.DBClasses;
using System.Data;

namespace WBM_100.Classes
{
    class SettingsClass
    {
        private static string printer_type;
        private static string code1;
        private static string code2;
        private static string code3;
        private static string code4;
        private static string code5;
        private static int charge_type;
        private static string payment_type;
        private static string tare_wmnt;
        private static string stringNo;

        /// <summary>
        /// The values of ChargeType; NONE (0) prints no charges.
        /// </summary>
        public enum eChargeType { NONE = 0 }

        public static string PrinterType
        {
            get {return printer_type; }
            set {printer_type =value ; }
        }
        public static string Code1
        {
            get { return code1; }
            set {code1 = value; }
        }

        public static string Code2
        {
            get { return code2; }
            set { code2 = value; }
        }
        public static string Code3
        {
            get { return code3; }
            set { code3 = value; }
        }
        public static string Code4
        {
            get { return code4; }
            set { code4 = value; }
        }
        public static string Code5
        {
            get { return code5; }
            set { code5 = value; }
        }
        public static int ChargeType
        {
            get { return charge_type; }
            set { charge_type = value; }
        }
        public static string PaymentType
        {
            get { return payment_type; }
            set { payment_type = value; }
        }
        public static string Tarewmnt
        {
            get { return tare_wmnt; }
            set { tare_wmnt = value; }
        }
        public static string StringNo
        {
            get { return stringNo; }
            set { stringNo = value; }
        }
        public static void LoadSettings()
        {
            string getquery = "SELECT * FROM tbl_settings";
            DataTable dt = DBQueryClass.GetDataFromTable(getquery);
            // Every pass reads row 0, so the fields take the first row's values whatever the row
            // count, and an empty table leaves them unchanged.
            foreach (DataRow dr in dt.Rows)
            {
                // Columns are read by position 1 to 10 with column 0 skipped, so the table's
                // column order must match this mapping.
                printer_type = dt.Rows[0][1].ToString();
                tare_wmnt= dt.Rows[0][2].ToString();
                payment_type = dt.Rows[0][3].ToString();
                code1= dt.Rows[0][4].ToString();
                code2 = dt.Rows[0][5].ToString();
                code3 = dt.Rows[0][6].ToString();
                 code4 = dt.Rows[0][7].ToString();
                 code5 = dt.Rows[0][8].ToString();
                 // Convert.ToInt32 throws FormatException when the stored text is not an integer,
                 // such as "" or "2.5", and fields assigned above keep their new values.
                 charge_type = Convert.ToInt32(dt.Rows[0][9].ToString());
                 stringNo =dt.Rows[0][10].ToString();
            }
        }
        private static string Escape(string value)
        {
            // Doubles single quotes so the value stays inside its SQL string literal, for example
            // O'Neil becomes O''Neil; null passes through and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
        public static string UpdateSettings()
        {
            // Only the row with id 1 is updated, and charge_type is written as its decimal text
            // inside quotes.
            string query = "update tbl_settings set printer_type='" + Escape(printer_type) + "',tarewmnt='" + Escape(tare_wmnt) + "',usepayment='" + Escape(payment_type) + "',code1='" + Escape(code1) + "',code2='" + Escape(code2) + "',code3='" + Escape(code3) + "',code4='" + Escape(code4) + "',code5='" + Escape(code5) + "',charge_type='" + charge_type + "',stringno='" + Escape(stringNo) + "' where id='1'";
            string msg = DBQueryClass.QueryInserUpdate(query);
            return msg;
        }

    }
}
