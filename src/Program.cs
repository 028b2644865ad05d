using System;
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
            switch (args[2])
            {
                default: return Usage();
            }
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
            return 2;
        }
    }
}
