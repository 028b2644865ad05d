/*
 * Builds a landscape A4 PDF weighment report at the given path: three centred heading lines, then
 * one table with a header row, one row per record returned by WeighmentClass.GetReportData, and a
 * closing totals row. The column count is fixed up front from SubtitleClass.totalsub (capped at
 * five) and SettingsClass.ChargeType. Every row must add exactly that many cells or the table's
 * cells shift out of line. Net weights and charges are summed across rows into running totals that
 * are printed in the last row. Any exception makes the method return false, and true means the
 * document was closed normally.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Data;

namespace WBM_100.Classes
{
    class LaserReportPrintingClass
    {
        /// <summary>
        /// filePath is created or overwritten. __strFrom, __strTO, entry and TYPE are passed
        /// unchanged to GetReportData, and nothing else here reads them.
        /// </summary>
        public static bool ReportPrintPDF(string filePath, string __strFrom, string __strTO, string entry, int TYPE)
        {
            // Running sums over all data rows, printed only in the totals row; they are 64-bit
            // while each row's charge parts are parsed as 32-bit.
            Int64 nTotalNetWt = 0;
            Int64 nTotalCharges = 0; 
            // Declared outside the try so the finally block can close it even when document setup
            // throws.
            FileStream stream = null;
            try
            {
                Document doc = new Document(PageSize.A4.Rotate(), 50f, 50f, 50f, 50f);
                stream = new FileStream(filePath, FileMode.Create);
                PdfWriter writer = PdfWriter.GetInstance(doc, stream);
                doc.Open();

                // One Courier-Bold base font with CP1252 encoding backs every font used: size 20
                // for the title, 10 for the two subheads and 8 for the table.
                BaseFont bfTimes = BaseFont.CreateFont("Courier-Bold", BaseFont.CP1252, false);
                Font times = new Font(bfTimes, 20, Font.NORMAL);
                Paragraph para = new Paragraph(new Chunk(HeadFootClass.Head1, times));
                Font times1 = new Font(bfTimes, 10, Font.NORMAL);
                para.Alignment = Element.ALIGN_CENTER;
                doc.Add(para);
                Paragraph para1 = new Paragraph(new Chunk(HeadFootClass.Head2, times1));
                para1.Alignment = Element.ALIGN_CENTER;
                doc.Add(para1);
                Paragraph para2 = new Paragraph(new Chunk(HeadFootClass.Head3, times1));
                para2.Alignment = Element.ALIGN_CENTER;
                doc.Add(para2);

                // Only five subtitle value columns exist in the report data (indexes 12 to 16), so
                // the count is capped at five. Columns are TR NO, Max subtitles, gross weight and
                // time, tare weight and time, net weight, plus charges when a charge type is set;
                // e.g. totalsub 3 with charges gives 3 + 6 + 1 = 10 columns.
                int Max = SubtitleClass.totalsub;
                if(SubtitleClass.totalsub > 5) Max = 5;
                int nMax = Max + 6;
                if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE) nMax++;
                Table datatable = new Table(nMax);
                datatable.Width = 100;
                datatable.DefaultHorizontalAlignment = Element.ALIGN_LEFT;
                datatable.Spacing = 2;

                Font headerFont = new Font(bfTimes, 8, Font.BOLD);
                Font tableFont = new Font(bfTimes, 8, Font.NORMAL);

                // Runs once and adds the header row, whose cell count must equal nMax.
                for (int j = 0; j < 1 ; j++)
                {

                    datatable.AddCell(new Paragraph(new Chunk("TR NO", headerFont)));
                    if(Max > 0) datatable.AddCell(new Paragraph(new Chunk(SubtitleClass.Entry1, headerFont)));
                    if (Max > 1) datatable.AddCell(new Paragraph(new Chunk(SubtitleClass.Entry2, headerFont)));
                    if (Max > 2) datatable.AddCell(new Paragraph(new Chunk(SubtitleClass.Entry3, headerFont)));
                    if (Max > 3) datatable.AddCell(new Paragraph(new Chunk(SubtitleClass.Entry4, headerFont)));
                    if (Max > 4) datatable.AddCell(new Paragraph(new Chunk(SubtitleClass.Entry5, headerFont)));
                    datatable.AddCell(new Paragraph(new Chunk("GROSS WT", headerFont)));
                    datatable.AddCell(new Paragraph(new Chunk("DATE & TIME", headerFont)));
                    datatable.AddCell(new Paragraph(new Chunk("TARE WT", headerFont)));
                    datatable.AddCell(new Paragraph(new Chunk("DATE & TIME", headerFont)));
                    datatable.AddCell(new Paragraph(new Chunk("NET WT", headerFont)));
                    if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE) datatable.AddCell(new Paragraph(new Chunk("CHARGES", headerFont)));

                }

                DataTable __result = WeighmentClass.GetReportData(__strFrom, __strTO, entry, TYPE);

                // iRow tracks the foreach position; cells are read through __result.Rows[iRow]
                // rather than row, so it must be incremented at the end of every pass.
                int iRow = 0;
                
                foreach (DataRow row in __result.Rows)
                {
                    
                        // Column 0 is the ticket number; columns 12 to 16 hold the subtitle values
                        // in the same order as the Entry1 to Entry5 headers.
                        datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][0].ToString(), tableFont)));
                    if (Max > 0) datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][12].ToString(), tableFont)));
                    if (Max > 1) datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][13].ToString(), tableFont)));
                    if (Max > 2) datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][14].ToString(), tableFont)));
                    if (Max > 3) datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][15].ToString(), tableFont)));
                    if (Max > 4) datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][16].ToString(), tableFont)));
                    String strGddt, strTddt; ;
                    String[] strGdtbuf, strTdtbuf;

                    // Empty weights become "0" only for the numeric comparisons below; the cells
                    // still print the raw column text. Convert.ToInt64 throws on non-numeric text,
                    // which ends the whole report with false.
                    if (__result.Rows[iRow][2].ToString() == "")
                        strGddt = "0";
                    else
                        strGddt = __result.Rows[iRow][2].ToString();

                    if (__result.Rows[iRow][6].ToString() == "")
                        strTddt = "0";
                    else
                        strTddt = __result.Rows[iRow][6].ToString();

                    // Column 2 is the first weighing and column 6 the second, with column 1
                    // marking the first as G or T. With only one weighing, it appears under its
                    // own heading and the other pair shows dashes. With both, the heavier goes
                    // under gross: e.g. 12000 first and 4000 second puts 12000 with date and time
                    // from columns 4 and 5 under gross, and 4000 with columns 8 and 9 under tare.
                    if ((__result.Rows[iRow][1].ToString() == "G") && (__result.Rows[iRow][6].ToString()) == "")
                    {
                        datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][2].ToString(), tableFont)));
                        // Keeps only the text before the first space of the date column, then
                        // appends the time column.
                        strGdtbuf = __result.Rows[iRow][4].ToString().Split(' ');
                        datatable.AddCell(new Paragraph(new Chunk(strGdtbuf[0] + " " + __result.Rows[iRow][5].ToString(), tableFont)));
                    }
                    else if (__result.Rows[iRow][6].ToString() != "")
                    {
                        // Strict comparison: when both weights are equal, the gross pair and the
                        // tare pair both show the second weighing.
                        if (Convert.ToInt64(strGddt) > Convert.ToInt64(strTddt))
                        {
                            datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][2].ToString(), tableFont)));
                            strGdtbuf = __result.Rows[iRow][4].ToString().Split(' ');
                            datatable.AddCell(new Paragraph(new Chunk(strGdtbuf[0] + " " + __result.Rows[iRow][5].ToString(), tableFont)));
                        }
                        else
                        {
                            datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][6].ToString(), tableFont)));
                            strTdtbuf = __result.Rows[iRow][8].ToString().Split(' ');
                            datatable.AddCell(new Paragraph(new Chunk(strTdtbuf[0] + " " + __result.Rows[iRow][9].ToString(), tableFont)));
                        }
                    }
                    else
                    {
                        datatable.AddCell(new Paragraph(new Chunk("--------", tableFont)));
                        datatable.AddCell(new Paragraph(new Chunk("--------", tableFont)));
                    }

                    // Mirrors the gross logic with < so that the lighter of two weighings lands
                    // under tare.
                    if ((__result.Rows[iRow][1].ToString()) == "T" && (__result.Rows[iRow][6].ToString()) == "")
                    {
                        datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][2].ToString(), tableFont)));
                        strGdtbuf = __result.Rows[iRow][4].ToString().Split(' ');
                        datatable.AddCell(new Paragraph(new Chunk(strGdtbuf[0] + " " + __result.Rows[iRow][5].ToString(), tableFont)));
                    }
                    else if (__result.Rows[iRow][6].ToString() != "")
                    {
                        if (Convert.ToInt64(strGddt) < Convert.ToInt64(strTddt))
                        {
                            datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][2].ToString(), tableFont)));
                            strGdtbuf = __result.Rows[iRow][4].ToString().Split(' ');
                            datatable.AddCell(new Paragraph(new Chunk(strGdtbuf[0] + " " + __result.Rows[iRow][5].ToString(), tableFont)));
                        }
                        else
                        {
                            datatable.AddCell(new Paragraph(new Chunk(__result.Rows[iRow][6].ToString(), tableFont)));
                            strTdtbuf = __result.Rows[iRow][8].ToString().Split(' ');
                            datatable.AddCell(new Paragraph(new Chunk(strTdtbuf[0] + " " + __result.Rows[iRow][9].ToString(), tableFont)));
                        }
                    }
                    else
                    {
                        datatable.AddCell(new Paragraph(new Chunk("--------", tableFont)));
                        datatable.AddCell(new Paragraph(new Chunk("--------", tableFont)));
                    }

                    
                    // Net is the absolute difference of the two weighings; e.g. 12000 and 4000
                    // give 8000 whichever came first. A row with a missing weighing prints dashes
                    // and adds nothing to the total.
                    if (__result.Rows[iRow][2].ToString() != "" && __result.Rows[iRow][6].ToString() != "")
                    {
                        Int64 nWeight = 0;
                        if (Convert.ToInt64(strGddt) > Convert.ToInt64(strTddt))
                            nWeight = Convert.ToInt64(strGddt) - Convert.ToInt64(strTddt);
                        else
                            nWeight = Convert.ToInt64(strTddt) - Convert.ToInt64(strGddt);

                        datatable.AddCell(new Paragraph(new Chunk(nWeight.ToString(), tableFont)));
                        nTotalNetWt += nWeight;
                    }
                    else
                        datatable.AddCell(new Paragraph(new Chunk("--------", tableFont)));

                    if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                    {
                        // The row charge is column 10 plus column 11, each treated as 0 when
                        // empty; e.g. 300 and 200 print 500 and add 500 to nTotalCharges.
                        int nRecvAmt = 0, nBalAmt = 0;
                        if (__result.Rows[iRow][10].ToString() == "")
                            nRecvAmt = 0;
                        else
                            nRecvAmt = Convert.ToInt32(__result.Rows[iRow][10].ToString());

                        if (__result.Rows[iRow][11].ToString() == "")
                            nBalAmt = 0;
                        else
                            nBalAmt = Convert.ToInt32(__result.Rows[iRow][11].ToString());

                        datatable.AddCell(new Paragraph(new Chunk((nRecvAmt + nBalAmt).ToString(), tableFont)));
                        nTotalCharges += nRecvAmt + nBalAmt;
                    }

                    iRow++;
                }
                // Totals row: one blank each under TR NO and the subtitle columns, then under
                // gross weight, gross time and tare weight, the label under the tare time column,
                // then the net total and, if enabled, the charges total. This gives Max + 6 cells
                // (plus one with charges), the same as every other row.
                datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 0) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 1) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 2) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 3) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 4) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 5) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 6) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 7) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 8) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                if (Max > 9) datatable.AddCell(new Paragraph(new Chunk("", headerFont)));


                datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                datatable.AddCell(new Paragraph(new Chunk("", headerFont)));
                datatable.AddCell(new Paragraph(new Chunk("TOTAL=>", headerFont)));
                datatable.AddCell(new Paragraph(new Chunk(nTotalNetWt.ToString(), headerFont)));
                if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                    datatable.AddCell(new Paragraph(new Chunk(nTotalCharges.ToString(), headerFont)));
                doc.Add(datatable);

                // Closing the document writes out the PDF; the finally block then closes the
                // stream whether or not an earlier step threw.
                doc.Close();
                return true;
            }
            catch (Exception)
            {
                // Callers learn only success or failure; the exception detail is dropped.
                return false;
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }
    }
}
