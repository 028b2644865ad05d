/*
 * Prints weighment output on a character printer held in one static LPrinter.
 * PrintTicketFullDotMatrix prints a single-record ticket, and PrintDotMatrixReport prints a
 * multi-row table. Both build the page one Print call at a time between Open and Close, mixing
 * text, space padding and ESC control sequences, and end with a form feed. Records come from
 * WeighmentClass as DataTables read by column position. Headings, footers, subtitle labels and
 * charge settings come from static members of HeadFootClass, SubtitleClass and SettingsClass. The
 * report path zeroes four static totals, adds to them row by row in PrintreportData and prints
 * them in Printreportend, so two prints must not run at once.
 */
using System;
using System.Data;

namespace WBM_100.Classes
{
    class TicketPrintClass
    {
        /// <summary>
        /// One shared printer connection that every method here writes to, so the printed order is
        /// the call order.
        /// </summary>
        private static LPrinter MyPrinter = new LPrinter();
        /// <summary>
        /// Report running totals. Gross and tare sum the weights shown in those columns, net sums
        /// only rows that have both weights, and charge sums the charge column.
        /// PrintDotMatrixReport zeroes them and Printreportend prints them.
        /// </summary>
        static long GrossWt = 0;
        static long Tarewt = 0;
        static long TNetwt = 0;
        static long TotalCharge = 0;
        #region DotMatricPrint
        /// <summary>
        /// Prints one ticket for RstNO: header, transaction number with subtitle fields, the
        /// weights chosen by which weighings exist, optional charges, then footer and signature
        /// line. Only row 0 is read, and the loop breaks after its first pass, so further rows
        /// never print.
        /// </summary>
        public static void PrintTicketFullDotMatrix(string RstNO, int _type)
        {
            // Columns used below: 0 is the transaction number and 1 the weighing flag. Columns 2,
            // 4 and 5 hold the first weight with its date and time, and 6, 8 and 9 the second
            // weight with its date and time. Columns 10 and 11 are charges, and 12 to 21 are
            // subtitle values.
            DataTable dtable = WeighmentClass.GetRecordVehTxnNOWise(RstNO, 0);
            // Spaces printed before each right-hand subtitle field. Entry 1, which shares the
            // transaction number's line, gets four more.
            int tmpspacechar = 5;
            foreach (DataRow row in dtable.Rows)
            {
                // The printer is opened only after the record is fetched. A failed Open returns
                // before anything is printed.
                if (!MyPrinter.Open("Test Page")) return;
                
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("C");
                MyPrinter.Print(((char)0).ToString());
                MyPrinter.Print(((char)4).ToString());
                
                Printheader();
               

                // This 79-dash rule separates sections. It is repeated after the subtitle fields,
                // before the charges and before the footer.
                for (int i = 0; i < 79; i++) MyPrinter.Print("-");

                MyPrinter.Print("\r\n");
                
                MyPrinter.Print("Txn No      :");
                // Only the value sits between ESC ! 40 and ESC ! 0. The label before it and the
                // text after it print in the normal mode, and the weights below use the same
                // pattern.
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)40).ToString());
                // Right-aligns the transaction number in 6 characters, so "42" gets four spaces
                // first. A longer value prints without padding.
                int cnt = dtable.Rows[0][0].ToString().Length;
                for (int i = cnt; i < 6; i++) MyPrinter.Print(" ");
                MyPrinter.Print(dtable.Rows[0][0].ToString());
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)0).ToString());
                // Subtitle fields print in pairs. Entries 2, 4, 6 and 8 open a line on the left
                // with their value padded to 15, and entries 1, 3, 5, 7 and 9 follow on the right
                // and end the line. Entry 1 shares the transaction number's line, and entry 10
                // ends its own line. Entry N reads column N + 11, so entry 1 reads column 12 and
                // entry 10 reads column 21.
                if (SubtitleClass.totalsub > 0)
                {
                    for (int i = 0; i < tmpspacechar+4; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(SubtitleClass.Entry1);
                    cnt = SubtitleClass.Entry1.Length;
                    // Labels are padded to 12 characters so the colons line up. A longer label
                    // prints whole and pushes its value right.
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][12].ToString()+"\r\n");
                }
                if (SubtitleClass.totalsub > 1)
                {
                    MyPrinter.Print(SubtitleClass.Entry2);
                    cnt = SubtitleClass.Entry2.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][13].ToString());
                    cnt = dtable.Rows[0][13].ToString().Length;
                    for (int i = cnt; i < 15; i++) MyPrinter.Print(" ");
                }
                if (SubtitleClass.totalsub > 2)
                {
                    for (int i = 0; i < tmpspacechar; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(SubtitleClass.Entry3);
                    cnt = SubtitleClass.Entry3.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][14].ToString()+"\r\n");
                }
                if (SubtitleClass.totalsub > 3)
                {
                    MyPrinter.Print(SubtitleClass.Entry4);
                    cnt = SubtitleClass.Entry4.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][15].ToString());
                    cnt = dtable.Rows[0][15].ToString().Length;
                    for (int i = cnt; i < 15; i++) MyPrinter.Print(" ");
                }
                if (SubtitleClass.totalsub > 4)
                {
                    for (int i = 0; i < tmpspacechar; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(SubtitleClass.Entry5);
                    cnt = SubtitleClass.Entry5.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][16].ToString()+"\r\n");
                }
                if (SubtitleClass.totalsub > 5)
                {
                    MyPrinter.Print(SubtitleClass.Entry6);
                    cnt = SubtitleClass.Entry6.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][17].ToString());
                    cnt = dtable.Rows[0][17].ToString().Length;
                    for (int i = cnt; i < 15; i++) MyPrinter.Print(" ");
                }
                if (SubtitleClass.totalsub > 6)
                {
                    for (int i = 0; i < tmpspacechar; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(SubtitleClass.Entry7);
                    cnt = SubtitleClass.Entry7.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][18].ToString()+"\r\n");
                }
                if (SubtitleClass.totalsub > 7)
                {
                    MyPrinter.Print(SubtitleClass.Entry8);
                    cnt = SubtitleClass.Entry8.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][19].ToString());
                    cnt = dtable.Rows[0][19].ToString().Length;
                    for (int i = cnt; i < 15; i++) MyPrinter.Print(" ");
                }
                if (SubtitleClass.totalsub > 8)
                {
                    for (int i = 0; i < tmpspacechar; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(SubtitleClass.Entry9);
                    cnt = SubtitleClass.Entry9.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][20].ToString()+"\r\n");
                }
                if (SubtitleClass.totalsub > 9)
                {
                    MyPrinter.Print(SubtitleClass.Entry10);
                    cnt = SubtitleClass.Entry10.Length;
                    for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(": ");
                    MyPrinter.Print(dtable.Rows[0][21].ToString()+"\r\n");
                }
                // Ends a line left open. With totalsub 0 that is the transaction line, and with
                // totalsub 2 it is entry 2's line. With an odd count the last line already ended,
                // so this prints a blank line.
                MyPrinter.Print("\r\n");
                for (int i = 0; i < 79; i++) MyPrinter.Print("-");
                MyPrinter.Print("\r\n");
                
                // With no second weight in column 6, a "G" record prints its column 2 weight only
                // as gross and a "T" record only as tare. Both take the date from column 4 and the
                // time from column 5.
                if (dtable.Rows[0][1].ToString() == "G" && dtable.Rows[0][6].ToString() == "")
                {
                    MyPrinter.Print("GROSS WT :");
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)40).ToString());

                    cnt = dtable.Rows[0][2].ToString().Length;
                    // Weights are right-aligned in 7 characters: "12500" gets two spaces.
                    for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(dtable.Rows[0][2].ToString());
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)0).ToString());
                    MyPrinter.Print(" kg");
                    for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                    MyPrinter.Print("Date :");
                    // Keeps only the text before the first space in column 4, dropping any time
                    // part stored with the date.
                    string[] tmp5 = dtable.Rows[0][4].ToString().Split(' ');
                    MyPrinter.Print(tmp5[0]);

                    for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                    MyPrinter.Print("Time :");
                    MyPrinter.Print(dtable.Rows[0][5].ToString());
                    MyPrinter.Print("\r\n");
                }
                else if (dtable.Rows[0][1].ToString() == "T" && dtable.Rows[0][6].ToString()=="")
                {
                    
                    // Unlike the gross-only branch, a blank line comes before the tare line.
                    MyPrinter.Print("\r\n");
                    MyPrinter.Print("TARE WT  :");
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)40).ToString());
                    cnt = dtable.Rows[0][2].ToString().Length;
                    for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(dtable.Rows[0][2].ToString());
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)0).ToString());
                    MyPrinter.Print(" kg");

                    for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                    MyPrinter.Print("Date :");
                    string[] tmp5 = dtable.Rows[0][4].ToString().Split(' ');
                    MyPrinter.Print(tmp5[0]);

                    for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                    MyPrinter.Print("Time :");
                    MyPrinter.Print(dtable.Rows[0][5].ToString());
                    MyPrinter.Print("\r\n");
                }
                else
                {
                    // Reached when both weights exist, or when the flag is neither "G" nor "T".
                    // Empty weights count as 0, the larger weight prints as gross and the smaller
                    // as tare, and each keeps its own date and time (columns 4 and 5 for column 2,
                    // 8 and 9 for column 6). For example, 12500 and 4500 give gross 12500, tare
                    // 4500 and net 8000. 3000 and 9000 give gross 9000 taken from column 6, tare
                    // 3000 and net 6000.
                    string gw, tw;
                    if (dtable.Rows[0][2].ToString() == "") gw = "0"; else gw = dtable.Rows[0][2].ToString();
                    if (dtable.Rows[0][6].ToString() == "") tw = "0"; else tw = dtable.Rows[0][6].ToString();
                    string Net;
                    // Equal weights take the else branch, with column 6 as gross and a net of 0.
                    if (Convert.ToInt64(gw) > Convert.ToInt64(tw))
                    {
                        MyPrinter.Print("GROSS WT :");
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)40).ToString());
                        cnt = dtable.Rows[0][2].ToString().Length;
                        for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                        MyPrinter.Print(dtable.Rows[0][2].ToString());
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)0).ToString());
                        MyPrinter.Print(" kg");
                        
                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Date :");
                        string[] tmp5 = dtable.Rows[0][4].ToString().Split(' ');
                        MyPrinter.Print(tmp5[0]);

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Time :");
                        MyPrinter.Print(dtable.Rows[0][5].ToString());
                        MyPrinter.Print("\r\n");

                        MyPrinter.Print("TARE WT  :");
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)40).ToString());
                        cnt = dtable.Rows[0][6].ToString().Length;
                        for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                        MyPrinter.Print(dtable.Rows[0][6].ToString());
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)0).ToString());
                        MyPrinter.Print(" kg");

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Date :");
                        string[] tmp6 = dtable.Rows[0][8].ToString().Split(' ');
                        MyPrinter.Print(tmp6[0]);

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Time :");
                        MyPrinter.Print(dtable.Rows[0][9].ToString());
                        // Net is worked out inside each branch because the order of subtraction
                        // depends on which weight is larger, which keeps the result non-negative.
                        Net = (Convert.ToInt64(gw) - Convert.ToInt64(tw)).ToString();
                    }
                    else
                    {
                        MyPrinter.Print("GROSS WT :");
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)40).ToString());
                        cnt = dtable.Rows[0][6].ToString().Length;
                        for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                        MyPrinter.Print(dtable.Rows[0][6].ToString());
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)0).ToString());
                        MyPrinter.Print(" kg");

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Date :");
                        string[] tmp5 = dtable.Rows[0][8].ToString().Split(' ');
                        MyPrinter.Print(tmp5[0]);

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Time :");
                        MyPrinter.Print(dtable.Rows[0][9].ToString());
                        MyPrinter.Print("\r\n");

                        MyPrinter.Print("TARE WT  :");
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)40).ToString());
                        cnt = dtable.Rows[0][2].ToString().Length;
                        for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                        MyPrinter.Print(dtable.Rows[0][2].ToString());
                        MyPrinter.Print(((char)27).ToString());
                        MyPrinter.Print("!");
                        MyPrinter.Print(((char)0).ToString());
                        MyPrinter.Print(" kg");

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Date :");
                        string[] tmp6 = dtable.Rows[0][4].ToString().Split(' ');
                        MyPrinter.Print(tmp6[0]);

                        for (int i = 0; i < 5; i++) MyPrinter.Print(" ");
                        MyPrinter.Print("Time :");
                        MyPrinter.Print(dtable.Rows[0][5].ToString());
                        Net = (Convert.ToInt64(tw) - Convert.ToInt64(gw)).ToString();
                    }
                    // Ends the tare line, since neither branch ends it.
                    MyPrinter.Print("\r\n");

                    MyPrinter.Print("NET WT   :");
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)40).ToString());
                    // Net is right-aligned in 7 like the weights, so "8000" gets three spaces.
                    cnt = Net.Length;
                    for (int i = cnt; i < 7; i++) MyPrinter.Print(" ");
                    MyPrinter.Print(Net);
                    MyPrinter.Print(((char)27).ToString());
                    MyPrinter.Print("!");
                    MyPrinter.Print(((char)0).ToString());
                    MyPrinter.Print(" kg");
                    MyPrinter.Print("\r\n");
                }
                // Charge 1 from column 10 prints for any charge type other than NONE. Charge 2 and
                // the total print only when ChargeType is 2 and a second weight exists. Empty
                // charges count as 0, so 80 and "" total 80, while 80 and 20 total 100.
                if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                {
                    for (int i = 0; i < 79; i++) MyPrinter.Print("-");
                    MyPrinter.Print("\r\n");
                    MyPrinter.Print("Charges1(Rs): ");
                    MyPrinter.Print(dtable.Rows[0][10].ToString() + "/-");
                    MyPrinter.Print("      ");
                   if (SettingsClass.ChargeType == 2)
                   {
                       if (dtable.Rows[0][6].ToString() != "")
                       {
                           MyPrinter.Print("Charges2(Rs): ");
                           MyPrinter.Print(dtable.Rows[0][11].ToString() + "/-");
                           MyPrinter.Print("      ");
                       }
                   }


                   string c1, c2;
                   if (dtable.Rows[0][10].ToString() == "") c1 = "0"; else c1 = dtable.Rows[0][10].ToString();
                   if (dtable.Rows[0][11].ToString() == "") c2 = "0"; else c2 = dtable.Rows[0][11].ToString();
                   if (SettingsClass.ChargeType == 2)
                   {
                       if (dtable.Rows[0][6].ToString() != "")
                       {
                           MyPrinter.Print("Total Charges(Rs):");
                           string totalCharges = (Convert.ToInt32(c1) + Convert.ToInt32(c2)).ToString();
                           MyPrinter.Print(totalCharges + "/-");
                       }
                   }
                   MyPrinter.Print("\r\n");
                }

            // Leaves the loop after the first row, so one ticket prints whatever the row count.
            break;
            }
          
            // The footer and signature line follow the last section. The form feed then ejects the
            // page before the printer is closed.
            for (int i = 0; i < 79; i++) MyPrinter.Print("-");
            MyPrinter.Print("\r\n");
            PrintFooter();
            MyPrinter.Print("Operator's Signature:                                     Party Signature:");
            MyPrinter.Print("\r\n");
            MyPrinter.Print("\r\n");
            MyPrinter.Print("\f");
            MyPrinter.Close();
        }

        /// <summary>
        /// Prints the two footer lines centred over 80 columns, with a blank line before and after.
        /// </summary>
        private static void PrintFooter()
        {
            MyPrinter.Print("\r\n");
            centerAdj(HeadFootClass.Foot1, 80);
            centerAdj(HeadFootClass.Foot2, 80);
            MyPrinter.Print("\r\n");
        }

        /// <summary>
        /// Centres str in a field of len columns by printing half the spare width as spaces,
        /// rounded down, then str and a line break. A 20-character text gets 30 spaces at 80 and 10
        /// spaces at 40. A text longer than len gives a negative count, so it prints flush left.
        /// </summary>
        private static void centerAdj(string str, int len)
        {
            int toAppend;
            toAppend = len - str.Length;
            toAppend = toAppend / 2;
            for (int i = 0; i < toAppend; i++) MyPrinter.Print(" ");
            MyPrinter.Print(str + "\r\n");
        }

        /// <summary>
        /// Prints three heading lines. When Type1 or Type2 is "B", Head1 or Head2 prints inside ESC
        /// ! 40 … ESC ! 0 and is centred over 40 columns instead of 80, to match that mode. Head3
        /// is always centred over 80, and a blank line follows.
        /// </summary>
        private static void Printheader()
        {
            if (HeadFootClass.Type1 == "B")
            {
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)40).ToString());
                centerAdj(HeadFootClass.Head1, 40);
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)0).ToString());
            }
            else
            {
                centerAdj(HeadFootClass.Head1, 80);
            }
            if (HeadFootClass.Type2 == "B")
            {
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)40).ToString());
                centerAdj(HeadFootClass.Head2, 40);
                MyPrinter.Print(((char)27).ToString());
                MyPrinter.Print("!");
                MyPrinter.Print(((char)0).ToString());
            }
            else
            {
                centerAdj(HeadFootClass.Head2, 80);
            }
            centerAdj(HeadFootClass.Head3, 80);

            MyPrinter.Print("\r\n");
        }
        #endregion
        #region DetailDotReport
        /// <summary>
        /// Prints a table of the records that WeighmentClass.GetReportData selects from the four
        /// arguments. Totals are zeroed before any row so an earlier report's sums do not carry
        /// over. The finally block sends the form feed and closes the printer even when printing
        /// the rows throws, for example on a weight that is not a number.
        /// </summary>
        public static void PrintDotMatrixReport(string __strFrom, string __strTO, string entry, int TYPE)
        {
            if (!MyPrinter.Open("Test Page")) return;
            
            GrossWt = 0;
            Tarewt = 0;
            TNetwt = 0;
            TotalCharge = 0;
            try
            {
                Printheader();
                PrintReportheader();
                PrintreportData(__strFrom, __strTO, entry, TYPE);
            }
            finally
            {
                MyPrinter.Print("\f");
                MyPrinter.Close();
            }
        }

        /// <summary>
        /// Switches print modes for the table, then prints the column header between two 137-dash
        /// rules. Only the first four subtitle entries become columns, each label padded to 12 and
        /// followed by "| ". Tot Chg appears only when a charge type is set, matching the charge
        /// cell in PrintreportData.
        /// </summary>
        private static void PrintReportheader()
        {
            MyPrinter.Print(((char)27).ToString());
            MyPrinter.Print("C");
            MyPrinter.Print(((char)0).ToString());
            MyPrinter.Print(((char)18).ToString());
            MyPrinter.Print(((char)27).ToString());
            MyPrinter.Print("U");
            MyPrinter.Print(((char)1).ToString());
            MyPrinter.Print(((char)15).ToString());
            for (int i = 0; i < 137; i++) MyPrinter.Print("-");
            MyPrinter.Print("\r\n");
            MyPrinter.Print("RstNo | ");
            if (SubtitleClass.totalsub > 0)
            {
                MyPrinter.Print(SubtitleClass.Entry1);
                int cnt = SubtitleClass.Entry1.Length;
                for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                MyPrinter.Print("| ");
            }
            if (SubtitleClass.totalsub > 1)
            {
                MyPrinter.Print(SubtitleClass.Entry2);
                int cnt = SubtitleClass.Entry2.Length;
                for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                MyPrinter.Print("| ");
            }
            if (SubtitleClass.totalsub > 2)
            {
                MyPrinter.Print(SubtitleClass.Entry3);
                int cnt = SubtitleClass.Entry3.Length;
                for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                MyPrinter.Print("| ");
            }
            if (SubtitleClass.totalsub > 3)
            {
                MyPrinter.Print(SubtitleClass.Entry4);
                int cnt = SubtitleClass.Entry4.Length;
                for (int i = cnt; i < 12; i++) MyPrinter.Print(" ");
                MyPrinter.Print("| ");
            }
            // The fixed columns follow the order the data rows use: gross and its date, tare and
            // its date, then total charge and net.
            MyPrinter.Print("GrossWT");
            MyPrinter.Print(" | ");
            MyPrinter.Print("   Date   ");
            MyPrinter.Print(" | ");
            MyPrinter.Print("Tare WT");
            MyPrinter.Print(" | ");
            MyPrinter.Print("   Date   ");
            MyPrinter.Print(" | ");
            if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE) 
            {
                MyPrinter.Print("Tot Chg");
                MyPrinter.Print(" | ");
            }
            MyPrinter.Print("Net WT ");
            MyPrinter.Print(" |");
            MyPrinter.Print("\r\n");

            for (int i = 0; i < 137; i++) MyPrinter.Print("-");
            MyPrinter.Print("\r\n");
        }

        /// <summary>
        /// Prints one table line per record, then the totals. The index i follows the foreach
        /// position and is used for every cell read, so i must rise by one per pass. Column 0 is
        /// printed first and then padded on the right to 6 before the separator.
        /// </summary>
        private static void PrintreportData(string __strFrom, string __strTO, string entry, int TYPE)
        {
            DataTable _dtable = WeighmentClass.GetReportData(__strFrom, __strTO, entry, TYPE);
            int i = 0;
            foreach (DataRow row in _dtable.Rows)
            {
                MyPrinter.Print(_dtable.Rows[i][0].ToString());
                int cnt = _dtable.Rows[i][0].ToString().Length;
                for (int j = cnt; j < 6; j++) MyPrinter.Print(" ");
                MyPrinter.Print("| ");

                if (SubtitleClass.totalsub > 0)
                {
                    string strprint;
                    // Values longer than 11 characters are cut to their first 12, so a
                    // 15-character value prints as 12. Shorter values are padded to 12, which
                    // keeps the separators aligned.
                    if (_dtable.Rows[i][12].ToString().Length>11)strprint= _dtable.Rows[i][12].ToString().Substring(0, 12); else strprint =_dtable.Rows[i][12].ToString();
                    MyPrinter.Print(strprint);
                    cnt = strprint.Length;
                    for (int j = cnt; j < 12; j++) MyPrinter.Print(" ");
                    MyPrinter.Print("| ");
                }
                if (SubtitleClass.totalsub > 1)
                {
                    string strprint;
                    if (_dtable.Rows[i][13].ToString().Length > 11) strprint = _dtable.Rows[i][13].ToString().Substring(0, 12); else strprint = _dtable.Rows[i][13].ToString();
                    MyPrinter.Print(strprint);
                    cnt = strprint.Length;
                    for (int j = cnt; j < 12; j++) MyPrinter.Print(" ");
                    MyPrinter.Print("| ");
                }
                if (SubtitleClass.totalsub > 2)
                {
                    string strprint;
                    if (_dtable.Rows[i][14].ToString().Length > 11) strprint = _dtable.Rows[i][14].ToString().Substring(0, 12); else strprint = _dtable.Rows[i][14].ToString();
                    MyPrinter.Print(strprint);
                    cnt = strprint.Length;
                    for (int j = cnt; j < 12; j++) MyPrinter.Print(" ");
                    MyPrinter.Print("| ");
                }
                if (SubtitleClass.totalsub > 3)
                {
                    string strprint;
                    if (_dtable.Rows[i][15].ToString().Length > 11) strprint = _dtable.Rows[i][15].ToString().Substring(0, 12); else strprint = _dtable.Rows[i][15].ToString();
                    MyPrinter.Print(strprint);
                    cnt = strprint.Length;
                    for (int j = cnt; j < 12; j++) MyPrinter.Print(" ");
                    MyPrinter.Print("| ");
                }
                // Gross cell: a "G" record with no second weight shows column 2 with the column 4
                // date. With a second weight, it shows the larger of columns 2 and 6 with that
                // weighing's date (column 4 or 8). Any other record gets 7 and 10 spaces, which
                // keep the weight and date columns blank. The printed weight is added to GrossWt.
                if (_dtable.Rows[i][1].ToString() == "G" && _dtable.Rows[i][6].ToString() == "")
                {
                    cnt = _dtable.Rows[i][2].ToString().Length;
                    for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(_dtable.Rows[i][2].ToString());
                    GrossWt = GrossWt+Convert.ToInt64(_dtable.Rows[i][2].ToString());
                    MyPrinter.Print(" | ");
                    string[] tmp1 = _dtable.Rows[i][4].ToString().Split(' ');
                    MyPrinter.Print(tmp1[0]);
                }
                else if (_dtable.Rows[i][6].ToString() != "")
                {
                    if (Convert.ToInt64(_dtable.Rows[i][2].ToString()) > Convert.ToInt64(_dtable.Rows[i][6].ToString()))
                    {
                        cnt = _dtable.Rows[i][2].ToString().Length;
                        for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                        MyPrinter.Print(_dtable.Rows[i][2].ToString());
                        GrossWt = GrossWt + Convert.ToInt64(_dtable.Rows[i][2].ToString());
                        MyPrinter.Print(" | ");
                        string[] tmp1 = _dtable.Rows[i][4].ToString().Split(' ');
                        MyPrinter.Print(tmp1[0]);
                    }
                    else
                    {
                        cnt = _dtable.Rows[i][6].ToString().Length;
                        for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                        MyPrinter.Print(_dtable.Rows[i][6].ToString());
                        GrossWt = GrossWt + Convert.ToInt64(_dtable.Rows[i][6].ToString());
                        MyPrinter.Print(" | ");
                        string[] tmp1 = _dtable.Rows[i][8].ToString().Split(' ');
                        MyPrinter.Print(tmp1[0]);
                    }
                }
                else
                {
                    for (int j = 0; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(" | ");
                    for (int j = 0; j < 10; j++) MyPrinter.Print(" ");
                 
                }
                MyPrinter.Print(" | ");
                // The tare cell mirrors the gross cell, using the smaller weight and Tarewt. Gross
                // tests > while tare tests <, so equal weights make both cells show column 6 with
                // the column 8 date. For example, 5000 and 5000 print 5000 in both cells and add
                // 5000 to both totals.
                if (_dtable.Rows[i][1].ToString() == "T" && _dtable.Rows[i][6].ToString() == "")
                {
                    cnt = _dtable.Rows[i][2].ToString().Length;
                    for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(_dtable.Rows[i][2].ToString());
                    Tarewt = Tarewt + Convert.ToInt64(_dtable.Rows[i][2].ToString());
                    MyPrinter.Print(" | ");
                    string[] tmp1 = _dtable.Rows[i][4].ToString().Split(' ');
                    MyPrinter.Print(tmp1[0]);

                }
                else if (_dtable.Rows[i][6].ToString() != "")
                {
                    if (Convert.ToInt64(_dtable.Rows[i][2].ToString()) < Convert.ToInt64(_dtable.Rows[i][6].ToString()))
                    {
                        cnt = _dtable.Rows[i][2].ToString().Length;
                        for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                        MyPrinter.Print(_dtable.Rows[i][2].ToString());
                        Tarewt = Tarewt + Convert.ToInt64(_dtable.Rows[i][2].ToString());
                        MyPrinter.Print(" | ");
                        string[] tmp1 = _dtable.Rows[i][4].ToString().Split(' ');
                        MyPrinter.Print(tmp1[0]);
                    }
                    else
                    {
                        cnt = _dtable.Rows[i][6].ToString().Length;
                        for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                        MyPrinter.Print(_dtable.Rows[i][6].ToString());
                        Tarewt = Tarewt + Convert.ToInt64(_dtable.Rows[i][6].ToString());
                        MyPrinter.Print(" | ");
                        string[] tmp1 = _dtable.Rows[i][8].ToString().Split(' ');
                        MyPrinter.Print(tmp1[0]);
                    }
                }
                else
                {
                    for (int j = 0; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(" | ");
                    for (int j = 0; j < 10; j++) MyPrinter.Print(" ");
                    
                }
                MyPrinter.Print(" | ");
                if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
                {
                    // The charge per row is charge 1, plus charge 2 when ChargeType is 2, for
                    // example 100 + 50 = 150. Empty charges count as 0: "100" and "" give 100.
                    int sowrt;
                    string c1 = _dtable.Rows[i][10].ToString() == "" ? "0" : _dtable.Rows[i][10].ToString();
                    string c2 = _dtable.Rows[i][11].ToString() == "" ? "0" : _dtable.Rows[i][11].ToString();
                    if (SettingsClass.ChargeType == 2)
                    {
                        sowrt = Convert.ToInt32(c1) + Convert.ToInt32(c2);
                    }

                    else sowrt = Convert.ToInt32(c1);
                    // The charge is right-aligned in 7 like the weights, and the same value is
                    // added to TotalCharge.
                    cnt = sowrt.ToString().Length;
                    for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(sowrt.ToString());
                    MyPrinter.Print(" | ");
                    TotalCharge = TotalCharge + sowrt;
                }

                    // Net cell: only when both weights are present is their absolute difference
                    // printed and added to TNetwt, so 4500 and 12500 give 8000. Otherwise 7 spaces
                    // keep the column aligned.
                    string w1, w2;
                    if (_dtable.Rows[i][2].ToString() == "") w1 = "0"; else w1 = _dtable.Rows[i][2].ToString();
                    if (_dtable.Rows[i][6].ToString() == "") w2 = "0"; else w2 = _dtable.Rows[i][6].ToString();
                Int64 gw1;
                if (_dtable.Rows[i][2].ToString() != "" && _dtable.Rows[i][6].ToString() != "")
                {
                    gw1 = 0;
                    if (Convert.ToInt64(w1) > Convert.ToInt64(w2)) gw1 = Convert.ToInt64(w1) - Convert.ToInt64(w2);
                    else gw1 = Convert.ToInt64(w2) - Convert.ToInt64(w1);
                    cnt = gw1.ToString().Length;
                    for (int j = cnt; j < 7; j++) MyPrinter.Print(" ");
                    MyPrinter.Print(gw1.ToString());
                    TNetwt = TNetwt + gw1;
                }
                else MyPrinter.Print("       ");
                MyPrinter.Print(" |");
                MyPrinter.Print("\r\n");
                i++;
            }
            // The totals print once, after every row has been added to them.
            Printreportend();
        }

        /// <summary>
        /// Prints the running totals below a closing rule, each right-aligned in 10 after a
        /// 15-character label, so a gross total of 125000 gets four spaces. Total Charges appears
        /// only when a charge type is set, and it has no unit.
        /// </summary>
        private static void Printreportend()
        {
            int cnt = 0;
            MyPrinter.Print("\r\n");
            for (int i = 0; i < 137; i++) MyPrinter.Print("-");
            MyPrinter.Print(((char)18).ToString());
            MyPrinter.Print("\r\n");
            MyPrinter.Print("Total Gross WT:");
            cnt = GrossWt.ToString().Length;
            for (int i = cnt; i < 10; i++) MyPrinter.Print(" ");
            MyPrinter.Print(GrossWt.ToString());
            MyPrinter.Print(" kg");
            MyPrinter.Print("\r\n");
            MyPrinter.Print("Total Tare  WT:");
            cnt = Tarewt.ToString().Length;
            for (int i = cnt; i < 10; i++) MyPrinter.Print(" ");
            MyPrinter.Print(Tarewt.ToString());
            MyPrinter.Print(" kg");
            MyPrinter.Print("\r\n");
            MyPrinter.Print("Total Net   WT:");
            cnt = TNetwt.ToString().Length;
            for (int i = cnt; i < 10; i++) MyPrinter.Print(" ");
            MyPrinter.Print(TNetwt.ToString());
            MyPrinter.Print(" kg");
            MyPrinter.Print("\r\n");
            if (SettingsClass.ChargeType != (int)SettingsClass.eChargeType.NONE)
            {
                MyPrinter.Print("Total Charges :");
                cnt = TotalCharge.ToString().Length;
                for (int i = cnt; i < 10; i++) MyPrinter.Print(" ");
                MyPrinter.Print(TotalCharge.ToString());
                MyPrinter.Print("\r\n");
            }
            // The final rule gets the same control bytes the table header sends before its rules,
            // with char 18 after it, as the first rule here has, so the two rules around the
            // totals print alike.
            MyPrinter.Print(((char)27).ToString());
            MyPrinter.Print("U");
            MyPrinter.Print(((char)1).ToString());
            MyPrinter.Print(((char)15).ToString());
            for (int i = 0; i < 137; i++) MyPrinter.Print("-");
            MyPrinter.Print(((char)18).ToString());
            MyPrinter.Print("\r\n");
        }
        #endregion
    }
}
