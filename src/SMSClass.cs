/*
 * Keeps SMS settings in static fields, loads them from and saves them to the tbl_sms table through
 * DBQueryClass, and composes and sends a weighment record as a text message. LoadSMSSettinsg fills
 * the fields that UpdateSMSSettings writes back, so changes made through the properties are stored
 * only once the update runs. SMSRecordData fetches a record through WeighmentClass and builds a
 * message with one line per field, using SubtitleClass labels and the SettingsClass charge mode.
 * It hands the message to SendSMS, which URL-encodes it into a GET request issued by
 * MakeWebRequestGET.
 */
using System;
using WBM_100.DBClasses;
using System.Data;
using System.Net;
using System.IO;
namespace WBM_100.Classes
{
    class SMSClass
    {
        /// <summary>
        /// These stay null and 0 until LoadSMSSettinsg or a property setter assigns them.
        /// </summary>
        public static string useSMS = null;
        public static string smsmobileNo = null;
        public static int smsSendType=0;

        public static string UseSMS
        {
            set { SMSClass.useSMS = value; }
            get { return SMSClass.useSMS; }
        }

        public static string SmsmobileNo
        {
            set { SMSClass.smsmobileNo = value; }
            get { return SMSClass.smsmobileNo; }
        }
        public static int SmsSendType
        {
            set { SMSClass.smsSendType = value; }
            get { return SMSClass.smsSendType; }
        }

        /// <summary>
        /// Reads columns 1, 2 and 3 of the first row into the three fields. An empty table leaves
        /// them unchanged, and a non-numeric column 3 throws from Convert.ToInt32 with no catch
        /// here.
        /// </summary>
        public static void LoadSMSSettinsg()
        {
            String Query;
            Query = "SELECT * FROM tbl_sms";
            DataTable myTable = DBQueryClass.GetDataFromTable(Query);
            foreach (DataRow dr in myTable.Rows)
            {
                SMSClass.useSMS = myTable.Rows[0][1].ToString();
                SMSClass.smsmobileNo = myTable.Rows[0][2].ToString();
                SMSClass.smsSendType = Convert.ToInt32(myTable.Rows[0][3].ToString());
               
            }
        }
        /// <summary>
        /// This method Updates SMS Settings
        /// </summary>
        public static string UpdateSMSSettings()
        {
            // Only the row with id 1 is updated, so settings live in that single row. Text values
            // go through EscapeSql first, while the integer send type is written as a quoted
            // literal.
            String Query = "update tbl_sms set useSMS='" + EscapeSql(useSMS) + "',mobileno='"+EscapeSql(smsmobileNo)+"',smstype='"+smsSendType+"' where id='1'";
            // The caller receives whatever status string QueryInserUpdate returns, unchanged.
            string executed = DBQueryClass.QueryInserUpdate(Query);
            return executed;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its SQL literal, for example a'b
        /// becomes a''b, and null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }

      /// <summary>
      /// This method Sends SMS Data To Given MobileNo
      /// </summary>
      /// <param name="RstNO"></param>
      /// <param name="MobileNo"></param>
        public static void SMSRecordData(string RstNO, string MobileNo)
        {
            DataTable myTable;
            int i = 0;
            string charge1, charge2;
            String message="";
            try
            {
                // Every value below is read from the first row of the record fetched for RstNO.
                myTable = WeighmentClass.GetRecordVehTxnNOWise(RstNO, 0);

                foreach (DataRow dr in myTable.Rows)
                {
                    message = "Rst:" + myTable.Rows[0][0].ToString() + "\n";
                    // SubtitleClass.totalsub sets how many subtitle lines are added; indexes past
                    // 4 match no case and add nothing.
                    for (i = 0; i < SubtitleClass.totalsub; i++)
                    {
                        switch(i)
                        {
                            case 0: //sub1
                                // Each label is the first three characters of the subtitle name,
                                // so a name shorter than three characters throws and the outer
                                // catch drops the whole message.
                                message = message + SubtitleClass.Entry1.Substring(0,3) + ":";
                                string Ent1;
                                if (myTable.Rows[0][12].ToString().Length > 12)
                                    Ent1 = myTable.Rows[0][12].ToString().Substring(0, 12);
                                else
                                    Ent1 = myTable.Rows[0][12].ToString();

                                message = message + Ent1 + "\n";
                                break;

                            case 1: //sub2
                                message = message + SubtitleClass.Entry2.Substring(0, 3) + ":";
                                string Ent2;
                                // A value longer than 12 characters is cut to 10 here, for example
                                // a 15-character value keeps its first 10. The first subtitle
                                // keeps 12, and subtitles three to five keep 8.
                                if (myTable.Rows[0][13].ToString().Length > 12)
                                    Ent2 = myTable.Rows[0][13].ToString().Substring(0, 10);
                                else
                                    Ent2 = myTable.Rows[0][13].ToString();

                                message = message +Ent2 + "\n";
                                break;

                            case 2: //sub3
                                message = message + SubtitleClass.Entry3.Substring(0, 3) + ":";
                                string Ent3;
                                if (myTable.Rows[0][14].ToString().Length > 12)
                                    Ent3 = myTable.Rows[0][14].ToString().Substring(0, 8);
                                else
                                    Ent3 = myTable.Rows[0][14].ToString();
                                message = message + Ent3 + "\n";
                                break;

                            case 3://sub4
                                message = message + SubtitleClass.Entry4.Substring(0, 3) + ":";
                                string Ent4;
                                if (myTable.Rows[0][15].ToString().Length > 12)
                                    Ent4 = myTable.Rows[0][15].ToString().Substring(0, 8);
                                else
                                    Ent4 = myTable.Rows[0][15].ToString();
                                message = message + Ent4 + "\n";
                                break;

                            case 4://sub5
                                message = message + SubtitleClass.Entry5.Substring(0, 3) + ":";
                                string Ent5;
                                if (myTable.Rows[0][16].ToString().Length > 12)
                                    Ent5 = myTable.Rows[0][16].ToString().Substring(0, 8);
                                else
                                    Ent5 = myTable.Rows[0][16].ToString();
                                message = message + Ent5 + "\n";
                                break;

                        }
                    }

                    // An empty column 6 means only one weight was taken. Column 1 then decides
                    // whether column 2 is printed as gross (G) or tare (T).
                    if (myTable.Rows[0][1].ToString()=="G" && myTable.Rows[0][6].ToString()=="")
                    {
                        message = message + "G:" + myTable.Rows[0][2].ToString()+" kg\n";
                        // Keeps only the text before the first space of the date value, which
                        // drops any time part; the time comes separately from column 5.
                        string []d= myTable.Rows[0][4].ToString().Split(' ');
                        message = message + "D:" + d[0] + " T:" + myTable.Rows[0][5].ToString() + "\n";

                    }
                    else if (myTable.Rows[0][1].ToString()=="T" && myTable.Rows[0][6].ToString()=="")
                    {
                        message = message + "T:" + myTable.Rows[0][2].ToString() + " kg\n";
                        string []d= myTable.Rows[0][4].ToString().Split(' ');
                        message = message + "D:" + d[0] + " T:" + myTable.Rows[0][5].ToString() + "\n";
                    }
                    else
                    {
                        // This branch prints both weighings, column 2 as gross and column 6 as
                        // tare, each with its own date and time.
                        message = message + "G:" + myTable.Rows[0][2].ToString() + " kg\n";
                        String[] s1 = myTable.Rows[0][4].ToString().Split(' ');
                        message = message + "D:" + s1[0] + " T:" + myTable.Rows[0][5].ToString() + "\n";

                        message = message + "T:" + myTable.Rows[0][6].ToString() + " kg\n";
                        String[] s2 = myTable.Rows[0][8].ToString().Split(' ');
                        message = message + "D:" + s2[0] + " T:" + myTable.Rows[0][9].ToString() + "\n";

                        string net;
                        // Net is the absolute difference of the two weights, so their order does
                        // not matter: 15000 and 5000 give N:10000 either way. Non-numeric text
                        // throws and is caught below.
                        if (Convert.ToInt64(myTable.Rows[0][2].ToString()) > Convert.ToInt64(myTable.Rows[0][6].ToString()))
                            net = (Convert.ToInt64(myTable.Rows[0][2].ToString()) - Convert.ToInt64(myTable.Rows[0][6].ToString())).ToString();
                        else
                            net = (Convert.ToInt64(myTable.Rows[0][6].ToString()) - Convert.ToInt64(myTable.Rows[0][2].ToString())).ToString();

                        message = message + "N:" + net + " kg\n";
                    }

                    if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                    {
                        // An empty charge counts as 0, so only the other charge is sent, for
                        // example "" and "50" give Ch:50.
                        if (myTable.Rows[0][10].ToString() == "") charge1 = "0";
                        else charge1 = myTable.Rows[0][10].ToString();
                        if (myTable.Rows[0][11].ToString() == "") charge2 = "0";
                        else charge2 = myTable.Rows[0][11].ToString();

                        // The two charges are summed as integers, so a decimal charge value makes
                        // Convert.ToInt32 throw and no SMS is sent.
                        message = message + "Ch:" + (Convert.ToInt32(charge1) + Convert.ToInt32(charge2)) + "\n";
                    }
                    // This call sits inside the row loop, after the message for the row is
                    // complete.
                    SendSMS(MobileNo, message);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// This method sends MakesWebRequest with URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        
        public static string MakeWebRequestGET(string url)
        {
            // Stays empty when the request or the read fails, so an empty result cannot be told
            // apart from an empty response body.
            string results="";
            try
            {
                WebRequest req = WebRequest.Create(url);
                // The using blocks close the response and its stream even when reading throws.
                using (WebResponse resp = req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    results = sr.ReadToEnd();
            }
            catch (Exception e)
            {
            }
            finally
            {
            }
            return results;
        }


        /// <summary>
        /// This method sends SMS message To gicen MobileNO
        /// </summary>
        /// <param name="MobileNO"></param>
        /// <param name="Message"></param>
        protected static void SendSMS(string MobileNO,string Message)
        {
            // Both values are percent-encoded so newlines, spaces and symbols in the message
            // survive the query string, and a null becomes an empty parameter.
            string URL = "http://smsapi.24x7sms.com/api_2.0/SendSMS.aspx?APIKEY=YOUR_API_KEY&MobileNo=" + Uri.EscapeDataString(MobileNO ?? "") + "&SenderID=SENDERID&Message=" + Uri.EscapeDataString(Message ?? "") + "&ServiceName=TEMPLATE_BASED";
            // The response text is discarded, so a send gives the caller no delivery status.
            SMSClass.MakeWebRequestGET(URL);
        }
    }
}
