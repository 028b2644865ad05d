/*
 * Keeps the sync-server setting in a static property backed by table tbl_synserver, and uploads
 * pending weighment records to a web API. LoadSynServerSettings reads the setting into synServer,
 * and UpdateSynServerSettings writes it back. UploadDataOnServer posts each record from
 * WeighmentClass.GetRecordForUploadServer as JSON and marks it uploaded when the reply reports
 * success.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WBM_100.DBClasses;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.CSharp;
using RestSharp;

namespace WBM_100.Classes
{
    class SynServerClass
    {
        private static String synServer;
        public static String SynServer { get { return synServer; } set { synServer = value; } }

        public static void LoadSynServerSettings()
        {
            string Query = "SELECT * FROM tbl_synserver";
            DataTable table = DBQueryClass.GetDataFromTable(Query);
            // Each pass reads Rows[0], so the result is always column 1 of the first row. An empty
            // table leaves synServer unchanged.
            foreach (DataRow dtrow in table.Rows)
            {
                synServer = table.Rows[0][1].ToString();
            }
        }

        public static string UpdateSynServerSettings()
        {
            // Single quotes are doubled so the value stays inside the SQL string literal, and a
            // null setting is stored as an empty string. Only the row with id 1 is updated.
            string query = "update tbl_synserver set syn='" + (synServer ?? "").Replace("'", "''") + "' where id='1'";
            string result = DBQueryClass.QueryInserUpdate(query);
            return result;
        }

        public static void UploadDataOnServer()
        {
            // Records are sent one per request, so a failure on one row does not stop the rest of
            // the rows.
            DataTable table = WeighmentClass.GetRecordForUploadServer();
            foreach (DataRow dtrow in table.Rows)
            {
                try
                {
                    // The payload is a Data array holding one object, whose fields follow columns
                    // 0 to 23 of the upload query in order.
                    var httpWebRequest = (HttpWebRequest)WebRequest.Create(@"http://upload.example/api/GRNData");
                    httpWebRequest.ContentType = "application/json";
                    httpWebRequest.Method = "POST";
                    using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        // Each value is written as a JSON string, so a quote or backslash in a
                        // field is escaped. syn carries the location code, not the sync-server
                        // setting.
                        string json = "{\"Data\":[{\"txn_no\":" + JsonConvert.ToString(dtrow[0].ToString().Trim()) + ",\"wtype\":" + JsonConvert.ToString(dtrow[1].ToString().Trim()) + ",\"weight1\":" + JsonConvert.ToString(dtrow[2].ToString().Trim()) + ",\"mchar1\":" + JsonConvert.ToString(dtrow[3].ToString().Trim()) + ",\"date1\":" + JsonConvert.ToString(dtrow[4].ToString().Trim()) + ",\"time1\":" + JsonConvert.ToString(dtrow[5].ToString().Trim()) + ",\"weight2\":" + JsonConvert.ToString(dtrow[6].ToString().Trim()) + ",\"mchar2\":" + JsonConvert.ToString(dtrow[7].ToString().Trim()) + ",\"date2\":" + JsonConvert.ToString(dtrow[8].ToString().Trim()) + ",\"time2\":" + JsonConvert.ToString(dtrow[9].ToString().Trim()) + ",\"charge1\":" + JsonConvert.ToString(dtrow[10].ToString().Trim()) + ",\"charge2\":" + JsonConvert.ToString(dtrow[11].ToString().Trim()) + ",\"entry1\":" + JsonConvert.ToString(dtrow[12].ToString().Trim()) + ",\"entry2\":" + JsonConvert.ToString(dtrow[13].ToString().Trim()) + ",\"entry3\":" + JsonConvert.ToString(dtrow[14].ToString().Trim()) + ",\"entry4\":" + JsonConvert.ToString(dtrow[15].ToString().Trim()) + ",\"entry5\":" + JsonConvert.ToString(dtrow[16].ToString().Trim()) + ",\"entry6\":" + JsonConvert.ToString(dtrow[17].ToString().Trim()) + ",\"entry7\":" + JsonConvert.ToString(dtrow[18].ToString().Trim()) + ",\"entry8\":" + JsonConvert.ToString(dtrow[19].ToString().Trim()) + ",\"entry9\":" + JsonConvert.ToString(dtrow[20].ToString().Trim()) + ",\"entry10\":" + JsonConvert.ToString(dtrow[21].ToString().Trim()) + ",\"usarname\":" + JsonConvert.ToString(dtrow[22].ToString().Trim()) + ",\"username2\":" + JsonConvert.ToString(dtrow[23].ToString().Trim()) + ",\"syn\":" + JsonConvert.ToString(LocationClass.locationCode) + "}]}";
                        streamWriter.Write(json);
                    }

                    // GetResponse throws for an error status, and that exception lands in the
                    // catch below.
                    var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {

                        String result = streamReader.ReadToEnd();
                        // Expects the reply to begin like {"Data":"Success...; seven characters at
                        // offset 9 are compared. A reply shorter than 16 characters throws here
                        // and is treated as a failure.
                        string res = result.Substring(9, 7);
                        if (res == "Success")
                        {
                            // Only a success reply marks the row, by its transaction number. On
                            // any exception, including a failed request or a short reply, the row
                            // is left unmarked and the error is discarded.
                            WeighmentClass.UpdateSynUploadServer(dtrow[0].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }
    }
}
