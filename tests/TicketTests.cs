/*
 * Drives whole ticket and report runs through App and checks what comes out: raw dot-matrix bytes
 * read back from printer.prn, PDF reports read back with pdftotext, and laser tickets printed
 * through a real print dialog. The dialog is answered by xdotool while the ticket runs on its own
 * thread. Settings are changed with "set" before weighing, and each expected weight is worked out
 * from the two weighings given to "weigh" and "second".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace WBM_100.Tests
{
    public class TicketTests
    {
        const string Esc = "\x1b";
        static readonly string Printer = Path.Combine(App.Dir, "printer.prn");

        public TicketTests()
        {
            App.Fresh();
        }

        static string Printed()
        {
            // ISO-8859-1 maps each byte to one char, so control bytes such as \0 and \x04 come
            // back unchanged and can be matched in the expected strings.
            return Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(Printer));
        }

        static string PdfText(string pdf)
        {
            // "-layout" keeps the table columns on one line each, so the row regexes can match
            // cells separated by \s+; "-" sends the text to standard output.
            return Output("pdftotext", "-layout " + pdf + " -");
        }

        static string Xdotool(string args)
        {
            return Output("xdotool", args);
        }

        /// <summary>
        /// Runs a tool and returns what it printed.
        /// </summary>
        static string Output(string tool, string args)
        {
            var psi = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                // Standard output is read to the end before waiting, so a tool with a lot of
                // output cannot block on a full pipe while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void DotMatrixTicketOfCompleteWeighment()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS", "COAL");
            App.Admin("ticket", "9");
            // Txn 9 does not exist, so no ticket file is written.
            Assert.False(File.Exists(Printer));
            App.Admin("second", "1", "6200", "40");
            App.Admin("ticket", "1");
            string t = Printed();
            Assert.StartsWith(Esc + "C\0\x04", t);
            Assert.EndsWith("Party Signature:\r\n\r\n\f", t);
            // Net is 15000 - 6200 = 8800; each weight is padded to a width of 7 between the two
            // escape sequences.
            foreach (string s in new[] { "ABC COMPANY PVT LTD", "Txn No      :" + Esc + "!(     1" + Esc + "!\0",
                "VEHICEL NO  : MP09AB1234\r\n", "PARTY NAME  : RAM TRADERS", "MATERIAL    : COAL",
                "GROSS WT :" + Esc + "!(  15000" + Esc + "!\0 kg", "TARE WT  :" + Esc + "!(   6200" + Esc + "!\0 kg",
                "NET WT   :" + Esc + "!(   8800" + Esc + "!\0 kg", "Charges1(Rs): 100/-", "THANK YOU, VISIT AGAIN..!" })
                Assert.Contains(s, t);
        }

        [Fact]
        public void TareFirstPrintsHeavierAsGrossAndChargeTypeNoneHidesCharges()
        {
            App.Admin("set", "SettingsClass", "ChargeType", "0");
            // The tare comes first at 6000; the heavier 15000 from the second weighing is printed
            // as gross, above tare, and net is 15000 - 6000 = 9000.
            App.Admin("weigh", "T", "6000", "100", "MP09AB1234");
            App.Admin("second", "1", "15000", "40");
            App.Admin("ticket", "1");
            string t = Printed();
            Assert.Contains("GROSS WT :" + Esc + "!(  15000", t);
            Assert.Contains("TARE WT  :" + Esc + "!(   6000", t);
            Assert.True(t.IndexOf("GROSS WT") < t.IndexOf("TARE WT"));
            Assert.Contains("NET WT   :" + Esc + "!(   9000", t);
            Assert.DoesNotContain("Charges", t);
        }

        [Fact]
        public void DotMatrixReportHoldsRowsAndTotals()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS");
            App.Admin("second", "1", "6200", "40");
            App.Admin("weigh", "T", "5000", "50", "MP09XY0001", "SHYAM");
            App.Admin("report", "txn", "1", "2");
            string t = Printed();
            Assert.Contains("1     | MP09AB1234  | RAM TRADERS |", t);
            Assert.Contains("|   15000 | ", t);
            Assert.Contains("2     | MP09XY0001  | SHYAM       |", t);
            // Only the complete txn 1 adds to gross (15000) and net (8800); the tare total is 6200
            // + 5000 from open txn 2, and charges are 100 + 50, so charge2 is not counted under
            // the default charge type.
            Assert.Contains("Total Gross WT:     15000 kg\r\nTotal Tare  WT:     11200 kg\r\nTotal Net   WT:      8800 kg\r\nTotal Charges :       150\r\n", t);
            File.Delete(Printer);
            // The search "shyam" matches "SHYAM" regardless of case; only open txn 2 is left, so
            // net totals 0.
            App.Admin("report", "txn", "1", "2", "shyam");
            Assert.DoesNotContain("MP09AB1234", Printed());
            Assert.Contains("Total Net   WT:         0 kg", Printed());
            File.Delete(Printer);
            // A month of 13 is refused, and no report file is written.
            Assert.Equal("The records could not be read.\n", App.Admin("report", "date", "2026-13-01", "2026-12-31"));
            Assert.Equal(1, App.ExitCode);
            Assert.False(File.Exists(Printer));
        }

        [Fact]
        public void DotMatrixReportWithTwoChargesCountsAMissingSecondChargeAsZero()
        {
            App.Admin("set", "SettingsClass", "ChargeType", "2");
            App.Admin("set", "SettingsClass", "Tarewmnt", "Y");
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6200", "40");
            App.Admin("weigh", "G", "30000", "10", "OPENVEH");
            App.Admin("tare", "20000", "8000", "25", "TAREVEH");
            App.Admin("report", "txn", "1", "3");
            string t = Printed();
            // With two charges the charge column sums both: 100 + 40 = 140 and net 15000 - 6200 =
            // 8800; open txn 2 shows charge 10 and an empty net cell; tare txn 3 shows 25 and
            // 20000 - 8000 = 12000. The total is 140 + 10 + 25 = 175, so each missing second
            // charge counts as zero.
            Assert.Matches(@"1     \| MP09AB1234 .*\|     140 \|    8800 \|", t);
            Assert.Matches(@"2     \| OPENVEH .*\|      10 \|         \|", t);
            Assert.Matches(@"3     \| TAREVEH .*\|      25 \|   12000 \|", t);
            Assert.Contains("Total Charges :       175\r\n", t);
        }

        [Fact]
        public void PdfReportShowsRowsAndNetTotalFilteredBySearch()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS");
            App.Admin("second", "1", "6200", "40");
            App.Admin("weigh", "G", "20000", "100", "MP09XY0001", "SHYAM");
            App.Admin("second", "2", "8000", "40");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string pdf = Path.Combine(App.Dir, "report.pdf");
            // An empty search string lists both records; net totals 8800 + 12000 = 20800 and
            // charges 140 + 140 = 280.
            Assert.Equal("True\n", App.Admin("report", "date", today, today, "", pdf));
            string text = PdfText(pdf);
            Assert.Matches(@"1\s+MP09AB1234\s+RAM TRADERS\s+15000", text);
            Assert.Matches(@"2\s+MP09XY0001\s+SHYAM\s+20000", text);
            Assert.Matches(@"TOTAL=>\s+20800\s+280", text);
            Assert.Equal("True\n", App.Admin("report", "date", today, today, "ram", pdf));
            text = PdfText(pdf);
            Assert.DoesNotContain("SHYAM", text);
            Assert.Matches(@"TOTAL=>\s+8800\s+140", text);
        }

        [Fact]
        public void LaserTicketPrintsThroughTheDialogToPdf()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6200", "40");
            App.Admin("set", "SettingsClass", "PrinterType", "L");
            string text = LaserTicket();
            Assert.Contains("ABC COMPANY PVT LTD", text);
            Assert.Matches(@"RST NO\s+: 1", text);
            Assert.Matches(@"Gross WT\s+:\s+15000 Kg", text);
            Assert.Matches(@"Net WT\s+:\s+8800 Kg", text);
            // Mono finds no A4 paper size in the stock cups-pdf PPD: such a printer prints on its
            // own default size. A header over 50 characters is printed uncentred.
            App.Admin("set", "HeadFootClass", "Head1", "SHREE GANESH WEIGHBRIDGE AND DHARAM KANTA PRIVATE LIMITED");
            // This creates a cups-pdf queue named LETTER with Letter paper, and PRINTER names it
            // only while the second ticket prints.
            Output("lpadmin", "-p LETTER -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E -o PageSize=Letter");
            Environment.SetEnvironmentVariable("PRINTER", "LETTER");
            text = LaserTicket();
            Environment.SetEnvironmentVariable("PRINTER", null);
            Assert.StartsWith("SHREE GANESH WEIGHBRIDGE", text);
            Assert.Matches(@"RST NO\s+: 1", text);
        }

        /// <summary>
        /// Prints ticket 1, answers the print dialog and returns the text of the PDF that lands.
        /// </summary>
        static string LaserTicket()
        {
            // The folder is emptied first so that the single file found afterwards is this
            // ticket's PDF.
            string pdfs = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(pdfs);
            foreach (string f in Directory.GetFiles(pdfs)) File.Delete(f);
            // The ticket runs on its own thread because App.Admin does not return until the print
            // dialog is answered.
            var ticket = new Thread(() => App.Admin("ticket", "1"));
            ticket.Start();
            string window = "";
            // This polls up to 60 times, sleeping 500 ms after each search (the successful one
            // included), for a visible window whose name is exactly "Print", giving about 30 s.
            for (int i = 0; i < 60 && window == ""; i++, Thread.Sleep(500))
                window = Xdotool("search --onlyvisible --name ^Print$").Trim();
            Xdotool("windowfocus --sync " + window);
            // Return accepts the dialog with its default choices.
            Xdotool("key --window " + window + " Return");
            Assert.True(ticket.Join(60000));
            // The file can show up after the ticket returns; the extra second lets it finish
            // writing before pdftotext reads it, and Single fails if more than one PDF landed.
            for (int i = 0; i < 60 && Directory.GetFiles(pdfs).Length == 0; i++) Thread.Sleep(500);
            Thread.Sleep(1000);
            return PdfText(Directory.GetFiles(pdfs).Single());
        }
    }
}
