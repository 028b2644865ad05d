/*
 * Keeps seven header, type and footer strings in static fields shared by the whole process, read
 * from and written back to tbl_head_foot. LoadHeadFoot fills the fields, the setters change them,
 * and UpdateHeadFoot writes all seven to the row with id '1'.
 */
using System;
using WBM_100.DBClasses;
using System.Data;

namespace WBM_100.Classes
{
    class HeadFootClass
    {
        /// <summary>
        /// Static, so every caller sees the same values; each stays null until LoadHeadFoot or a
        /// setter assigns it.
        /// </summary>
        private static string head1;
        private static string type1;
        private static string head2;
        private static string type2;
        private static string head3;
        private static string foot1;
        private static string foot2;
        
        public static string Head1
        {
            get { return HeadFootClass.head1; }
            set { HeadFootClass.head1 = value; }
        }

        public static string Type1
        {
            get { return HeadFootClass.type1; }
            set { HeadFootClass.type1 = value; }
        }

        public static string Head2
        {
            get { return HeadFootClass.head2; }
            set { HeadFootClass.head2 = value; }
        }

        public static string Type2
        {
            get { return HeadFootClass.type2; }
            set { HeadFootClass.type2 = value; }
        }

        public static string Head3
        {
            get { return HeadFootClass.head3; }
            set { HeadFootClass.head3 = value; }
        }

        public static string Foot1
        {
            get { return HeadFootClass.foot1; }
            set { HeadFootClass.foot1 = value; }
        }

        public static string Foot2
        {
            get { return HeadFootClass.foot2; }
            set { HeadFootClass.foot2 = value; }
        }

        public static void LoadHeadFoot()
        {
            string QueryStr = "SELECT * FROM tbl_head_foot";
            DataTable dt = DBQueryClass.GetDataFromTable(QueryStr);
            // Only row 0 is read, by column position 1 to 7, so column order matters. With no
            // rows, the fields keep their old values.
            foreach (DataRow row in dt.Rows)
            {
                head1 = dt.Rows[0][1].ToString();
                type1 = dt.Rows[0][2].ToString();
                head2 = dt.Rows[0][3].ToString();
                type2 = dt.Rows[0][4].ToString();
                head3 = dt.Rows[0][5].ToString();
                foot1 = dt.Rows[0][6].ToString();
                foot2 = dt.Rows[0][7].ToString();
            }
        }

        public static string UpdateHeadFoot()
        {
            // SqlText turns O'Neil into O''Neil inside the literal. A null field concatenates as
            // empty text, giving ''.
            string QueryStr = "update tbl_head_foot set head1='" + SqlText(head1) + "',type1='" + SqlText(type1) + "',head2='" + SqlText(head2) + "',type2='" + SqlText(type2) + "',head3='" + SqlText(head3) + "',foot1='" + SqlText(foot1) + "',foot2='" + SqlText(foot2) + "' where id='1'";
            // Returns whatever string QueryInserUpdate reports for the statement.
            string Res = DBQueryClass.QueryInserUpdate(QueryStr);
            return Res;
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
