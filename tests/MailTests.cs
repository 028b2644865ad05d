/*
 * Checks the mail command end to end. Each test starts from a fresh database and an emptied inbox,
 * and turns mail and per-ticket mail on. It then builds records with weigh and second, runs mail,
 * and reads both the saved messages and the emailstatus column. A record marked Y is waiting to be
 * mailed and N has been sent, so each test asserts what arrived and what is still queued.
 */
using System;
using System.IO;
using System.Linq;
using WBM_100.DBClasses;
using Xunit;

namespace WBM_100.Tests
{
    /// <summary>
    /// Mail goes through the stand-in SMTP server, which saves each message in a folder of
    /// /tmp/wbm_100_mail.
    /// </summary>
    public class MailTests
    {
        const string Inbox = "/tmp/wbm_100_mail";

        public MailTests()
        {
            App.Fresh();
            // Only the message folders are removed, so Inbox itself must already exist, and each
            // test counts folders from zero.
            foreach (string d in Directory.GetDirectories(Inbox)) Directory.Delete(d, true);
            App.Admin("set", "EmailClass", "UseMail", "Y");
            // EmailTicket is set here so that records weighed later take Y as their emailstatus,
            // since Insert and Second copy EmailClass.EmailTicket into WeighmentClass.EmailStatus.
            App.Admin("set", "EmailClass", "EmailTicket", "Y");
        }

        static string[] Mails()
        {
            return Directory.GetDirectories(Inbox);
        }

        static object Status(int txn)
        {
            return App.Query("SELECT emailstatus FROM tbl_wmntdata WHERE txn_no=" + txn).Rows[0][0];
        }

        [Fact]
        public void CompletedRecordIsMailedAsHtmlOnce()
        {
            App.Admin("set", "EmailClass", "EmailReport", "N");
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS");
            App.Admin("weigh", "G", "16000", "100", "OPEN");
            // Completes record 1 as gross 15000 less 6200, a net of 8800; record 2 stays open with
            // no second weight.
            App.Admin("second", "1", "6200", "40");
            App.Admin("mail");
            string body = File.ReadAllText(Path.Combine(Mails().Single(), "body.html"));
            foreach (string s in new[] { "<font size=\"4\">1</font>", "VEHICEL NO</font></b></td><td>:MP09AB1234",
                "PARTY NAME</font></b></td><td>:RAM TRADERS", ">15000<", ">6200<", "Net Wt :</font></b></td><td align=\"right\"><b><font size=\"6\">8800<" })
                Assert.Contains(s, body);
            Assert.Contains("Content-Type: text/html", File.ReadAllText(Path.Combine(Mails().Single(), "message.eml")));
            // Only the completed record is sent and marked N; the open record keeps Y and produces
            // no mail.
            Assert.Equal("N", Status(1));
            Assert.Equal("Y", Status(2));
            // A second run finds no complete record still marked Y, so the inbox still holds one
            // message.
            App.Admin("mail");
            Assert.Single(Mails());
        }

        [Fact]
        public void ReportOfAnEarlierDayIsMailedAsCsv()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6200", "40");
            App.Admin("weigh", "T", "5000", "100", "MP09XY0001");
            App.Admin("weigh", "G", "9000", "100", "TODAY");
            DateTime yesterday = DateTime.Today.AddDays(-1);
            // Backdates records 1 and 2 to yesterday and marks them sent, so the only mail this
            // run makes is the report.
            DBQueryClass.QueryInserUpdate("UPDATE tbl_wmntdata SET emailstatus='N', date1='" + yesterday.ToString("yyyy-MM-dd") + "' WHERE txn_no<3");
            // A status of 1 queues yesterday's report; the mail run sends it and sets the status
            // to 0.
            DBQueryClass.QueryInserUpdate("INSERT INTO tbl_emailreportstatus(ddate,status) VALUES('" + yesterday.ToString("yyyy-MM-dd") + "',1)");
            App.Admin("mail");
            string csv = File.ReadAllText(Path.Combine(Mails().Single(), "Report_" + yesterday.ToString("yyyyMMdd") + ".csv"));
            string[] rows = csv.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // A header and two rows: record 3, weighed today, is not in yesterday's report.
            Assert.Equal(3, rows.Length);
            Assert.StartsWith("Rst No,Gross WT(Kg),", rows[0]);
            Assert.StartsWith("1,15000,", rows[1]);
            Assert.Contains(",8800,MP09AB1234,", rows[1]);
            // Record 2 was weighed with type T, so its gross columns are empty and 5000 is the
            // fifth field.
            Assert.StartsWith("2,,,,5000,", rows[2]);
            Assert.Equal(0, App.Query("SELECT status FROM tbl_emailreportstatus WHERE ddate='" + yesterday.ToString("yyyy-MM-dd") + "'").Rows[0][0]);
        }

        /// <summary>
        /// Runs mail with the program's clock at the given time of today, through libfaketime.
        /// </summary>
        static void MailAt(string time)
        {
            // The variables are set on this process because the mono process that App.Run starts
            // inherits its environment. FAKETIME with a leading @ starts the program's clock at
            // that time of today, while the monotonic clock is left real.
            Environment.SetEnvironmentVariable("LD_PRELOAD", "/usr/lib/x86_64-linux-gnu/faketime/libfaketime.so.1");
            Environment.SetEnvironmentVariable("FAKETIME", "@" + DateTime.Today.ToString("yyyy-MM-dd") + " " + time);
            Environment.SetEnvironmentVariable("FAKETIME_DONT_FAKE_MONOTONIC", "1");
            App.Admin("mail");
            // Clearing LD_PRELOAD lets later runs see the real clock, even though FAKETIME stays
            // set.
            Environment.SetEnvironmentVariable("LD_PRELOAD", null);
        }

        [Fact]
        public void ReportOfTodayIsHeldBackUntilElevenPm()
        {
            MailAt("12:30:00");
            Assert.Empty(Mails());
            // At 12:30 nothing is sent and today's report row reads 1; at 23:59 the same command
            // sends the report and the row reads 0.
            Assert.Equal(1, App.Query("SELECT status FROM tbl_emailreportstatus WHERE ddate=current_date").Rows[0][0]);
            MailAt("23:59:00");
            Assert.Single(Mails());
            Assert.Equal(0, App.Query("SELECT status FROM tbl_emailreportstatus WHERE ddate=current_date").Rows[0][0]);
        }

        [Fact]
        public void NothingIsSentWithMailOff()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6200", "40");
            App.Admin("set", "EmailClass", "UseMail", "N");
            App.Admin("mail");
            Assert.Empty(Mails());
            // With UseMail off, mail does nothing, so the completed record keeps Y.
            Assert.Equal("Y", Status(1));
        }

        [Fact]
        public void RecordStaysQueuedWhenTheServerRefusesTheLogin()
        {
            App.Admin("set", "EmailClass", "EmailReport", "N");
            // A wrong SMTP password makes the server refuse the login, and the record must stay Y,
            // still queued.
            App.Admin("set", "EmailClass", "SmtpEmailPwd", "wrong");
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6200", "40");
            App.Admin("mail");
            Assert.Empty(Mails());
            Assert.Equal("Y", Status(1));
        }
    }
}
