/*
 * Checks the sms and sync commands. Each test starts from a fresh database and an emptied folder
 * of received requests, with completed record 1 and open record 2. The tests read the files the
 * HTTP server stored and the syn column of tbl_wmntdata.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WBM_100.Tests
{
    /// <summary>
    /// The SMS gateway and the upload server are the stand-in HTTP server, which stores what it
    /// gets under /tmp/wbm_100_http.
    /// </summary>
    public class SmsSyncTests
    {
        const string Received = "/tmp/wbm_100_http";

        public SmsSyncTests()
        {
            App.Fresh();
            if (Directory.Exists(Received)) Directory.Delete(Received, true);
            // Record 1 gets entry1 and entry2 and completes at a net of 8800 with charges 100 and
            // 40; record 2 stays open.
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS");
            App.Admin("second", "1", "6200", "40");
            App.Admin("weigh", "G", "16000", "100", "OPEN");
        }

        static object Syn(int txn)
        {
            return App.Query("SELECT syn FROM tbl_wmntdata WHERE txn_no=" + txn).Rows[0][0];
        }

        [Fact]
        public void SmsOfCompletedRecordReachesTheGivenNumber()
        {
            App.Admin("set", "SMSClass", "UseSMS", "Y");
            // The number given on the command line is used instead of SMSClass.SmsmobileNo, and
            // the message is filed under that number.
            App.Admin("sms", "1", "5550123456");
            string[] sent = Directory.GetFiles(Path.Combine(Received, "sms", "5550123456"));
            string message = File.ReadAllText(Assert.Single(sent));
            Assert.StartsWith("Rst:1\nVEH:MP09AB1234\nPAR:RAM TRADERS\nMAT:\n", message);
            Assert.Contains("G:15000 kg\n", message);
            Assert.Contains("T:6200 kg\n", message);
            // Ch:140 is the sum of the two charges, 100 and 40, and N is 15000 less 6200.
            Assert.EndsWith("N:8800 kg\nCh:140\n", message);
        }

        [Fact]
        public void NoSmsWithSmsOff()
        {
            // UseSMS is not switched on here, so sms does nothing and no sms folder is made.
            App.Admin("sms", "1", "5550123456");
            Assert.False(Directory.Exists(Path.Combine(Received, "sms")));
        }

        [Fact]
        public void SyncUploadsCompletedRecordOnceWithLocationCode()
        {
            App.Admin("set", "SynServerClass", "SynServer", "Y");
            App.Admin("sync");
            string upload = Path.Combine(Received, "upload");
            JObject record = JObject.Parse(File.ReadAllText(Path.Combine(upload, "1.json")));
            Assert.Equal("15000", record["weight1"]);
            Assert.Equal("6200", record["weight2"]);
            Assert.Equal("RAM TRADERS", record["entry2"]);
            // The syn field carries the location code that LocationClass reads from tbl_location,
            // while the record's own syn column becomes 0 after the upload.
            Assert.Equal("001", record["syn"]);
            Assert.Equal(0, Syn(1));
            File.Delete(Path.Combine(upload, "1.json"));
            // The second run uploads nothing, because record 1 was already sent and record 2 is
            // still open; record 2's syn column also reads 0.
            App.Admin("sync");
            Assert.Empty(Directory.GetFiles(upload));
            Assert.Equal(0, Syn(2));
        }

        [Fact]
        public void RecordWithAQuoteOrBackslashIsUploadedAsItIs()
        {
            App.Admin("set", "SynServerClass", "SynServer", "Y");
            // edit sets entries from entry2 on, so the quote goes to entry2 and the backslash to
            // entry3.
            App.Admin("edit", "1", "SAY \"HI\"", "C:\\COAL");
            App.Admin("sync");
            // JObject.Parse succeeds only if the upload escaped the quote and the backslash, and
            // both values must come back unchanged.
            JObject record = JObject.Parse(File.ReadAllText(Path.Combine(Received, "upload", "1.json")));
            Assert.Equal("SAY \"HI\"", record["entry2"]);
            Assert.Equal("C:\\COAL", record["entry3"]);
            Assert.Equal(0, Syn(1));
        }
    }
}
