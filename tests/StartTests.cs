/*
 * Checks start-up behaviour through App: the default rows the database gets, refusal of a repeated
 * createdb, login followed by loading of print settings, a failed tare read, and refusal of a
 * wrong password.
 */
using System.IO;
using WBM_100.DBClasses;
using Xunit;

namespace WBM_100.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            // xUnit builds a new instance for every fact, so App.Fresh runs before each test here.
            App.Fresh();
        }

        [Fact]
        public void CreatedbMakesTablesWithDefaultRows()
        {
            Assert.Equal("ABC COMPANY PVT LTD", App.Query("SELECT head1 FROM tbl_head_foot").Rows[0][0]);
            Assert.Equal(1, App.Query("SELECT txn_no FROM tbl_txnno WHERE id=1").Rows[0][0]);
            Assert.Equal("Admin", App.Query("SELECT usrtype FROM tbl_user WHERE name='admin'").Rows[0][0]);
            // Running createdb again on a database that already has its tables is reported and
            // exits with code 1.
            Assert.Contains("already exists", App.Run("createdb"));
            Assert.Equal(1, App.ExitCode);
        }

        [Fact]
        public void AdminLogsInAndLoadsSettings()
        {
            Assert.StartsWith("Usage:", App.Admin("nosuch"));
            Assert.Equal(2, App.ExitCode);
            // With no weighments in range, the report still prints the stored header and column
            // heading, which shows the settings were loaded after login.
            App.Admin("report", "txn", "1", "1");
            string printed = File.ReadAllText(Path.Combine(App.Dir, "printer.prn"));
            Assert.Contains("ABC COMPANY PVT LTD", printed);
            Assert.Contains("RstNo | VEHICEL NO  | PARTY NAME  |", printed);
        }

        [Fact]
        public void FailedQueryGivesNoTareAndLeavesNoConnectionOpen()
        {
            Assert.Equal(0, DBQueryClass.GetTareWeight("SELECT nosuch FROM tbl_code1"));
            // ClearDataRecord must still return true straight after the failed read.
            Assert.True(DBQueryClass.ClearDataRecord("DELETE FROM tbl_code1"));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // The command "nosuch" would give a usage message; getting the password message
            // instead shows login is checked before the command is parsed.
            Assert.Equal("Wrong user name or password.\n", App.Run("admin", "wrong", "nosuch"));
            Assert.Equal(1, App.ExitCode);
        }
    }
}
