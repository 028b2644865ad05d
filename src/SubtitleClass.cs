/*
 * Holds the subtitle configuration in static fields shared across the application: the number of
 * active subtitles, ten entry labels and five ent*per values. LoadSubtitle fills them from
 * tbl_subtitles, and UpdateSubtitles writes the current values back. Callers change the properties
 * between those two calls. The report code reads totalsub and Entry1 to Entry5 to lay out its
 * columns.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    class SubtitleClass
    {
        static int TotoalSub;
        static string entry1, entry2, entry3, entry4, entry5, entry6, entry7, entry8, entry9, entry10, ent1per, ent2per, ent3per, ent4per, ent5per;
        public static string Ent1per { get => ent1per; set => ent1per = value; }
        public static string Ent2per { get => ent2per; set => ent2per = value; }
        public static string Ent3per { get => ent3per; set => ent3per = value; }
        public static string Ent4per { get => ent4per; set => ent4per = value; }
        public static string Ent5per { get => ent5per; set => ent5per = value; }

        /// <summary>
        /// Count of subtitle columns in use; the PDF report uses at most five of them.
        /// </summary>
        public static int totalsub
        {
            get { return TotoalSub; }
            set { TotoalSub = value; }
        }

        public static string Entry1
        {
            get { return entry1; }
            set { entry1 = value; }
        }

        public static string Entry2
        {
            get { return entry2; }
            set { entry2 = value; }
        }

        public static string Entry3
        {
            get { return entry3; }
            set { entry3 = value; }
        }

        public static string Entry4
        {
            get { return entry4; }
            set { entry4 = value; }
        }

        public static string Entry5
        {
            get { return entry5; }
            set { entry5 = value; }
        }

        public static string Entry6
        {
            get { return entry6; }
            set { entry6 = value; }
        }

        public static string Entry7
        {
            get { return entry7; }
            set { entry7 = value; }
        }

        public static string Entry8
        {
            get { return entry8; }
            set { entry8 = value; }
        }
        
        public static string Entry9
        {
            get { return entry9; }
            set { entry9 = value; }
        }
        public static string Entry10
        {
            get { return entry10; }
            set { entry10 = value; }
        }
        public static void LoadSubtitle()
        {

            String querystr = "SELECT * FROM tbl_subtitles";
            DataTable dtable = DBQueryClass.GetDataFromTable(querystr);
            foreach (DataRow workRow in dtable.Rows)
            {
                // Every pass reads row 0, so only the first row counts however many come back, and
                // an empty table leaves every field at its previous value. Column 1 is the count,
                // 2 to 11 the ten entries and 12 to 16 the five ent*per values; a non-numeric
                // count makes Convert.ToInt32 throw.
                TotoalSub = Convert.ToInt32(dtable.Rows[0][1].ToString());
                entry1 = dtable.Rows[0][2].ToString();
                entry2 = dtable.Rows[0][3].ToString();
                entry3 = dtable.Rows[0][4].ToString();
                entry4 = dtable.Rows[0][5].ToString();
                entry5 = dtable.Rows[0][6].ToString();
                entry6 = dtable.Rows[0][7].ToString();
                entry7 = dtable.Rows[0][8].ToString();
                entry8 = dtable.Rows[0][9].ToString();
                entry9 = dtable.Rows[0][10].ToString();
                entry10 = dtable.Rows[0][11].ToString();
                Ent1per = dtable.Rows[0][12].ToString();
                Ent2per= dtable.Rows[0][13].ToString();
                Ent3per= dtable.Rows[0][14].ToString();
                Ent4per= dtable.Rows[0][15].ToString();
                Ent5per= dtable.Rows[0][16].ToString();

            }

        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Writes all fields into the row with id 1 in one statement and returns QueryInserUpdate's
        /// result: "Success", or the exception message on failure. The count is an int, so it is
        /// written as a quoted literal without escaping.
        /// </summary>
        public static string UpdateSubtitles()
        {
            string query = "update tbl_subtitles set max_entry='" + TotoalSub +
                "',entry1='" + EscapeSql(entry1) +
                "',entry2='" + EscapeSql(entry2) +
                "',entry3='" + EscapeSql(entry3) +
                "',entry4='" + EscapeSql(entry4) +
                "',entry5='" + EscapeSql(entry5) +
                "',entry6='" + EscapeSql(entry6) +
                "',entry7='" + EscapeSql(entry7) +
                "',entry8='" + EscapeSql(entry8) +
                "',entry9='" + EscapeSql(entry9) +
                "',entry10='" + EscapeSql(entry10) +
                "',ent1per='" + EscapeSql(Ent1per) +
                "',ent2per='" + EscapeSql(Ent2per) +
                "',ent3per='" + EscapeSql(Ent3per) +
                "',ent4per='" + EscapeSql(Ent4per) +
                "',ent5per='" + EscapeSql(Ent5per) +
                "' where id='1'";

            string msg = DBQueryClass.QueryInserUpdate(query);
            return msg;
        }

    }
}
