/*
 * Keeps one shared, static set of licensee details and license fields, and derives a license value
 * from a device serial number. LoadPartyDetails fills the cname, location, name, mobile and email
 * fields from the party table, and UpdatePartyDetails writes the same fields back to the row whose
 * id is '1'. Because every member is static, all callers share one copy of this state.
 * GetLicenseValue uses no stored state: it combines XOR checksums of two fixed strings and of the
 * serial into one digit string.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    class LicenseClass
    {

        static string cname;
        static string location;
        static string name;
        static string mobile;
        static string email;
        static string lickey;
        static string s;
        static bool t;
        /// <summary>
        /// Reads and writes the field s; no other member of this class touches it.
        /// </summary>
        public static string SysLLicKey
        {
            get { return LicenseClass.s; }
            set { LicenseClass.s = value; }
        }


        public static bool LicStatusCheck
        {
            get { return t; }
            set { t = value; }
        }

        public static String Cname
        {
            get { return cname; }
            set { cname = value; }
        }

        public static String Location
        {
            get { return location; }
            set { location = value; }
        }

        public static String Name
        {
            get { return name; }
            set { name = value; }
        }

        public static String Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        public static String Email
        {
            get { return email; }
            set { email = value; }
        }

        public static String Lickey
        {
            get { return lickey; }
            set { lickey = value; }
        }

        /// <summary>
        /// The query string ends at deviceID=, so a device id has to be appended directly.
        /// </summary>
        public static string RegisterLicURL = "http://license.vendor.example/licenseKey/softLic/getlic.php?action=insrtSoft&deviceID=";

        public static string getLicenseURL = "http://license.vendor.example/licenseKey/softLic/getlic.php?action=getstatusSoft&deviceID=";

        public static bool Production = true;


        //******************************//
        //Get Party Details
        //*********************************//

        public static void LoadPartyDetails()
        {
            try
            {
                // Columns are read by position 1 to 5, so column 0 is skipped and the table's
                // column order matters.
                string qry = @"SELECT * FROM tbl_partydetails";
                DataTable dt = DBQueryClass.GetDataFromTable(qry);
                foreach (DataRow R in dt.Rows)
                {
                    // Every pass reads row 0, so only the first row counts. On an empty table or
                    // any exception, the fields keep their previous values.
                    cname = dt.Rows[0][1].ToString();
                    location = dt.Rows[0][2].ToString();
                    name = dt.Rows[0][3].ToString();
                    mobile = dt.Rows[0][4].ToString();
                    email = dt.Rows[0][5].ToString();
                }
            }
            catch (Exception ex)
            {
                   
            }
            
        }

        //*********************************//
        //Update Party Details
        //*********************************//
        public static string UpdatePartyDetails()
        {
            // Writes the current static fields, so set them or call LoadPartyDetails first.
            string qry = @"update tbl_partydetails set cname='"+SqlEscape(cname)+"',location='"+SqlEscape(location)+"',name='"+SqlEscape(name)+"',mobile='"+SqlEscape(mobile)+"',email='"+SqlEscape(email)+"' where id='1'";  
            string rst= DBQueryClass.QueryInserUpdate(qry);
            return rst;
        }

        private static string SqlEscape(string value)
        {
            // Doubles single quotes, so O'Neil becomes O''Neil. A null value concatenates as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        public static string GetLicenseValue(string SerialNo)
        {
            string a = "LICENSE_KEY_A_PLACEHOLDER";
            string b = "LICENSE_KEY_B_PLACEHOLDER";
            long sum = 0;
            int code1 = 0;
            int code2 = 0;
            int code3 = 0;
            int code4 = 0;
            int code5 = 0;
            int code6 = 0;
            char[] ch_Key1 = a.ToCharArray();
            int jk;
            for (jk = 0; jk < ch_Key1.Length; jk++)
            {
                code1 ^= ch_Key1[jk];
            }
            char[] ch_Key2 = b.ToCharArray();
            for (jk = 0; jk < ch_Key2.Length; jk++)
            {
                code2 ^= ch_Key2[jk];
            }
            // Together with code1 and code2, this value does not depend on the serial.
            code5 = code1 + code2;
            char[] ch_key = SerialNo.ToCharArray();
            for (jk = 0; jk < SerialNo.Length; jk++)
            {
                code3 ^= ch_key[jk];
            }
            // SerialNo must be non-null and contain '-', or s3[1] throws. Only the first two
            // segments feed the sum, but code3 covers the whole string.
            string[] s3 = SerialNo.Split(new char[] { '-' });
            char[] ch_key3 = s3[0].ToCharArray();
            for (jk = 0; jk < ch_key3.Length; jk++)
            {
                code4 ^= ch_key3[jk];
            }
            // code4 is the XOR of the part before '-'. For "AB-..." that is 65^66 = 3.
            code6 = code3 + code4;
            char[] ch_key4 = s3[1].ToCharArray();
            for (jk = 0; jk < ch_key4.Length; jk++)
            {
                // Each character after the first '-' adds its code plus code5.
                sum = sum + (ch_key4[jk] + code5);
            }
            ch_key4 = s3[0].ToCharArray();
            for (jk = 0; jk < ch_key4.Length; jk++)
            {
                sum = sum + (ch_key4[jk] + code6);
            }
            sum = sum + code2 + code4;
            // code6 - code3 equals code4, and code5 - code1 equals code2, so the pieces are code4,
            // code1 - 106, sum, code3 - 74 and code2, written one after another. Negative values
            // keep their '-' sign.
            string Val = (code6 - code3).ToString() + (code1 - 106).ToString() + sum.ToString() + (code3 - 74).ToString() + (code5 - code1).ToString();
            return Val;
        }
       
    }
}
