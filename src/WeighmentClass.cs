/*
 * Stores one weighment's values in shared static fields and turns them into SQL against
 * tbl_wmntdata through DBQueryClass. Each value is quoted with Sql and concatenated into the query
 * text. The insert and update methods switch to an image-parameter variant when camera capture and
 * image saving are enabled. The query methods return DataTables for pending lists, reports and
 * searches. The email and upload helpers work as a pair: one fetches a single flagged row and the
 * other clears that row's flag (emailstatus 'Y' to 'N', syn '1' to '0').
 */
using System;
using System.Data;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    class WeighmentClass
    {
        /// <summary>
        /// This open-form flag is only stored here; no method in this class reads it.
        /// </summary>
        static bool wmntFormOpen;
        public static bool CheckWmntFormOpen
        {
            get { return wmntFormOpen; }
            set { wmntFormOpen = value; }
        }

        /// <summary>
        /// These fields hold the weighment being edited and keep their values between calls until
        /// they are overwritten. Any field a caller does not reset is carried into the next insert
        /// or update.
        /// </summary>
        static string txn_no;
        static string wmnttype;
        static string weight1;
        static string mchar1;
        static string date1;
        static string time1;
        static string weight2;
        static string mchar2;
        static string date2;
        static string time2;
        static string charge1;
        static string charge2;
        static string entry1;
        static string entry2;
        static string entry3;
        static string entry4;
        static string entry5;
        static string entry6;
        static string entry7;
        static string entry8;
        static string entry9;
        static string entry10;
        static string payment_type;
        static string user_name;
        static string emailStatus;

        /// <summary>
        /// The properties are plain pass-throughs, and the SQL builders below read the backing
        /// fields directly, so setting either a property or its field gives the same result.
        /// </summary>
        public static string TxnNo
        { set { txn_no = value; } get { return txn_no; } }
        public static string WmntType
        { set { wmnttype = value; } get { return wmnttype; } }
        public static string Weight1
        {set { weight1 = value; } get { return weight1; } }
        public static string Mchar1
        { set { mchar1 = value; } get { return mchar1; } }
        public static string Date1
        { set { date1 = value; } get { return date1; } }
        public static string Time1
        { set { time1 = value; } get { return time1; } }
        public static string Weight2
        { set { weight2 = value; } get { return weight2; } }
        public static string Mchar2
        { set { mchar2 = value;} get { return mchar2; } }
        public static string Date2
        { set { date2 = value; } get { return date2; } }
        public static string Time2
        { set { time2 = value; } get { return time2; } }
        public static string Charge1
        { set { charge1 = value; } get { return charge1; } }
        public static string Charge2
        { set { charge2 = value; } get { return charge2; } }
        public static string Entry1
        { set { entry1 = value; } get { return entry1; } }
        public static string Entry2
        { set { entry2 = value; } get { return entry2; } }
        public static string Entry3
        { set { entry3 = value; } get { return entry3; } }
        public static string Entry4
        { set { entry4 = value; } get { return entry4; } }
        public static string Entry5
        { set { entry5 = value; } get { return entry5; } }
        public static string Entry6
        { set { entry6 = value; } get { return entry6; } }
        public static string Entry7
        { set { entry7 = value; } get { return entry7; } }
        public static string Entry8
        { set { entry8 = value; } get { return entry8; } }
        public static string Entry9
        { set { entry9 = value; } get { return entry9; } }
        public static string Entry10
        { set { entry10 = value; } get { return entry10; } }
        public static string PaymentType
        { set { payment_type = value; } get { return payment_type; } }
        public static string UserName
        { set { user_name = value; } get { return user_name; } }
        public static string EmailStatus
        { set { emailStatus = value; } get { return emailStatus; } }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal; for example,
        /// O'Neil becomes O''Neil. Null is returned as null, and C# concatenation turns it into an
        /// empty string, so a null field is written as '' rather than NULL.
        /// </summary>
        private static string Sql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true on the first row found, so the loop serves only as an existence test; the
        /// number is an int, so no quoting is needed.
        /// </summary>
        public static bool CheckTxnExist(int TxnNo)
        {
            string q = "SELECT * FROM tbl_wmntdata where txn_no ='" + TxnNo.ToString() + "'";
            DataTable dt = DBClasses.DBQueryClass.GetDataFromTable(q);
            foreach (DataRow dr in dt.Rows)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rewrites only Entry2 to Entry10, the second-stage user and the email status, and sets
        /// syn to '1' so the upload helper picks the row up again. Entry1, the weights and the
        /// charges are left as they are. The user comes from LoginClass.UserName, not from this
        /// class's UserName.
        /// </summary>
        public static string UpdateEditTicket(int TxnNo)
        {
            string q = "UPDATE tbl_wmntdata SET Entry2='" + Sql(entry2) + "',Entry3='" + Sql(entry3) + "',Entry4='" +
                Sql(entry4) + "',Entry5='" +
              Sql(entry5) + "',Entry6='" +
              Sql(entry6) + "',Entry7='" +
              Sql(entry7) + "',Entry8='" +
              Sql(entry8) + "',Entry9='" +
              Sql(entry9) + "',Entry10='" +
              Sql(entry10) + "',username2='" + Sql(LoginClass.UserName) + "',syn='1',emailstatus='" + Sql(EmailStatus) + "' where txn_no='" + TxnNo.ToString() + "'";
            string Resp = DBQueryClass.QueryInserUpdate(q);
            return Resp;
        }

        /// <summary>
        /// Completes a weighment. It writes the second weight, date, time and charge together with
        /// all ten entries, records the user in username2 and marks the row for upload with syn
        /// '1'.
        /// </summary>
        public static string UpdateRecord(int TxnNo, byte[] _imgBytes, byte[] _imgBytes2, byte[] _imgBytes3)
        {
            // The image path needs at least one camera flag equal to "Y" and ImgSave equal to "Y".
            // For example, UseCam2 "Y" with ImgSave "Y" takes this branch, while all three cameras
            // "N" falls to the plain update even when ImgSave is "Y". The comparisons are
            // case-sensitive, so "y" does not count.
            if ((CameraClass.UseCam1 == "Y" || CameraClass.UseCam2 == "Y" || CameraClass.UseCam3 == "Y") && CameraClass.ImgSave == "Y")
            {
                // The second-stage images go to image4 to image6, while the inserts fill image1 to
                // image3, so both weighments' pictures stay on the same row. The three byte arrays
                // are bound as @image1 to @image3 and are not concatenated into the text.
                string q = "UPDATE tbl_wmntdata SET weight2='" + Sql(weight2) + "',mchar2='" +
                Sql(mchar2) + "',date2='" +
                Sql(date2) + "',time2='" +
                Sql(time2) + "',charge2='" +
                Sql(charge2) + "',Entry1='" +
                Sql(entry1) + "',Entry2='" +
                Sql(entry2) + "',Entry3='" +
                Sql(entry3) + "',Entry4='" +
                Sql(entry4) + "',Entry5='" +
                Sql(entry5) + "',Entry6='" +
                Sql(entry6) + "',Entry7='" +
                Sql(entry7) + "',Entry8='" +
                Sql(entry8) + "',Entry9='" +
                Sql(entry9) + "',Entry10='" +
                Sql(entry10) + "',username2='" + Sql(LoginClass.UserName) + "',syn='1',emailstatus='" + Sql(EmailStatus) + "',image4=@image1,image5=@image2,image6=@image3 where txn_no='" + TxnNo.ToString() + "'";
                string Resp = DBQueryClass.QueryInserUpdateWithImage(q, _imgBytes, _imgBytes2, _imgBytes3);
                return Resp;
            }
            else {
                string q = "UPDATE tbl_wmntdata SET weight2='" + Sql(weight2) + "',mchar2='" +
                Sql(mchar2) + "',date2='" +
                Sql(date2) + "',time2='" +
                Sql(time2) + "',charge2='" +
                Sql(charge2) + "',Entry1='" +
                Sql(entry1) + "',Entry2='" +
                Sql(entry2) + "',Entry3='" +
                Sql(entry3) + "',Entry4='" +
                Sql(entry4) + "',Entry5='" +
                Sql(entry5) + "',Entry6='" +
                Sql(entry6) + "',Entry7='" +
                Sql(entry7) + "',Entry8='" +
                Sql(entry8) + "',Entry9='" +
                Sql(entry9) + "',Entry10='" +
                Sql(entry10) + "',username2='" + Sql(LoginClass.UserName) + "',syn='1',emailstatus='" + Sql(EmailStatus) + "' where txn_no='" + TxnNo.ToString() + "'";
                string Resp = DBQueryClass.QueryInserUpdate(q);
                return Resp;
            }
        }

        /// <summary>
        /// Creates the first-stage row. It writes the first weight, date, time and charge, the
        /// entries and the user in usarname, and leaves the weight2 columns out. It sets syn to
        /// '0', so the upload helper does not select the row yet.
        /// </summary>
        public static string InsertRecord(int TxnNo,byte[] _imgBytes, byte[] _imgBytes2, byte[] _imgBytes3)
        {
            // Each branch assigns q before use, so the empty initial value is never sent.
            string q = "";
            if ((CameraClass.UseCam1 == "Y" || CameraClass.UseCam2 == "Y" || CameraClass.UseCam3 == "Y") && CameraClass.ImgSave == "Y")
            {
                q = "INSERT INTO tbl_wmntdata(txn_no,wtype,Weight1,Mchar1,Date1,Time1,Charge1,Entry1,Entry2,Entry3,Entry4,Entry5,Entry6,Entry7,Entry8,Entry9,Entry10,usarname,syn,emailstatus,image1,image2,image3) VALUES('" +
                     TxnNo + "','" + Sql(wmnttype) + "','" + Sql(weight1) + "','" + Sql(mchar1) + "','" + Sql(date1) + "','" +
                     Sql(time1) + "','" + Sql(charge1) + "','" + Sql(entry1) + "','" + Sql(entry2) + "','" + Sql(entry3) + "','" + Sql(entry4) + "','" +
                     Sql(entry5) + "','" + Sql(entry6) + "','" + Sql(entry7) + "','" + Sql(entry8) + "','" + Sql(entry9) + "','" +
                     Sql(entry10) + "','" + Sql(LoginClass.UserName) + "','0','" + Sql(EmailStatus) + "',@image1,@image2,@image3)";
                string Resp = DBQueryClass.QueryInserUpdateWithImage(q, _imgBytes, _imgBytes2, _imgBytes3);
                return Resp; 
            }
            else { 
                 // This has the same columns and values as the image branch, without the three
                 // image columns and parameters.
                 q = "INSERT INTO tbl_wmntdata(txn_no,wtype,Weight1,Mchar1,Date1,Time1,Charge1,Entry1,Entry2,Entry3,Entry4,Entry5,Entry6,Entry7,Entry8,Entry9,Entry10,usarname,syn,emailstatus) VALUES('" +
                     TxnNo + "','" + Sql(wmnttype) + "','" + Sql(weight1) + "','" + Sql(mchar1) + "','" + Sql(date1) + "','" +
                     Sql(time1) + "','" + Sql(charge1) + "','" + Sql(entry1) + "','" + Sql(entry2) + "','" + Sql(entry3) + "','" + Sql(entry4) + "','" +
                     Sql(entry5) + "','" + Sql(entry6) + "','" + Sql(entry7) + "','" + Sql(entry8) + "','" + Sql(entry9) + "','" +
                     Sql(entry10) + "','" + Sql(LoginClass.UserName) + "','0','" + Sql(EmailStatus) + "')";
                string Resp = DBQueryClass.QueryInserUpdate(q);
                return Resp;
            }
            
        }

        /// <summary>
        /// Writes both weighments in a single insert, with the first and second weight, date and
        /// time, the charge in Charge1 and syn '1'. The row is therefore complete and ready for
        /// upload immediately, and no later UpdateRecord call is needed.
        /// </summary>
        public static string InserTaretRecord(int TxnNo, byte[] _imgBytes, byte[] _imgBytes2, byte[] _imgBytes3)
        {
            if ((CameraClass.UseCam1 == "Y" || CameraClass.UseCam2 == "Y" || CameraClass.UseCam3 == "Y") && CameraClass.ImgSave == "Y")
            {
                string q = "INSERT INTO tbl_wmntdata(txn_no,wtype,Weight1,Mchar1,Date1,Time1,weight2,mchar2,date2,time2,Charge1,Entry1,Entry2,Entry3,Entry4,Entry5,Entry6,Entry7,Entry8,Entry9,Entry10,usarname,syn,emailstatus,image1,image2,image3) VALUES('" +
                 TxnNo + "','" + Sql(wmnttype) + "','" + Sql(weight1) + "','" + Sql(mchar1) + "','" + Sql(date1) + "','" + Sql(time1) + "','" + Sql(weight2) + "','" +
                Sql(mchar2) + "','" + Sql(date2) + "','" +
                Sql(time2) + "','" + Sql(charge1) + "','" + Sql(entry1) + "','" + Sql(entry2) + "','" + Sql(entry3) + "','" + Sql(entry4) + "','" + Sql(entry5) + "','" +
                 Sql(entry6) + "','" + Sql(entry7) + "','" + Sql(entry8) + "','" + Sql(entry9) + "','" + Sql(entry10) + "','" + Sql(LoginClass.UserName) + "','1','" + Sql(EmailStatus) + "',@image1,@image2,@image3)";
                string Resp = DBQueryClass.QueryInserUpdateWithImage(q, _imgBytes, _imgBytes2, _imgBytes3);
                return Resp;
            }
            else
            {
                string q = "INSERT INTO tbl_wmntdata(txn_no,wtype,Weight1,Mchar1,Date1,Time1,weight2,mchar2,date2,time2,Charge1,Entry1,Entry2,Entry3,Entry4,Entry5,Entry6,Entry7,Entry8,Entry9,Entry10,usarname,syn,emailstatus) VALUES('" +
                 TxnNo + "','" + Sql(wmnttype) + "','" + Sql(weight1) + "','" + Sql(mchar1) + "','" + Sql(date1) + "','" + Sql(time1) + "','" + Sql(weight2) + "','" +
                Sql(mchar2) + "','" + Sql(date2) + "','" +
                Sql(time2) + "','" + Sql(charge1) + "','" + Sql(entry1) + "','" + Sql(entry2) + "','" + Sql(entry3) + "','" + Sql(entry4) + "','" + Sql(entry5) + "','" +
                 Sql(entry6) + "','" + Sql(entry7) + "','" + Sql(entry8) + "','" + Sql(entry9) + "','" + Sql(entry10) + "','" + Sql(LoginClass.UserName) + "','1','" + Sql(EmailStatus) + "')";
                string Resp = DBQueryClass.QueryInserUpdate(q);
                return Resp;
            }

        }

        /// <summary>
        /// Lists rows whose date1 lies between the two bounds, inclusive, and that have no second
        /// weight yet, in ascending transaction order. These are the weighments still waiting for
        /// their second stage.
        /// </summary>
        public static DataTable GetRecordList(string fromDate, string toDate)
        {
            string q = "SELECT * FROM tbl_wmntdata where date1 >='" + Sql(fromDate) + "' and date1 <='" + Sql(toDate) + "' and (weight2 is null) ORDER BY txn_no ASC";
            DataTable dt = DBQueryClass.GetDataFromTable(q);
            return dt;
        }

        /// <summary>
        /// Type 0 filters on txn_no between from and To, and any other Type filters on date1, with
        /// both bounds inclusive. An empty searchEntry adds no text filter.
        /// </summary>
        public static DataTable GetReportData(string from,string To,string searchEntry,int Type)
        {
            string q = "";
            if(searchEntry=="")
            {
                if(Type ==0 )
                    q = "SELECT * FROM tbl_wmntdata where txn_no >='" + Sql(from) + "' and txn_no <='" + Sql(To) + "' ORDER BY txn_no ASC";
                else
                    q = "SELECT * FROM tbl_wmntdata where date1 >='" + Sql(from) + "' and date1 <='" + Sql(To) + "' ORDER BY txn_no ASC";
            }
            else
            {
                if(Type ==0 )
                {
                    // Entry1 to Entry10 are joined with no separator and matched
                    // case-insensitively with ILIKE, so the term can span two fields. For example,
                    // entry1 "AB" and entry2 "CD" form "ABCD", which matches "BC". A NULL entry
                    // makes the whole joined value NULL, so that row does not match. A % or _
                    // typed in searchEntry acts as a wildcard because the term is placed unescaped
                    // inside the pattern.
                    q = "SELECT * FROM tbl_wmntdata where (txn_no >='" + Sql(from) + "' and txn_no <='" + Sql(To) + "') " +
                            " AND  entry1 || entry2 || entry3|| entry4|| entry5|| entry6|| entry7|| entry8|| entry9|| entry10 ILIKE '%" + Sql(searchEntry) + "%' ORDER BY txn_no ASC";
                }
                else
                {
                    q = "SELECT * FROM tbl_wmntdata where (date1 >='" + Sql(from) + "' and date1 <='" + Sql(To) + "') " +
                            " AND  entry1 || entry2 || entry3|| entry4|| entry5|| entry6|| entry7|| entry8|| entry9|| entry10 ILIKE '%" + Sql(searchEntry) + "%' ORDER BY txn_no ASC";
                }
            }
            DataTable dt = DBQueryClass.GetDataFromTable(q);
            return dt;
        }

        /// <summary>
        /// When VehTxn is 1, the search matches Entry1 exactly and returns the newest transactions
        /// first. Any other value matches txn_no exactly.
        /// </summary>
        public static DataTable GetRecordVehTxnNOWise(string SearchStr,int VehTxn)
        {
            string q = "";
            if(VehTxn == 1)
                q = "SELECT * FROM tbl_wmntdata where Entry1='" + Sql(SearchStr) + "' ORDER BY txn_no desc";
            else
                q = "SELECT * FROM tbl_wmntdata where txn_no='" + Sql(SearchStr) + "'";
            DataTable dt = DBQueryClass.GetDataFromTable(q);
            return dt;
        }

        /// <summary>
        /// Fetches at most one completed row, meaning weight2 is set, that still has emailstatus
        /// 'Y', through the email-server read path. Pairing it with UpdateEmailStatus moves the
        /// queue on to the next row.
        /// </summary>
        public static DataTable GetRecordForEmail()
        {
            string q = "SELECT * FROM tbl_wmntdata where (weight2 is not null) and emailstatus ='Y' limit 1";
            DataTable dt = DBQueryClass.GetDataFromTableEmailServer(q);
            return dt;
        }

        /// <summary>
        /// Sets the flag to 'N' so that GetRecordForEmail no longer returns this row. It returns
        /// true only when the response is exactly "Success".
        /// </summary>
        public static bool UpdateEmailStatus(string RSTNO)
        {
            string q = "UPDATE tbl_wmntdata SET emailstatus='N' where txn_no ='" + Sql(RSTNO) + "'";
            string Resp = DBQueryClass.QueryInserUpdate(q);
            if (Resp == "Success")
                return true;
            return false;
        }

        /// <summary>
        /// Picks the lowest-numbered row still marked syn '1', so rows are handed out for upload
        /// one at a time in transaction order.
        /// </summary>
        public static DataTable GetRecordForUploadServer()
        {
            string q = "SELECT * FROM tbl_wmntdata where syn ='1' ORDER BY txn_no ASC limit 1";
            DataTable dt = DBQueryClass.GetDataFromTableEmailServer(q);
            return dt;
        }

        /// <summary>
        /// Resets syn to '0' after an upload so the next call moves on. As with the email flag, it
        /// returns true only when the response is exactly "Success".
        /// </summary>
        public static bool UpdateSynUploadServer(string RSTNO)
        {
            string q = "UPDATE tbl_wmntdata SET syn='0' where txn_no ='" + Sql(RSTNO) + "'";
            string Resp = DBQueryClass.QueryInserUpdate(q);
            if (Resp == "Success")
                return true;
            return false;
        }

    }
}
