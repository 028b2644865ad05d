using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    /// <summary>
    /// The start: "createdb" sets up the database; otherwise the user and password come first,
    /// then the command and its arguments.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "createdb")
            {
                string res = CreateDB_Class.CreateDatabae();
                Console.WriteLine(res);
                if (res != "Success") return 1;
                Console.WriteLine(CreateDB_Class.CreateTables());
                return 0;
            }
            if (args.Length < 3) return Usage();
            if (!LoadConfigurationClass.CheckLogin(args[0], args[1]))
            {
                Console.WriteLine("Wrong user name or password.");
                return 1;
            }
            LoadSettings();
            string[] a = args.Skip(3).ToArray();
            int need;
            if (Needs.TryGetValue(args[2], out need) && a.Length < need) return Usage();
            switch (args[2])
            {
                case "weigh": return Weigh(a);
                case "tare": return Tare(a);
                case "second": return Second(a);
                case "edit": return Edit(a);
                case "open": return PrintRecords(WeighmentClass.GetRecordList(a[0], a[1]));
                case "find": return PrintRecords(WeighmentClass.GetRecordVehTxnNOWise(a[1], a[0] == "vehicle" ? 1 : 0));
                case "ticket":
                    if (SettingsClass.PrinterType == "L")
                        LaserPrintingClass.LaserTicketPrint(a[0], 0);
                    else
                        TicketPrintClass.PrintTicketFullDotMatrix(a[0], 0);
                    return 0;
                case "report": return Report(a);
                case "set": return Set(a);
                case "sms":
                    if (SMSClass.UseSMS == "Y")
                        SMSClass.SMSRecordData(a[0], a.Length > 1 ? a[1] : SMSClass.SmsmobileNo);
                    return 0;
                case "machineid":
                    Console.WriteLine(ReadHDSerialClass.ReadHDNo());
                    return 0;
                case "sync":
                    if (SynServerClass.SynServer == "Y")
                        SynServerClass.UploadDataOnServer();
                    return 0;
                case "mail":
                    if (EmailClass.UseMail == "Y")
                    {
                        EmailClass.SendEmailRecord();
                        if (EmailClass.EmailReport == "Y")
                        {
                            EmailClass.SaveDateForReportStatus();
                            EmailClass.SendEmailReport();
                        }
                    }
                    return 0;
                default: return Usage();
            }
        }

        /// <summary>
        /// The arguments that a command takes at the least; with fewer it prints the usage.
        /// </summary>
        static readonly Dictionary<string, int> Needs = new Dictionary<string, int>
        {
            { "weigh", 3 }, { "tare", 3 }, { "second", 3 }, { "edit", 1 }, { "open", 2 },
            { "find", 2 }, { "ticket", 1 }, { "report", 3 }, { "set", 3 }, { "sms", 1 },
        };

        /// <summary>
        /// The settings groups, each saved whole by its class's own Update method.
        /// </summary>
        static readonly Dictionary<string, Func<string>> Groups = new Dictionary<string, Func<string>>
        {
            { "HeadFootClass", HeadFootClass.UpdateHeadFoot },
            { "SettingsClass", SettingsClass.UpdateSettings },
            { "SubtitleClass", SubtitleClass.UpdateSubtitles },
            { "SMSClass", SMSClass.UpdateSMSSettings },
            { "EmailClass", EmailClass.UpdateEmailSettings },
            { "SynServerClass", SynServerClass.UpdateSynServerSettings },
            { "LicenseClass", LicenseClass.UpdatePartyDetails },
            { "CameraClass", CameraClass.UpdateCamSettings },
        };

        /// <summary>
        /// Licence state is not a setting.
        /// </summary>
        static readonly string[] LicenceState = { "LicStatusCheck", "SysLLicKey", "Lickey" };

        /// <summary>
        /// set group name value: sets one property of a settings class and saves its group.
        /// </summary>
        static int Set(string[] a)
        {
            Func<string> update;
            PropertyInfo setting = Groups.TryGetValue(a[0], out update) && !LicenceState.Contains(a[1])
                ? Type.GetType("WBM_100.Classes." + a[0]).GetProperty(a[1], BindingFlags.Public | BindingFlags.Static) : null;
            if (setting == null)
            {
                Console.WriteLine("There is no setting " + a[0] + " " + a[1] + ".");
                return 1;
            }
            object value;
            try { value = Convert.ChangeType(a[2], setting.PropertyType); }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                Console.WriteLine(a[2] + " does not fit the setting " + a[0] + " " + a[1] + ".");
                return 1;
            }
            setting.SetValue(null, value);
            Console.WriteLine(update());
            return 0;
        }

        /// <summary>
        /// report txn|date from to [search] [pdf-file]: a PDF when a file is given, else the
        /// dot-matrix report, which a failed query stops before anything is printed.
        /// </summary>
        static int Report(string[] a)
        {
            int type = a[0] == "txn" ? 0 : 1;
            string search = a.Length > 3 ? a[3] : "";
            if (a.Length > 4)
            {
                bool res = LaserReportPrintingClass.ReportPrintPDF(a[4], a[1], a[2], search, type);
                Console.WriteLine(res);
                return res ? 0 : 1;
            }
            if (WeighmentClass.GetReportData(a[1], a[2], search, type) == null)
            {
                Console.WriteLine("The records could not be read.");
                return 1;
            }
            TicketPrintClass.PrintDotMatrixReport(a[1], a[2], search, type);
            return 0;
        }

        /// <summary>
        /// First weighing: weigh G|T weight charge [entry1 .. entry10].
        /// </summary>
        static int Weigh(string[] a)
        {
            WeighmentClass.WmntType = a[0];
            WeighmentClass.Weight1 = a[1];
            WeighmentClass.Charge1 = a[2];
            return Insert(a, WeighmentClass.InsertRecord);
        }

        /// <summary>
        /// One-pass weighment with a known tare: tare weight tare-weight charge [entry1 .. entry10].
        /// </summary>
        static int Tare(string[] a)
        {
            if (SettingsClass.Tarewmnt != "Y")
            {
                Console.WriteLine("Tare weighment is off.");
                return 1;
            }
            WeighmentClass.WmntType = "G";
            WeighmentClass.Weight1 = a[0];
            WeighmentClass.Weight2 = a[1];
            WeighmentClass.Charge1 = a[2];
            WeighmentClass.Date2 = DateTime.Now.ToString("yyyy-MM-dd");
            WeighmentClass.Time2 = DateTime.Now.ToString("HH:mm:ss");
            return Insert(a, WeighmentClass.InserTaretRecord);
        }

        /// <summary>
        /// Saves a new record dated now under the next ticket number, with the entries from the
        /// fourth argument on; only a saved record moves the counter on.
        /// </summary>
        static int Insert(string[] a, Func<int, byte[], byte[], byte[], string> insert)
        {
            WeighmentClass.Date1 = DateTime.Now.ToString("yyyy-MM-dd");
            WeighmentClass.Time1 = DateTime.Now.ToString("HH:mm:ss");
            SetEntries(a.Skip(3).ToArray(), 1);
            WeighmentClass.EmailStatus = EmailClass.EmailTicket;
            SetTxnClass.GetTxnNo();
            int txn = (int)SetTxnClass.TxnNoValue;
            while (WeighmentClass.CheckTxnExist(txn)) txn++;
            string res = insert(txn, Snapshot(txn, "_11"), Snapshot(txn, "_12"), Snapshot(txn, "_13"));
            Console.WriteLine(res);
            if (res != "Success") return 1;
            SetTxnClass.TxnNoValue = txn + 1;
            SetTxnClass.SetTxnNo();
            Console.WriteLine("Txn No: " + txn);
            return 0;
        }

        /// <summary>
        /// Second weighing of an open weighment: second txn weight charge. The entries stay the
        /// record's own.
        /// </summary>
        static int Second(string[] a)
        {
            int txn;
            DataTable dt = int.TryParse(a[0], out txn) ? WeighmentClass.GetRecordVehTxnNOWise(a[0], 0) : null;
            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][6].ToString() != "")
            {
                Console.WriteLine("Txn No " + a[0] + " is not an open weighment.");
                return 1;
            }
            WeighmentClass.Weight2 = a[1];
            WeighmentClass.Charge2 = a[2];
            WeighmentClass.Date2 = DateTime.Now.ToString("yyyy-MM-dd");
            WeighmentClass.Time2 = DateTime.Now.ToString("HH:mm:ss");
            SetEntries(dt.Rows[0].ItemArray.Skip(12).Take(10).Select(e => e.ToString()).ToArray(), 1);
            WeighmentClass.EmailStatus = EmailClass.EmailTicket;
            string res = WeighmentClass.UpdateRecord(txn, Snapshot(txn, "_21"), Snapshot(txn, "_22"), Snapshot(txn, "_23"));
            Console.WriteLine(res);
            return res == "Success" ? 0 : 1;
        }

        /// <summary>
        /// Changes a saved ticket: edit txn entry2 .. entry10.
        /// </summary>
        static int Edit(string[] a)
        {
            SetEntries(a.Skip(1).ToArray(), 2);
            WeighmentClass.EmailStatus = EmailClass.EmailTicket;
            string res = WeighmentClass.UpdateEditTicket(int.Parse(a[0]));
            Console.WriteLine(res);
            return res == "Success" ? 0 : 1;
        }

        /// <summary>
        /// Sets WeighmentClass's entries from the first one given; those not given are blank.
        /// </summary>
        static void SetEntries(string[] values, int first)
        {
            for (int i = first; i <= 10; i++)
            {
                string value = i - first < values.Length ? values[i - first] : "";
                typeof(WeighmentClass).GetProperty("Entry" + i).SetValue(null, value);
            }
        }

        /// <summary>
        /// The camera snapshot of a weighing, as EmailClass and LaserPrintingClass find it; empty
        /// when there is none.
        /// </summary>
        static byte[] Snapshot(int txn, string suffix)
        {
            string file = CameraClass.ImgPath + "WP" + txn / 500 + "/" + txn + suffix + ".jpg";
            return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        }

        /// <summary>
        /// One line per record: number, type, first weight with its date and time, second weight
        /// with its date and time, charges, entries. A failed query prints a line and gives 1.
        /// </summary>
        static int PrintRecords(DataTable dt)
        {
            if (dt == null)
            {
                Console.WriteLine("The records could not be read.");
                return 1;
            }
            foreach (DataRow dr in dt.Rows)
            {
                Console.WriteLine(dr[0] + " | " + dr[1] + " | " + dr[2] + " " + dr[4].ToString().Split(' ')[0] + " " + dr[5] + " | " +
                    dr[6] + " " + dr[8].ToString().Split(' ')[0] + " " + dr[9] + " | " + dr[10] + " " + dr[11] + " | " +
                    string.Join(", ", dr.ItemArray.Skip(12).Take(10)).TrimEnd(',', ' '));
            }
            return 0;
        }

        static void LoadSettings()
        {
            SettingsClass.LoadSettings();
            HeadFootClass.LoadHeadFoot();
            SubtitleClass.LoadSubtitle();
            SMSClass.LoadSMSSettinsg();
            EmailClass.LoadEmailSettings();
            SynServerClass.LoadSynServerSettings();
            LicenseClass.LoadPartyDetails();
            CameraClass.LoadCamSettinsg();
            LocationClass.LoadLocation();
        }

        static int Usage()
        {
            Console.WriteLine("Usage: WBM_100.exe createdb");
            Console.WriteLine("       WBM_100.exe <user> <password> <command> [arguments]");
            Console.WriteLine("Commands:");
            Console.WriteLine("  weigh <G|T> <weight> <charge> [entry1 .. entry10]");
            Console.WriteLine("  tare <weight> <tare-weight> <charge> [entry1 .. entry10]");
            Console.WriteLine("  second <txn> <weight> <charge>");
            Console.WriteLine("  edit <txn> <entry2> .. <entry10>");
            Console.WriteLine("  open <from-date> <to-date>");
            Console.WriteLine("  find vehicle <entry1> | find txn <number>");
            Console.WriteLine("  ticket <txn>");
            Console.WriteLine("  report <txn|date> <from> <to> [search] [pdf-file]");
            Console.WriteLine("  mail");
            Console.WriteLine("  sms <txn> [mobile]");
            Console.WriteLine("  sync");
            Console.WriteLine("  machineid");
            Console.WriteLine("  set <group> <name> <value>, group: " + string.Join(", ", Groups.Keys));
            return 2;
        }
    }
}
