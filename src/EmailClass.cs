/*
 * Sends weighment data by email and through a web form post, using settings kept in static fields
 * loaded from tbl_email. A single weighment record becomes an HTML message with up to six camera
 * images attached. The daily report becomes a CSV file attached to its own message. Both messages
 * go through MailSend, which picks an SMTP host from the provider name. A record is marked as
 * emailed only after MailSend returns 1 or the web endpoint replies Success. The report path
 * depends on call order: SaveDateForReportStatus queues a date with status 1, CheckReportDate sets
 * the shared dateStr and __FilePath, and SendEmailReport reads both before clearing that date's
 * status.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Data;
using System.Drawing;
using System.Net.Mail;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace WBM_100.Classes
{
    class EmailClass
    {
        /// <summary>
        /// Holds the last string produced by ConvertBase64String; each call overwrites it.
        /// </summary>
        static string base64String;
        static string useMail;
        static string emaiID;
        static int sendMail;
        /// <summary>
        /// Provider name that MailSend compares with fixed names to choose the SMTP host; any other
        /// value falls through to the default host.
        /// </summary>
        static string emailProvider;
        static string smtpEmailid;
        static string smtpEmailPwd;
        /// <summary>
        /// Folder of the running executable. CheckReportDate sets it and DeleteFile uses it as the
        /// root of its CSV search, so DeleteFile sees the value left by an earlier CheckReportDate
        /// call.
        /// </summary>
        static string __FilePath;
        public static string EmailTicket { get; set; }
        public static string EmailReport { get; set; }
        /// <summary>
        /// Endpoint that SendEmailRecordThroughApi posts each record's form fields to.
        /// </summary>
        static string webAddr = "http://weighmail.example/licenseKey/mailLic/emailApi.php";
        /// <summary>
        /// Report date shared between methods: CheckReportDate writes it in yyyy-MM-dd form, and
        /// SendEmailReport builds the file name, the data query and the status update from it. It
        /// keeps its old value when CheckReportDate finds no pending row.
        /// </summary>
        static string dateStr = "";

        public static string UseMail
        {
            get
            {
                return useMail;
            }
            set
            {
                useMail = value;
            }
        }
        public static string EmaiID
        {
            get
            {
                return emaiID;
            }
            set
            {
                emaiID = value;
            }
        }
        public static int SendMail
        {
            get
            {
                return sendMail;
            }
            set
            {
                sendMail = value;
            }
        }
        public static string EmailProvider
        {
            get
            {
                return emailProvider;
            }
            set
            {
                emailProvider = value;
            }
        }
        public static string SmtpEmailid
        {
            get
            {
                return smtpEmailid;
            }
            set
            {
                smtpEmailid = value;
            }
        }
        public static string SmtpEmailPwd
        {
            get
            {
                return smtpEmailPwd;
            }
            set
            {
                smtpEmailPwd = value;
            }
        }


        /// <summary>
        /// Copies the tbl_email settings into the static fields. Every loop pass reads row 0, so
        /// the fields end up with the first row's values, and an empty table leaves them unchanged.
        /// Column order is fixed: 1 use-mail flag, 2 recipient, 3 send flag as an integer, 4
        /// provider, 5 and 6 SMTP login, 7 ticket, 8 report.
        /// </summary>
        public static void LoadEmailSettings()
        {
            string query = "SELECT * FROM tbl_email";
            DataTable dt = DBClasses.DBQueryClass.GetDataFromTable(query);
            foreach (DataRow dr in dt.Rows)
            {
                UseMail = dt.Rows[0][1].ToString();
                emaiID = dt.Rows[0][2].ToString();
                // Convert.ToInt32 throws when this column is not a whole number, including an
                // empty value. The fields after it are then left with their earlier values.
                sendMail = Convert.ToInt32(dt.Rows[0][3].ToString());
                emailProvider = dt.Rows[0][4].ToString();
                smtpEmailid = dt.Rows[0][5].ToString();
                smtpEmailPwd = dt.Rows[0][6].ToString();
                EmailTicket = dt.Rows[0][7].ToString();
                EmailReport = dt.Rows[0][8].ToString();
            }
        }

        /// <summary>
        /// Queues today's date for the daily report. A row with status 1 is inserted into
        /// tbl_emailreportstatus only when none exists for that date, so repeated calls on one day
        /// add a single row. Any exception is swallowed.
        /// </summary>
        public static void SaveDateForReportStatus()
        {
            string query;
            try
            {
                DateTime myDateTime = DateTime.Today;
                // Month and day are not zero-padded, so month 3 day 5 gives yyyy-3-5. The same
                // text is used for both the lookup and the insert.
                string sqlFormattedDate = myDateTime.ToString("yyyy") + "-" + myDateTime.Month + "-" + myDateTime.Day;

                query = "SELECT * FROM tbl_emailreportstatus where ddate = " + "'" + sqlFormattedDate + "'";
                DataTable dtd = DBClasses.DBQueryClass.GetDataFromTable(query);
                int s = 0;
                // Any returned row means the date is already queued.
                foreach (DataRow drd in dtd.Rows)
                {
                    s = 1;
                    break;
                }
                if (s == 0)
                {
                    query = "INSERT INTO tbl_emailreportstatus(ddate,status) VALUES('" + sqlFormattedDate + "','1')";
                    DBClasses.DBQueryClass.QueryInserUpdate(query);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal; for example,
        /// it's becomes it''s. Null is returned as null and concatenates as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Writes all static settings back to the tbl_email row with id 1 and returns whatever
        /// QueryInserUpdate reports. String values pass through EscapeSql; sendMail is an int and
        /// goes in as digits.
        /// </summary>
        public static string UpdateEmailSettings()
        {
            string q = "update tbl_email set usemail='" + EscapeSql(useMail) + "',emaiid='" + EscapeSql(emaiID) + "',sendmail='" + sendMail + "',emailprovider='" + EscapeSql(emailProvider) + "',smtpemailid='" +
                EscapeSql(smtpEmailid) + "',smtpEmailpwd='" + EscapeSql(smtpEmailPwd) + "',ticket='" + EscapeSql(EmailTicket) + "',report='" + EscapeSql(EmailReport) + "' where id='1'";
            string doConfig = DBClasses.DBQueryClass.QueryInserUpdate(q);
            return doConfig;
        }

        /// <summary>
        /// Loads the image file, saves it again in its own raw format into memory, and returns the
        /// bytes as Base64, also storing the result in base64String. Image.FromFile throws when the
        /// file is missing or is not an image, so the caller must handle that.
        /// </summary>
        public static string ConvertBase64String(string path)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            {
                using (MemoryStream m = new MemoryStream())
                {
                    image.Save(m, image.RawFormat);
                    byte[] imageBytes = m.ToArray();
                    base64String = Convert.ToBase64String(imageBytes);
                    return base64String;
                }
            }
        }

        /// <summary>
        /// When UseMail is Y, emails each record from GetRecordForEmail as an HTML table. Columns
        /// used: 0 rst no; 1 first-weighment kind G or T; 2 first weight, with date in 4 and time
        /// in 5; 6 second weight, with date in 8 and time in 9; 10 and 11 charges; 12 to 21
        /// subtitle entries. Every pass reads row 0 of the table.
        /// </summary>
        public static void SendEmailRecord()
        {
            DataTable dt;
            // Passed to MailSend as the weighment type: 1 attaches the three first-weighment
            // images and 2 attaches all six.
            int WType = 1;  
            string Message = "", rstno = "";

            if (UseMail == "Y")
            {
                dt = WeighmentClass.GetRecordForEmail();
                foreach (DataRow dr in dt.Rows)
                {
                    Message = "<table style=\"width:50%; border:2px solid black;\">";
                    Message = Message + "<tr><td align=\"center\"><b>" + HeadFootClass.Head1 + "</b></td></tr>";
                    Message = Message + "<tr><td align=\"center\">" + HeadFootClass.Head2 + "</td></tr>";
                    Message = Message + "<tr><td align=\"center\">" + HeadFootClass.Head3 + "</td></tr></table>";
                    
                    Message += "<table style=\"width:50%; border:2px solid black;\">";

                    Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>Rst No      </font></b></td>";
                    Message = Message + "<td>:<b><font size=\"4\">" + dt.Rows[0][0].ToString() + "</font></b></td><td></td></tr>";
                    rstno = dt.Rows[0][0].ToString();

                    // Subtitle rows are cumulative. A totalsub of 3 adds Entry1 to Entry3 from
                    // columns 12 to 14, and values above 10 add nothing more.
                    if (SubtitleClass.totalsub > 0)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry1 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][12].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 1)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry2 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][13].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 2)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry3 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][14].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 3)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry4 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][15].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 4)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry5 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][16].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 5)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry6 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][17].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 6)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry7 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][18].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 7)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry8 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][19].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 8)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry9 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][20].ToString() + "</td><td></td></tr>";
                    }
                    if (SubtitleClass.totalsub > 9)
                    {
                        Message = Message + "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>" + SubtitleClass.Entry10 + "</font></b></td>";
                        Message = Message + "<td>:" + dt.Rows[0][21].ToString() + "</td><td></td></tr>";
                    }

                    string[] dt1, dt2;
                    // Only one weighment has been taken (column 6 is empty) and it was gross, so
                    // only the gross row is shown.
                    if (dt.Rows[0][1].ToString()=="G" && dt.Rows[0][6].ToString() == "")
                    {
                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Gross Wt :";
                        Message += "</font></b></td><td>:<b><font size=\"6\">";
                        Message += dt.Rows[0][2].ToString();     //gweight
                        Message += "</font></b> kg";
                        Message += "</td><td>";
                        Message += "Date :";
                        // Keeps only the date part before the first space of the stored date-time
                        // text.
                        dt1 = dt.Rows[0][4].ToString().Split(' '); ;//weighdate                        
                        Message += dt1[0];
                        Message += "Time :";
                        Message += dt.Rows[0][5].ToString();//weightime
                        Message += "</td></tr>";
                        WType = 1;
                    }
                    else if (dt.Rows[0][1].ToString()=="T" && dt.Rows[0][6].ToString()=="")
                    {
                        // Only a tare weighment exists so far, so the single weight in column 2 is
                        // shown as tare.
                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Tare Wt  :";
                        Message += "</font></b></td><td>:<b><font size=\"6\">";
                        Message += dt.Rows[0][2].ToString();   //@tweight
                        Message += "</font></b> kg";
                        Message += "Date :";
                        dt1 = dt.Rows[0][4].ToString().Split(' '); ;//weighdate                        
                        Message += dt1[0];
                        Message += "Time :";
                        Message += dt.Rows[0][5].ToString();  //@weightime
                        Message += "</td></tr>";
                        WType = 1;
                    }
                    else
                    {
                        // Both weights exist: column 2 is shown as gross and column 6 as tare,
                        // with the net weight below, and WType 2 makes MailSend attach all six
                        // images.
                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Gross Wt :";
                        Message += "</font></b></td><td align=\"right\"><b><font size=\"6\">";
                        Message += dt.Rows[0][2].ToString();     //gweight
                        Message += "</font></b> kg";
                        Message += "</td><td>";
                        for (int i = 0; i < 5; i++)
                            Message += " ";
                        Message += "Date :";
                        dt1 = dt.Rows[0][4].ToString().Split(' '); ;//weighdate                        
                        Message += dt1[0];
                        for (int i = 0; i < 5; i++)
                            Message += " ";
                        Message += "Time :";
                        Message += dt.Rows[0][5].ToString();//weightime
                        Message += "</td></tr>";

                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Tare Wt  :";
                        Message += "</font></b></td><td align=\"right\"><b><font size=\"6\">";
                        Message += dt.Rows[0][6].ToString();   //@tweight
                        Message += "</font></b> kg";
                        Message += "</td><td>";
                        Message += "Date :";
                        dt2 = dt.Rows[0][8].ToString().Split(' '); ;//weighdate                        
                        Message += dt2[0];
                        Message += "Time :";
                        Message += dt.Rows[0][9].ToString();  //@weightime
                        Message += "</td></tr>";

                        String gpwt, rpwt;
                        String net1;
                        // An empty weight counts as 0 before conversion. Convert.ToInt64 still
                        // throws on any non-numeric text, and that exception leaves this method.
                        if (dt.Rows[0][2].ToString() == "")
                            gpwt = "0";
                        else
                            gpwt = dt.Rows[0][2].ToString();
                        if (dt.Rows[0][6].ToString() == "")
                            rpwt = "0";
                        else
                            rpwt = dt.Rows[0][6].ToString();

                        // Net weight is the absolute difference, so the order of the two readings
                        // does not matter: 12000 and 4500 give 7500 either way.
                        if (Convert.ToInt64(gpwt) > Convert.ToInt64(rpwt))
                            net1 = (Convert.ToInt64(gpwt) - Convert.ToInt64(rpwt)).ToString();
                        else
                            net1 = (Convert.ToInt64(rpwt) - Convert.ToInt64(gpwt)).ToString();
                                               
                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Net Wt :";
                        Message += "</font></b></td><td align=\"right\"><b><font size=\"6\">";
                        Message += net1;
                        Message += "</font></b> kg&nbsp;&nbsp;";

                        WType = 2;
                    }

                    // The charges row appears unless the charge type is NONE. The second charge
                    // cell is filled only when a second weight exists, and both branches close the
                    // table.
                    if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                    {
                        Message += "<tr><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";
                        Message += "Charges1(Rs): ";
                        Message += "</font></b></td><td><b>";
                        Message = Message + dt.Rows[0][10].ToString() + "</b>/-";
                        Message += "</td><td bgcolor=\"#6699CC\"><font color=\"#fff\"><b>";

                        if (dt.Rows[0][6].ToString() != "")
                        {
                            Message += "Charges2(Rs): ";
                            Message += "</font></b></td><td><b>";
                            Message = Message + dt.Rows[0][11].ToString() + "</b>/-";
                            Message += "</td></tr></table>";
                        }
                        else
                        {
                            Message += "</font></b></td><td>";
                            Message += "</td></tr></table>";
                        }
                    }

                    // Images are stored in batches of 500 records. Rst no 1234 gives 1234 / 500 =
                    // 2 by integer division, so the folder is ImgPath/WP2/.
                    string ImgPath = CameraClass.ImgPath + "/WP";
                    int reccount = Convert.ToInt32(rstno);
                    int iDivValue = 0;
                    iDivValue = reccount / 500;
                    ImgPath = ImgPath + iDivValue.ToString() + "/" ;

                    // Six paths are joined with '-', which MailSend splits on, so the folder path
                    // must contain no '-' for the pieces to line up. The _11 to _13 files come
                    // first, so WType 1 attaches just those three.
                    string AttachImagePath = ImgPath + rstno + "_11.jpg-" + ImgPath + rstno + "_12.jpg-" + ImgPath + rstno + "_13.jpg-" + ImgPath + rstno + "_21.jpg-" + ImgPath + rstno + "_22.jpg-" + ImgPath + rstno + "_23.jpg";
                    int sendmail = MailSend(EmaiID, "Weighment Record", Message, AttachImagePath, WType, emailProvider, SmtpEmailid, SmtpEmailPwd);

                   // Marks the record as emailed only after a successful send; a failed send
                   // leaves its status untouched.
                   if (sendmail == 1)
                        WeighmentClass.UpdateEmailStatus(rstno);                   
                }
            }
        }

        /// <summary>
        /// Builds and sends one HTML mail with file attachments. AttachImagePath is a '-'-separated
        /// list. WeighmentType 3 attaches only the first entry, 1 attaches the first three, 2 or
        /// more attaches all six, and 0 or less attaches none. Each attachment is added in its own
        /// try, so a path that fails is skipped without stopping the others.
        /// </summary>
        public static int MailSend(string Emails, string Subject, string Message, string AttachImagePath,int WeighmentType, string _smtpName, string _smtpEmail, string _smtpPwd)
        {
            string[] dt2;
            // Fewer than six pieces make the higher indexes throw, and the per-attachment catch
            // absorbs that. The report call passes two pieces and uses only the first.
            dt2 = AttachImagePath.Split('-');

            MailMessage mail = new MailMessage();
            // MailAddress throws on an empty or malformed sender before any attachment is opened,
            // and nothing here catches it.
            mail.From = new MailAddress(_smtpEmail);  
            // MailAddressCollection.Add accepts several comma-separated recipients in one string.
            mail.To.Add(Emails);
            mail.Subject = Subject;
          
            if(WeighmentType==3)
            {
                try
                {
                    mail.Attachments.Add(new Attachment(dt2[0]));  //gWSSimg imagePath
                }
                catch (Exception ex) { }
            }
            else if (WeighmentType > 0)
            {
                try
                {
                    mail.Attachments.Add(new Attachment(dt2[0]));  //gWSSimg imagePath
                }
                catch (Exception ex) { }
                try
                {
                    mail.Attachments.Add(new Attachment(dt2[1]));  //gWRRimg imagePath
                }
                catch (Exception ex) { }
                try
                {
                    mail.Attachments.Add(new Attachment(dt2[2]));  //gWBVimg imagePath
                }
                catch (Exception ex) { }

                if (WeighmentType > 1)
                {
                    try
                    {
                        mail.Attachments.Add(new Attachment(dt2[3]));  //gWSF imagePath
                    }
                    catch (Exception ex) { }
                    try
                    {
                        mail.Attachments.Add(new Attachment(dt2[4]));   //gwSS imagePath 
                    }
                    catch (Exception ex) { }
                    try
                    {
                        mail.Attachments.Add(new Attachment(dt2[5]));   //gWBS imagePath 
                    }
                    catch (Exception ex) { }
                }
            }
            
            mail.Body = Message;
            mail.IsBodyHtml = true;

            SmtpClient SmtpServer;
            // The three fixed provider names are matched case-sensitively. Any other name,
            // including an empty one, uses the fallback host, and a null name throws at Equals.
            if (_smtpName.Equals("GMAIL"))
            {
                SmtpServer = new SmtpClient("smtp.gmail.com");
            }
            else if (_smtpName.Equals("YAHOO"))
            {
                SmtpServer = new SmtpClient("smtp.mail.yahoo.com");
            }
            else if (_smtpName.Equals("REDIFF"))
            {
                SmtpServer = new SmtpClient("smtp.rediffmail.com");
            }
            else
            {
                SmtpServer = new SmtpClient("smtp.live.com");
            }

            // Every provider uses port 587 with SSL and a timeout of 100000 ms, which is 100
            // seconds. The credentials are the sender address and its password.
            SmtpServer.Port = 587;
            SmtpServer.Credentials = new NetworkCredential(_smtpEmail, _smtpPwd);
            SmtpServer.Timeout = 100000;
            SmtpServer.EnableSsl = true;

            // Returns 1 on success and 0 on any send failure. The attachments and the SMTP client
            // are disposed in both paths, which releases the open image and CSV file handles.
            try
            {
                SmtpServer.Send(mail); 
                mail.Attachments.Dispose();
                return 1;
            }
            catch (Exception ex)
            {
                mail.Attachments.Dispose();
                return 0;
            }
            finally
            {
                SmtpServer.Dispose();
            }
        }

        /// <summary>
        /// Returns 1 when the oldest pending report date (status 1, lowest id) may be sent now, and
        /// 0 otherwise. It also records the executable's folder in __FilePath and leaves the chosen
        /// date in dateStr as yyyy-MM-dd for SendEmailReport. A pending date before today returns
        /// its stored status as it is. A pending date equal to today is allowed only during the 11
        /// PM hour.
        /// </summary>
        private static int CheckReportDate()
        {
            int dewcorrectstatus = 0;
            string query;
            
            __FilePath = Path.GetDirectoryName(Application.ExecutablePath);
      
            query = "SELECT * FROM tbl_emailreportstatus where status ='1' ORDER BY id ASC";
            DataTable dtd = DBClasses.DBQueryClass.GetDataFromTable(query);
            foreach (DataRow drd in dtd.Rows)
            {
                // Only row 0 is read, and the loop exits at once. The stored text must start with
                // a dd-MM-yyyy date, optionally followed by a space and a time; ParseExact throws
                // otherwise, and this method does not catch it.
                dateStr = dtd.Rows[0][1].ToString();

                string[] s1 = dateStr.Split(' ');
                dateStr = s1[0];
                DateTime date = DateTime.ParseExact(dateStr,
                                     "dd-MM-yyyy",
                                     CultureInfo.InvariantCulture);
                // Reorders the parts to year-month-day so the date can be compared with today and
                // reused in the report query and status update.
                dateStr = date.ToString("yyyy-MM-dd");

                dewcorrectstatus = Convert.ToInt32(dtd.Rows[0][2].ToString());
                break;
            }

            // With no pending rows, dateStr may still hold a value from an earlier call, but the
            // status then stays 0.
            if (dateStr != "")
            {
                DateTime dt = DateTime.Now;
                DateTime dt2 = DateTime.Parse(dateStr);

                string todayDate = dt2.ToString("yyyy-MM-dd");
                string q1Date = dt.ToString("yyyy-MM-dd");
                if (todayDate.Equals(q1Date))
                {
                    // hh is the 12-hour clock (01 to 12) and tt is the AM/PM designator, so the
                    // test passes from 11:00 to 11:59 PM.
                    string hour = DateTime.Now.ToString("hh");
                    string amPm = DateTime.Now.ToString("tt");
                    if ((Convert.ToInt32(hour) == 11 && amPm == "PM") || Convert.ToInt32(hour) >= 23)
                    {
                    }
                    else
                    {
                        dewcorrectstatus = 0;
                    }
                }
            }
            return dewcorrectstatus;
        }

        /// <summary>
        /// Builds a CSV of the pending day's weighments and mails it when CheckReportDate returns
        /// 1. It then sets that date's status to 0 after a successful send. Older CSV files are
        /// deleted first. The file is named Report_yyyyMMdd.csv from dateStr and is opened relative
        /// to the current working directory.
        /// </summary>
        public static void SendEmailReport()
        {
            // Runs before CheckReportDate, so the search root is the __FilePath left by the
            // previous call.
            DeleteFile();
            char[] splitchar = { ' ', '/', ':', '-', '\\', '\t' };
            string Rpath = "";
            if (CheckReportDate() == 1)
            {
                string[] s3 = dateStr.Split(splitchar);
                // dateStr is yyyy-MM-dd here, so the split gives year, month and day, which are
                // joined without separators.
                Rpath = "Report_" + s3[0] + s3[1] + s3[2] + ".csv";
                FileStream fs = new FileStream(Rpath, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(fs);

                sw.Write("Rst No,");
                sw.Write("Gross WT(Kg),");
                sw.Write("Date,");
                sw.Write("Time,");
                sw.Write("Tare WT(Kg),");
                sw.Write("Date,");
                sw.Write("Time,");
                // Header columns must match the per-row data. Charges appear unless the type is
                // NONE, with a second charge column only for type 2, and subtitle headings follow
                // the same cumulative totalsub rule as the values.
                if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                {
                    sw.Write("Charges1(RS),");
                    if (SettingsClass.ChargeType == 2)
                        sw.Write("Charges2(RS),");
                }
                sw.Write("Net WT(Kg),");
                if (SubtitleClass.totalsub > 0)
                    sw.Write(SubtitleClass.Entry1 + ",");
                if (SubtitleClass.totalsub > 1)
                    sw.Write(SubtitleClass.Entry2 + ",");
                if (SubtitleClass.totalsub > 2)
                    sw.Write(SubtitleClass.Entry3 + ",");
                if (SubtitleClass.totalsub > 3)
                    sw.Write(SubtitleClass.Entry4 + ",");
                if (SubtitleClass.totalsub > 4)
                    sw.Write(SubtitleClass.Entry5 + ",");
                if (SubtitleClass.totalsub > 5)
                    sw.Write(SubtitleClass.Entry6 + ",");
                if (SubtitleClass.totalsub > 6)
                    sw.Write(SubtitleClass.Entry7 + ",");
                if (SubtitleClass.totalsub > 7)
                    sw.Write(SubtitleClass.Entry8 + ",");
                if (SubtitleClass.totalsub > 8)
                    sw.Write(SubtitleClass.Entry9 + ",");
                if (SubtitleClass.totalsub > 9)
                    sw.Write(SubtitleClass.Entry10 + ",");
                sw.Write("\n");

                // Fetches the rows for the single day in dateStr, passed as both the start and the
                // end date.
                DataTable dt = WeighmentClass.GetReportData(dateStr, dateStr, "", 1);
                int i = 0;
                string[] dt1, dt2;
                // Rows are read through the counter i, which advances once per pass, so row i is
                // the current row.
                foreach (DataRow dr in dt.Rows)
                {
                    sw.Write(dt.Rows[i][0].ToString() + ",");

                    // Gross block: a lone G weighment, or any row with a second weight, fills it
                    // from column 2 with its date and time. A lone T weighment leaves three empty
                    // fields.
                    if (dt.Rows[i][1].ToString() == "G" && dt.Rows[i][6].ToString() == "")
                    {
                        sw.Write(dt.Rows[i][2].ToString() + ",");  //gweight
                        dt1 = (dt.Rows[i][4].ToString()).Split(' '); ;//weighdate                  
                        sw.Write(dt1[0] + ",");
                        sw.Write(dt.Rows[i][5].ToString() + ",");      //weightime
                    }
                    else if (dt.Rows[i][6].ToString() != "")
                    {
                        sw.Write(dt.Rows[i][2].ToString() + ",");  //gweight
                        dt1 = (dt.Rows[i][4].ToString()).Split(' '); ;//weighdate                                            
                        sw.Write(dt1[0] + ",");
                        sw.Write(dt.Rows[i][5].ToString() + ",");        //weightime
                    }
                    else
                    {
                        sw.Write(",");
                        sw.Write(",");
                        sw.Write(",");
                    }

                    // Tare block: a lone T weighment uses column 2 with the first date and time. A
                    // completed row uses column 6, with the date from column 8 and the time from
                    // column 9. A lone G weighment leaves three empty fields.
                    if (dt.Rows[i][1].ToString() == "T" && dt.Rows[i][6].ToString() == "")
                    {
                        sw.Write(dt.Rows[i][2].ToString() + ","); //@tweight                                            
                        dt1 = (dt.Rows[i][4].ToString()).Split(' '); ;//weighdate                                                                
                        sw.Write(dt1[0] + ",");
                        sw.Write(dt.Rows[i][5].ToString() + ",");       //@weightime
                    }
                    else if (dt.Rows[i][6].ToString() != "")
                    {
                        sw.Write(dt.Rows[i][6].ToString() + ",");   //@tweight  
                        dt2 = (dt.Rows[i][8].ToString()).Split(' '); ;//weighdate                        
                        sw.Write(dt2[0] + ",");
                        sw.Write(dt.Rows[i][9].ToString() + ",");     //@weightime
                    }
                    else
                    {
                        sw.Write(",");
                        sw.Write(",");
                        sw.Write(",");
                    }

                    if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                    {
                        sw.Write(dt.Rows[i][10].ToString() + ",");
                        if (SettingsClass.ChargeType == 2)
                            sw.Write(dt.Rows[i][11].ToString() + ",");
                    }

                    String gpwt, rpwt;

                    if (dt.Rows[i][2].ToString() == "")
                        gpwt = "0";
                    else
                        gpwt = dt.Rows[i][2].ToString();
                    if (dt.Rows[i][6].ToString() == "")
                        rpwt = "0";
                    else
                        rpwt = dt.Rows[i][6].ToString();

                    // Net weight is written only when both weights exist, as the absolute
                    // difference. Otherwise the field is left empty so the columns stay aligned.
                    if (dt.Rows[i][2].ToString() != "" && dt.Rows[i][6].ToString() != "")
                    {
                        if (Convert.ToInt64(gpwt) > Convert.ToInt64(rpwt))
                            sw.Write((Convert.ToInt64(gpwt) - Convert.ToInt64(rpwt)).ToString() + ",");
                        else
                            sw.Write((Convert.ToInt64(rpwt) - Convert.ToInt64(gpwt)).ToString() + ",");
                    }
                    else
                        sw.Write(",");

                    if (SubtitleClass.totalsub > 0)
                        sw.Write(dt.Rows[i][12].ToString() + ",");
                    if (SubtitleClass.totalsub > 1)
                        sw.Write(dt.Rows[i][13].ToString() + ",");
                    if (SubtitleClass.totalsub > 2)
                        sw.Write(dt.Rows[i][14].ToString() + ",");
                    if (SubtitleClass.totalsub > 3)
                        sw.Write(dt.Rows[i][15].ToString() + ",");
                    if (SubtitleClass.totalsub > 4)
                        sw.Write(dt.Rows[i][16].ToString() + ",");
                    if (SubtitleClass.totalsub > 5)
                        sw.Write(dt.Rows[i][17].ToString() + ",");
                    if (SubtitleClass.totalsub > 6)
                        sw.Write(dt.Rows[i][18].ToString() + ",");
                    if (SubtitleClass.totalsub > 7)
                        sw.Write(dt.Rows[i][19].ToString() + ",");
                    if (SubtitleClass.totalsub > 8)
                        sw.Write(dt.Rows[i][20].ToString() + ",");
                    if (SubtitleClass.totalsub > 9)
                        sw.Write(dt.Rows[i][21].ToString() + ",");

                    // Every row ends with a trailing comma before the newline, matching the header
                    // line.
                    sw.Write("\n");
                    i++;
                }

                // The writer and stream are closed before mailing so the CSV can be opened as an
                // attachment.
                sw.Flush();
                sw.Close();
                sw.Dispose();
                fs.Close();
                fs.Dispose();

                // Appending '- A' gives MailSend a second piece to split off; type 3 attaches only
                // the first piece, the CSV path.
                string AttachImagePath = Rpath + "- A";
                int sendmail = MailSend(EmaiID, "Weighment Report", "Find out enclosed attachment of daily weighment report.", AttachImagePath, 3, emailProvider, SmtpEmailid, SmtpEmailPwd);

                if (sendmail == 1)
                {
                    try
                    {
                        // Lets the window process pending messages before the status update.
                        Application.DoEvents();
                        // Clears the status of the date just sent, so the next CheckReportDate
                        // call picks the next pending row.
                        string r12Query = "UPDATE tbl_emailreportstatus SET status='0' where ddate ='" + dateStr + "'";
                        DBClasses.DBQueryClass.QueryInserUpdate(r12Query);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Deletes every .csv file under __FilePath, subfolders included. Any exception, such as a
        /// null or missing folder or a locked file, ends the sweep silently.
        /// </summary>
        private static void DeleteFile()
        {
            try
            {
                string[] allfiles = Directory.GetFiles(__FilePath, "*.csv", System.IO.SearchOption.AllDirectories);
                foreach (string f2 in allfiles)
                {
                    File.Delete(f2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// When UseMail is Y, posts each record from GetRecordForEmail as form fields to webAddr.
        /// The record is marked emailed when the JSON reply's data.Message equals Success. Every
        /// pass reads row 0. Any exception, from parsing, a missing image, the network or the
        /// reply, skips the record without marking it.
        /// </summary>
        public static void SendEmailRecordThroughApi()
        {
            if (UseMail == "Y")
            {
                DataTable dt = WeighmentClass.GetRecordForEmail();
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        var client = new WebClient();
                        var form = new NameValueCollection();
                        form.Add("NOE", SubtitleClass.totalsub.ToString());
                        // NOIMGN is 6 only when all three cameras are on, and 4 in every other
                        // case.
                        if (CameraClass.UseCam1 == "Y" && CameraClass.UseCam2 == "Y" && CameraClass.UseCam3 == "Y")
                            form.Add("NOIMGN", "6");//no of immages uploading
                        else if (CameraClass.UseCam1 == "Y" && CameraClass.UseCam2 == "Y")
                            form.Add("NOIMGN", "4");//no of immages uploading
                        else
                            form.Add("NOIMGN", "4");//no of immages uploading

                        form.Add("txn_no", dt.Rows[0][0].ToString());
                        // The heavier weight goes out as weight1 with its date and time, and the
                        // lighter as weight2. For example, 12000 in column 2 and 4500 in column 6
                        // gives weight1 12000. Convert.ToInt64 throws on an empty column 6, so a
                        // record with only one weight reaches the catch and is not posted.
                        if (Convert.ToInt64(dt.Rows[0][2].ToString()) > Convert.ToInt64(dt.Rows[0][6].ToString()))
                        {
                            form.Add("weight1", dt.Rows[0][2].ToString());
                            // Parsed with the current culture and resent as yyyy-MM-dd.
                            DateTime d1 = DateTime.Parse(dt.Rows[0][4].ToString());
                            form.Add("date1", d1.ToString("yyyy-MM-dd"));
                            form.Add("time1", dt.Rows[0][5].ToString());
                            if (dt.Rows[0][6].ToString() != "")
                            {
                                form.Add("weight2", dt.Rows[0][6].ToString());
                                DateTime d2 = DateTime.Parse(dt.Rows[0][8].ToString());
                                form.Add("date2", d2.ToString("yyyy-MM-dd"));
                                form.Add("time2", dt.Rows[0][9].ToString());
                            }
                        }
                        else
                        {
                            form.Add("weight2", dt.Rows[0][2].ToString());
                            DateTime d1 = DateTime.Parse(dt.Rows[0][4].ToString());
                            form.Add("date2", d1.ToString("yyyy-MM-dd"));
                            form.Add("time2", dt.Rows[0][5].ToString());
                            if (dt.Rows[0][6].ToString() != "")
                            {
                                form.Add("weight1", dt.Rows[0][6].ToString());
                                DateTime d2 = DateTime.Parse(dt.Rows[0][8].ToString());
                                form.Add("date1", d2.ToString("yyyy-MM-dd"));
                                form.Add("time1", dt.Rows[0][9].ToString());
                            }
                        }

                        // Both charges are summed into one field; for example, 50 and 30 give 80.
                        // Empty columns add nothing.
                        int c = 0;
                        if (dt.Rows[0][10].ToString() != "")
                            c += Convert.ToInt32(dt.Rows[0][10].ToString());
                        if (dt.Rows[0][11].ToString() != "")
                            c += Convert.ToInt32(dt.Rows[0][11].ToString());

                        form.Add("charges", c.ToString());

                        // All ten entries are sent whatever totalsub is, each as label:value.
                        form.Add("entry1", SubtitleClass.Entry1 + ":" + dt.Rows[0][12].ToString());
                        form.Add("entry2", SubtitleClass.Entry2 + ":" + dt.Rows[0][13].ToString());
                        form.Add("entry3", SubtitleClass.Entry3 + ":" + dt.Rows[0][14].ToString());
                        form.Add("entry4", SubtitleClass.Entry4 + ":" + dt.Rows[0][15].ToString());
                        form.Add("entry5", SubtitleClass.Entry5 + ":" + dt.Rows[0][16].ToString());
                        form.Add("entry6", SubtitleClass.Entry6 + ":" + dt.Rows[0][17].ToString());
                        form.Add("entry7", SubtitleClass.Entry7 + ":" + dt.Rows[0][18].ToString());
                        form.Add("entry8", SubtitleClass.Entry8 + ":" + dt.Rows[0][19].ToString());
                        form.Add("entry9", SubtitleClass.Entry9 + ":" + dt.Rows[0][20].ToString());
                        form.Add("entry10", SubtitleClass.Entry10 + ":" + dt.Rows[0][21].ToString());
                        form.Add("emailstatus", "1");

                        // Uses the same batch-folder rule as SendEmailRecord, so record 1234 is
                        // found under WP2/.
                        string ImgPath = CameraClass.ImgPath + "/WP";
                        int reccount = Convert.ToInt32(dt.Rows[0][0].ToString());
                        int iDivValue = 0;
                        iDivValue = reccount / 500;
                        ImgPath = ImgPath + iDivValue.ToString() + "/";
                        // Each enabled camera adds its first- and second-weighment images. Camera
                        // 1 fills image1 and image3, camera 2 fills image2 and image4, and camera
                        // 3 fills image5 and image6.
                        if (CameraClass.UseCam1 == "Y")
                        {
                            string bImage = ImgPath + reccount + "_11.jpg";
                            form.Add("image1", ConvertBase64String(bImage));
                            bImage = ImgPath + reccount + "_21.jpg";
                            form.Add("image3", ConvertBase64String(bImage));
                        }

                        if (CameraClass.UseCam2 == "Y")
                        {
                            string bImage = ImgPath + reccount + "_12.jpg";
                            form.Add("image2", ConvertBase64String(bImage));
                            bImage = ImgPath + reccount + "_22.jpg";
                            form.Add("image4", ConvertBase64String(bImage));
                        }

                        if (CameraClass.UseCam3 == "Y")
                        {
                            string bImage = ImgPath + reccount + "_13.jpg";
                            form.Add("image5", ConvertBase64String(bImage));
                            bImage = ImgPath + reccount + "_23.jpg";
                            form.Add("image6", ConvertBase64String(bImage));
                        }
                        form.Add("hdr1", HeadFootClass.Head1);
                        form.Add("hdr2", HeadFootClass.Head2);
                        form.Add("hdr3", HeadFootClass.Head3);

                        form.Add("mail", EmaiID);

                        // UploadValues sends the collection as a form-encoded POST and returns the
                        // raw reply bytes.
                        var response = client.UploadValues(webAddr, "POST", form);

                        // The reply is decoded as ASCII and parsed as JSON. A reply without a data
                        // object throws at runtime through the dynamic binder, and the catch
                        // absorbs it.
                        var thetext = System.Text.Encoding.ASCII.GetString(response);

                        var results = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(thetext);

                        string r = results.data.Message;
                        if (r == "Success")
                        {
                            WeighmentClass.UpdateEmailStatus(reccount.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
    }
}
