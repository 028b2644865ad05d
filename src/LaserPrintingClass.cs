/*
 * Prints one weighbridge ticket for a single transaction number on a laser printer through
 * System.Drawing.Printing. LaserTicketPrint stores the transaction number and type in static
 * fields, lets the user pick a printer and starts the job. The PrintPage handler then reads those
 * fields, queries the record again and draws the whole page. Header lines and subtitle captions
 * come from HeadFootClass and SubtitleClass, and the charge line depends on SettingsClass. Camera
 * images are added when PermissionsClass and CameraClass allow it. Because the handler takes its
 * input from statics, they must be set before Print is called.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using WBM_100.Classes;

namespace WBM_100.Classes
{
    class LaserPrintingClass
    {
        /// <summary>
        /// Set by LaserTicketPrint and read by the PrintPage handler, which has no parameter for
        /// the transaction number; each new call overwrites it.
        /// </summary>
        private static string RSTNO;
        private static int TYPE;
        LPrinter MyPrinter = new LPrinter();

        /// <summary>
        /// Replaced with a new PrintDocument on every call, so the handler attached below is the
        /// only one on each document.
        /// </summary>
        private static PrintDocument pdoc = null;
        /// <summary>
        /// Shows the print dialog and prints only on OK; cancelling prints nothing. The drawing
        /// runs inside pdoc.Print, through pdoc_PrintTicketPage.
        /// </summary>
        public static void LaserTicketPrint(string RstNO, int _type)
        {
            // Both values must be stored before Print runs, because the handler reads them from
            // here rather than taking them as arguments.
            RSTNO = RstNO;
            TYPE = _type;
            PrintDialog pd = new PrintDialog();
            pdoc = new PrintDocument();
            PrinterSettings settings = new PrinterSettings();

            Font font = new Font("Courier New", 15);

            var allPaperSizes = settings.PaperSizes.Cast<PaperSize>();
            // A printer that reports no A4 paper size keeps its own default size.
            var paperSize = allPaperSizes.FirstOrDefault(size => size.Kind == PaperKind.A4);
            if (paperSize != null) pdoc.DefaultPageSettings.PaperSize = paperSize;

            pdoc.PrintPage += new PrintPageEventHandler(pdoc_PrintTicketPage);
            // These settings only shape what the dialog offers. Only the printer name and copy
            // count chosen there are copied to pdoc below, so a chosen page range does not reach
            // the job.
            settings.PrintRange = PrintRange.SomePages;
            pd.AllowSelection = true;
            pd.AllowSomePages = true;
            pd.PrinterSettings = settings;
            if (pd.ShowDialog() == DialogResult.OK)
            {
                // pdoc has its own PrinterSettings, so the dialog's choices must be copied across
                // before printing.
                pdoc.PrinterSettings.PrinterName = pd.PrinterSettings.PrinterName;
                pdoc.PrinterSettings.Copies = pd.PrinterSettings.Copies;
                pdoc.Print();
            }
        }
        /// <summary>
        /// Static, so their values persist between print jobs; each one that is drawn is reassigned
        /// or blanked in the handler first.
        /// </summary>
        private static string Header1, Header2, Header3, _netWt, netWt, date1, date2,time1="",time2="";

        /// <summary>
        /// Draws the ticket for RSTNO and TYPE from the top down. selY grows after each line, and
        /// every y coordinate is selX + selY, so selX acts as a fixed 40-unit top margin. Only one
        /// page is produced because HasMorePages is never set.
        /// </summary>
        private static void pdoc_PrintTicketPage(object sender, PrintPageEventArgs e)
        {
            Graphics gp = e.Graphics;

            Font footFont = new Font("Courier New", 10);
            float height = footFont.GetHeight();
            // pleft is the left edge and colQty the offset of the value column after a caption.
            // LeftRight is the offset of the right half, used for the second subtitle of each
            // pair.
            int pleft = 50;
            int selX = 40;
            int selY = 40;
            int colQty = 140;
            int LeftRight = 400;

            // The loop body runs at most once because of the break at its end, and it reads
            // Rows[0] directly. An empty result draws nothing on the page.
            DataTable gridtable = WeighmentClass.GetRecordVehTxnNOWise(RSTNO,TYPE);
            foreach (DataRow dr in gridtable.Rows)
            { 
            string rule;
            // Holds 64 spaces, more than the largest padding the centring below can ask for.
            string s = "                                                                ";
            if (HeadFootClass.Head1 != "")
            {
                // Centres on a 50-character line, e.g. a 20-character header gets (50-20)/2 = 15
                // leading spaces. A header longer than 50 characters gets none.
                int l=50-HeadFootClass.Head1.Length;
                l=l/2;
                Header1 = s.Substring(0, Math.Max(l, 0)) + HeadFootClass.Head1;
                gp.DrawString(Header1, (new Font("Courier New", 16, FontStyle.Bold)), new SolidBrush(Color.Black), pleft, selX + selY);
                selY = selY + 20;
            }
            if (HeadFootClass.Head2 != "")
            {
                int l = 50 - HeadFootClass.Head2.Length;
                l = l / 2;
                Header2 = s.Substring(0, Math.Max(l, 0)) + HeadFootClass.Head2;
                gp.DrawString(Header2, new Font("Courier New", 16), new SolidBrush(Color.Black), pleft, selX + selY);
                selY = selY + 20;
            }
            if (HeadFootClass.Head3 != "")
            {
                int l = 50 - HeadFootClass.Head3.Length;
                l = l / 2;
                Header3 = s.Substring(0, Math.Max(l, 0)) + HeadFootClass.Head3;
                gp.DrawString(Header3, new Font("Courier New", 16), new SolidBrush(Color.Black), pleft, selX + selY);
                selY = selY + 20;
            }
            // This rule is reused for every separator line on the ticket.
            rule = "--------------------------------------------------------------------------------";
            gp.DrawString(rule, new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY);
            selY = selY + 20;
            //rst
            gp.DrawString("RST NO         ", new Font("Courier New", 12,FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
            // Column 0 holds the transaction number, which also names the image files further
            // down.
            gp.DrawString(": " + gridtable.Rows[0][0].ToString(), new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            selY = selY + 20;
            //subtitle
            if (SubtitleClass.totalsub > 0)
            {
                gp.DrawString(SubtitleClass.Entry1, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][12], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            }
            if (SubtitleClass.totalsub > 1)
            {
                gp.DrawString(SubtitleClass.Entry2, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft+ LeftRight, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][13], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + LeftRight, selX + selY);
                selY = selY + 20;
            }
            if (SubtitleClass.totalsub > 2)
            {
                gp.DrawString(SubtitleClass.Entry3, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][14], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            }
            if (SubtitleClass.totalsub > 3)
            {
                gp.DrawString(SubtitleClass.Entry4, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft + LeftRight, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][15], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + LeftRight, selX + selY);
                selY = selY + 20;
            }
            if (SubtitleClass.totalsub > 4)
            {
                gp.DrawString(SubtitleClass.Entry5, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][16], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            }
            if (SubtitleClass.totalsub > 5)
            {
                gp.DrawString(SubtitleClass.Entry6, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft + LeftRight, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][17], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + LeftRight, selX + selY);
                selY = selY + 20;
            }
            if (SubtitleClass.totalsub > 6)
            {
                gp.DrawString(SubtitleClass.Entry7, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][18], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            }
            if (SubtitleClass.totalsub > 7)
            {
                gp.DrawString(SubtitleClass.Entry8, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft + LeftRight, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][19], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + LeftRight, selX + selY);
                selY = selY + 20;
            }
            if (SubtitleClass.totalsub > 8)
            {
                gp.DrawString(SubtitleClass.Entry9, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][20], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
            }
            if (SubtitleClass.totalsub > 9)
            {
                gp.DrawString(SubtitleClass.Entry10, new Font("Courier New", 12, FontStyle.Bold), new SolidBrush(Color.Black), pleft + LeftRight, selX + selY);
                gp.DrawString(": " + gridtable.Rows[0][21], new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + LeftRight, selX + selY);
            }
            // Closes the last subtitle line whether it is full or half full. With totalsub at 0
            // this leaves a blank 20-unit gap after the RST line.
            selY = selY + 20;
            gp.DrawString(rule, new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY);
            selY = selY + 20;
            //gross
            string[] date, date3;
            string grossWt, tareWt, gross, tare;
            // weighment informations
            if (gridtable.Rows[0][1].ToString() == "G" && gridtable.Rows[0][6].ToString() == "")
            {
                grossWt = gross = gridtable.Rows[0][2].ToString();
                tareWt = "0";
                tare = "";
                date = gridtable.Rows[0][4].ToString().Split(' ');
                date1 = date[0];
                time1 = gridtable.Rows[0][5].ToString();
                time2 = "";
                date2 = "";
            }
            else if (gridtable.Rows[0][1].ToString() == "T" && gridtable.Rows[0][6].ToString() == "")
            {
                tareWt = tare = gridtable.Rows[0][2].ToString();
                date = gridtable.Rows[0][4].ToString().Split(' ');
                grossWt = "0";
                gross = "";
                date2 = date[0];
                time2 = gridtable.Rows[0][5].ToString();
                date1 = "";
                time1 = "";
            }
            else
            {
                // With both weights present, the larger one is gross and the smaller one tare, and
                // each keeps its own date and time: column 2 goes with columns 4 and 5, column 6
                // with columns 8 and 9. For example, 15000 in column 2 and 5000 in column 6 give
                // gross 15000, tare 5000 and net 10000. Equal weights take the else branch and
                // give net 0. Both columns must parse as Int64, or Convert throws.
                if (Convert.ToInt64(gridtable.Rows[0][2].ToString()) > Convert.ToInt64(gridtable.Rows[0][6].ToString()))
                {
                    grossWt = gross = gridtable.Rows[0][2].ToString();
                    tareWt = tare = gridtable.Rows[0][6].ToString();
                    date = gridtable.Rows[0][4].ToString().Split(' ');
                    date1 = date[0];
                    time1 = gridtable.Rows[0][5].ToString();
                    date3 = gridtable.Rows[0][8].ToString().Split(' ');
                    date2 = date3[0];
                    time2 = gridtable.Rows[0][9].ToString();
                    netWt = (Convert.ToInt64(grossWt) - Convert.ToInt64(tareWt)).ToString();
                }
                else
                {
                    grossWt = gross = gridtable.Rows[0][6].ToString();
                    tareWt = tare = gridtable.Rows[0][2].ToString();
                    date=gridtable.Rows[0][8].ToString().Split(' ');
                    date1 = date[0];
                    time1 = gridtable.Rows[0][9].ToString();
                    date3 = gridtable.Rows[0][4].ToString().Split(' ');
                    date2 = date3[0];
                    time2 = gridtable.Rows[0][5].ToString();
                    netWt = (Convert.ToInt64(grossWt) - Convert.ToInt64(tareWt)).ToString();
                }
            }
                string s2 = "          ";
                if (gross != "" || tare != "")
                    _netWt = netWt;
                // When either weight is missing there is no net figure, so netWt is blanked and
                // the Net WT line shows only padding and " Kg".
                if (gross == "" || tare == "")
                    netWt = "";
                // Right-aligns dates to 10 characters and weights to 7 so the monospaced columns
                // line up. For example, a gross of "850" becomes four spaces, "850" and " Kg".
                // Gross and tare get their " Kg" here, while net gets it when drawn.
                if (date1.Length < 10)
                    date1 = s2.Substring(0, 10 - date1.Length) + date1;
                if (date2.Length < 10)
                    date2 = s2.Substring(0, 10 - date2.Length) + date2;
                if (gross.Length < 7)
                    gross = s2.Substring(0, 7 - gross.Length) + gross + " Kg";
                if (tare.Length < 7)
                    tare = s2.Substring(0, 7 - tare.Length) + tare + " Kg";
                if (netWt.Length < 7)
                    netWt = s2.Substring(0, 7 - netWt.Length) + netWt;
                gp.DrawString("Gross WT", new Font("Courier New", 14), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + gross, new Font("Courier New", 20, FontStyle.Bold), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
                // The date and time are drawn on the same line, 200 units to the right of the
                // value column.
                gp.DrawString("   Date:" + date1 + "   Time:" + time1, new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + 200, selX + selY);
                selY = selY + 25;

                gp.DrawString("Tare WT", new Font("Courier New", 14), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + tare, new Font("Courier New", 20, FontStyle.Bold), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
                gp.DrawString("   Date:" + date2 + "   Time:" + time2, new Font("Courier New", 12), new SolidBrush(Color.Black), pleft + colQty + 200, selX + selY);
                selY = selY + 25;

                gp.DrawString("Net WT", new Font("Courier New", 14), new SolidBrush(Color.Black), pleft, selX + selY);
                gp.DrawString(": " + netWt + " Kg", new Font("Courier New", 20, FontStyle.Bold), new SolidBrush(Color.Black), pleft + colQty, selX + selY);
                selY = selY +25;
            rule = "--------------------------------------------------------------------------------";
            gp.DrawString(rule, new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY);
            selY = selY + 20;
            // Charges print only when a charge type is configured; type 2 adds the second charge
            // and a total. An empty charge column counts as 0 in the total, so 50 and empty give a
            // total of 50, while the text shows the raw column values. A non-numeric charge makes
            // Convert.ToInt32 throw.
            if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
            {
                String charge1, charge2, charge, chargeVal;
                if (gridtable.Rows[0][10].ToString() == "")
                    charge1 = "0";
                else
                    charge1 = gridtable.Rows[0][10].ToString();
                if (gridtable.Rows[0][11].ToString() == "")
                    charge2 = "0";
                else
                    charge2 = gridtable.Rows[0][11].ToString();
                chargeVal = (Convert.ToInt32(charge1) + Convert.ToInt32(charge2)).ToString();
                charge = "Charge1:" + gridtable.Rows[0][10].ToString() + "/-";
                if (SettingsClass.ChargeType == 2)
                {
                    charge = charge + "       Charge2:" + gridtable.Rows[0][11].ToString() + "/-  Total Charge:" + chargeVal;
                }
                gp.DrawString(charge, new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY);
                selY = selY + 20;

                gp.DrawString(rule, new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY);
                selY = selY + 20;
            }
            //Print Camera Image on Receipt
            if (PermissionsClass.CameraPer == "Y" && CameraClass.PrintImage == "Y")
            {
                if (CameraClass.UseCam1 == "Y" || CameraClass.UseCam2 == "Y" || CameraClass.UseCam3 == "Y")
                {
                    // Images are grouped in folders of 500 transactions. Number 1234 gives 1234 /
                    // 500 = 2, so the files are read from ImgPath + "WP2/" as 1234_11.jpg to
                    // 1234_23.jpg. The number must parse as Int32.
                    String filePath = CameraClass.ImgPath + "WP";
                    int num = Convert.ToInt32(gridtable.Rows[0][0].ToString());
                    int num2 = 0;
                    num2 = num / 500;
                    filePath = filePath + num2.ToString() + "/";
                    // Suffixes _11 to _13 fill the first row and _21 to _23 the second. Each image
                    // is drawn 240 by 240, with columns 250 apart and rows 280 apart. None of
                    // these draws advance selY.
                    string imgPath = filePath + gridtable.Rows[0][0].ToString() + "_11.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        // The using disposes the Bitmap right after drawing, so the file is not
                        // kept open.
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft, selX + selY, 240, 240);
                    }

                    imgPath = filePath + gridtable.Rows[0][0].ToString() + "_12.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft + 250, selX + selY, 240, 240);
                    }
                    imgPath = filePath + gridtable.Rows[0][0].ToString() + "_13.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft + 500, selX + selY, 240, 240);
                    }

                    imgPath = filePath + gridtable.Rows[0][0].ToString() + "_21.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft, selX + selY + (240 + 40), 240, 240);
                    }

                    imgPath = filePath + gridtable.Rows[0][0].ToString() + "_22.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft + 250, selX + selY + (240 + 40), 240, 240);
                    }
                    imgPath = filePath + gridtable.Rows[0][0].ToString() + "_23.jpg";
                    if (System.IO.File.Exists(imgPath))
                    {
                        using (Bitmap img = new Bitmap(imgPath))
                            gp.DrawImage(img, pleft + 500, selX + selY + (240 + 40), 240, 240);
                    }
                }
            }

            // The offset of 530 clears both image rows (280 + 240 = 520), since selY was not
            // advanced for them. The signature sits at this offset even when no images are
            // printed.
            gp.DrawString("Operator's Signature:", new Font("Courier New", 10), new SolidBrush(Color.Black), pleft, selX + selY+530);
            // Leaves the loop after the first row, so only one ticket is drawn on the page.
            break;
            }
        }
    }
}
