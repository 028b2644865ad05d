/*
 * Checks the set command. Each test starts from a fresh database, saves settings through the
 * program, then reads the table or the copied config file directly. This tests both the save and
 * the values that each group's Update writes.
 */
using System.IO;
using Xunit;

namespace WBM_100.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            App.Fresh();
        }

        static object Column(string sql)
        {
            return App.Query(sql).Rows[0][0];
        }

        [Fact]
        public void HeaderWithQuoteIsSavedAndLoadedByTheNextRun()
        {
            // The apostrophe must survive the save. Head1 and Foot1 are set in separate runs, so
            // Foot1's save also rewrites Head1 from what that run loaded.
            Assert.Equal("Success\n", App.Admin("set", "HeadFootClass", "Head1", "O'NEIL WEIGHBRIDGE"));
            Assert.Equal("Success\n", App.Admin("set", "HeadFootClass", "Foot1", "BYE"));
            Assert.Equal("O'NEIL WEIGHBRIDGE", Column("SELECT head1 FROM tbl_head_foot"));
            Assert.Equal("BYE", Column("SELECT foot1 FROM tbl_head_foot"));
            // Head2 was never set, so it keeps the value createdb gave it even though the whole
            // group is written each time.
            Assert.Equal("XXXXXXXXXXXXXX INDORE(M.P.)", Column("SELECT head2 FROM tbl_head_foot"));
        }

        [Fact]
        public void IntegerSettingIsSavedAndReadBack()
        {
            Assert.Equal("Success\n", App.Admin("set", "SettingsClass", "ChargeType", "2"));
            Assert.Equal("Success\n", App.Admin("set", "SettingsClass", "PrinterType", "L"));
            // Convert.ChangeType cannot make an int of abc, so the FormatException gives this
            // message and exit code 1, and the stored 2 stays.
            Assert.Equal("abc does not fit the setting SettingsClass ChargeType.\n", App.Admin("set", "SettingsClass", "ChargeType", "abc"));
            Assert.Equal(1, App.ExitCode);
            Assert.Equal(2, Column("SELECT charge_type FROM tbl_settings"));
            Assert.Equal("L", Column("SELECT printer_type FROM tbl_settings"));
        }

        [Fact]
        public void CameraSettingIsReadBackByTheNextRun()
        {
            // CameraClass's Update writes the program's config file, not a table, and answers with
            // its own message rather than Success.
            Assert.Equal("Save Successfully...!\n", App.Admin("set", "CameraClass", "Cam1Type", "2"));
            Assert.Equal("Save Successfully...!\n", App.Admin("set", "CameraClass", "UseCam1", "Y"));
            string config = File.ReadAllText(Path.Combine(App.Dir, "WBM_100.exe.config"));
            // UseCam1 and Cam1Type are stored together under one key as Y,2, and CAM1 keeps the
            // value already in the config.
            Assert.Contains("key=\"CAM1PERTYPE\" value=\"Y,2\"", config);
            Assert.Contains("key=\"CAM1\" value=\"http://localhost/cam1,admin,admin\"", config);
        }

        [Fact]
        public void UnknownGroupNameOrLicenceStateChangesNothing()
        {
            // Nosuch is no public static property, Lickey is licence state, and LoginClass is not
            // a group, so each is refused before anything is saved.
            Assert.Equal("There is no setting SettingsClass Nosuch.\n", App.Admin("set", "SettingsClass", "Nosuch", "1"));
            Assert.Equal(1, App.ExitCode);
            Assert.Equal("There is no setting LicenseClass Lickey.\n", App.Admin("set", "LicenseClass", "Lickey", "KEY"));
            Assert.Equal("There is no setting LoginClass UserType.\n", App.Admin("set", "LoginClass", "UserType", "Admin"));
            Assert.Equal("", Column("SELECT lickey FROM tbl_partydetails"));
        }
    }
}
