/*
 * Checks the weighment commands against the rows they leave in tbl_wmntdata and the counter in
 * tbl_txnno. A first weighing ("weigh", or "tare" when tare weighment is on) takes the next free
 * txn number and advances the counter. A second weighing, an edit, open listings, searches,
 * refused input and camera snapshots are then checked by reading rows back with App.Query or
 * comparing the command's printed text.
 */
using System;
using System.Data;
using System.IO;
using WBM_100.DBClasses;
using Xunit;

namespace WBM_100.Tests
{
    public class WeighmentTests
    {
        public WeighmentTests()
        {
            App.Fresh();
        }

        static DataRow Record(int txn)
        {
            // txn is an int, so the concatenated SQL holds only digits and an optional sign.
            return App.Query("SELECT * FROM tbl_wmntdata WHERE txn_no=" + txn).Rows[0];
        }

        [Fact]
        public void FirstThenSecondWeighingMakesOneCompleteRecord()
        {
            Assert.Equal("Success\nTxn No: 1\n", App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS", "COAL"));
            Assert.Equal("Success\n", App.Admin("second", "1", "6200", "40"));
            DataRow r = Record(1);
            // After the second weighing both weights and charges sit on the same row, and syn is
            // 1.
            Assert.Equal(new object[] { 15000, 6200, 100, 40, "MP09AB1234", "RAM TRADERS", "COAL", 1 },
                new[] { r["weight1"], r["weight2"], r["charge1"], r["charge2"], r["entry1"], r["entry2"], r["entry3"], r["syn"] });
            Assert.Equal(2, App.Query("SELECT txn_no FROM tbl_txnno").Rows[0][0]);
            Assert.Equal("Success\nTxn No: 2\n", App.Admin("weigh", "T", "6000", "50", "MP09XY0001"));
        }

        [Fact]
        public void CounterSkipsNumbersInUse()
        {
            // These rows bypass the counter, which stays at 1 while numbers 1 and 2 are already
            // taken.
            DBQueryClass.QueryInserUpdate("INSERT INTO tbl_wmntdata(txn_no,wtype,weight1) VALUES(1,'G',100),(2,'G',200)");
            // The next weighing skips 1 and 2 and takes 3, and the counter moves past it to 4.
            Assert.Equal("Success\nTxn No: 3\n", App.Admin("weigh", "G", "15000", "100", "MP09AB1234"));
            Assert.Equal(4, App.Query("SELECT txn_no FROM tbl_txnno").Rows[0][0]);
        }

        [Fact]
        public void TareWeighingIsCompleteAtOnceWhenOn()
        {
            // While Tarewmnt is off the command is refused and no row is written.
            Assert.Equal("Tare weighment is off.\n", App.Admin("tare", "20000", "7000", "30", "MP09AB1234"));
            Assert.Equal(0, App.Query("SELECT * FROM tbl_wmntdata").Rows.Count);
            App.Admin("set", "SettingsClass", "Tarewmnt", "Y");
            Assert.Equal("Success\nTxn No: 1\n", App.Admin("tare", "20000", "7000", "30", "MP09AB1234"));
            DataRow r = Record(1);
            Assert.Equal(new object[] { 20000, 7000, 1 }, new[] { r["weight1"], r["weight2"], r["syn"] });
            // A tare weighing stores both weights at once, so even a very wide date range lists no
            // open record.
            Assert.Equal("", App.Admin("open", "2000-01-01", "2100-01-01"));
        }

        [Fact]
        public void EditChangesEntriesTwoToTenOnly()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234", "RAM TRADERS", "COAL");
            // The values after the txn number fill entry2 to entry10 in order; the apostrophe in
            // O'NEIL is stored intact, and entry1 and weight1 keep their values.
            Assert.Equal("Success\n", App.Admin("edit", "1", "O'NEIL", "IRON", "", "", "", "", "", "", "LAST"));
            DataRow r = Record(1);
            Assert.Equal(new object[] { "MP09AB1234", "O'NEIL", "IRON", "LAST", 15000 },
                new[] { r["entry1"], r["entry2"], r["entry3"], r["entry10"], r["weight1"] });
        }

        [Fact]
        public void OpenListsOnlyOpenRecordsInTheRange()
        {
            App.Admin("weigh", "G", "15000", "100", "OPEN1");
            App.Admin("weigh", "G", "16000", "100", "DONE");
            App.Admin("second", "2", "6000", "40");
            App.Admin("weigh", "T", "6000", "50", "OLD");
            // Moving txn 3 to an old date puts it outside today's range, and txn 2 is complete, so
            // only txn 1 should be listed.
            DBQueryClass.QueryInserUpdate("UPDATE tbl_wmntdata SET date1='2020-01-01' WHERE txn_no=3");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            string list = App.Admin("open", today, today);
            Assert.StartsWith("1 | G | 15000 " + DateTime.Today.ToString("dd-MM-yyyy"), list);
            Assert.EndsWith(" |    | 100  | OPEN1\n", list);
            // The output ends with a newline, so Split gives one more piece than there are lines;
            // 2 - 1 = 1 line.
            Assert.Equal(1, list.Split('\n').Length - 1);
        }

        [Fact]
        public void OpenWithARefusedDateOrNoDatesGetsAMessage()
        {
            Assert.Equal("The records could not be read.\n", App.Admin("open", "2026-13-01", "2026-12-31"));
            Assert.Equal(1, App.ExitCode);
            Assert.StartsWith("Usage:", App.Admin("open"));
            Assert.Equal(2, App.ExitCode);
        }

        [Fact]
        public void FindListsVehicleNewestFirstAndOneTxn()
        {
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("weigh", "G", "16000", "100", "OTHER");
            App.Admin("weigh", "G", "17000", "100", "MP09AB1234");
            string[] lines = App.Admin("find", "vehicle", "MP09AB1234").Split('\n');
            // The first field of each line is the txn number: 3 before 1 for the same vehicle, and
            // the trailing "" is left after the last newline.
            Assert.Equal(new[] { "3", "1", "" }, Array.ConvertAll(lines, l => l.Split(' ')[0]));
            Assert.StartsWith("2 | G | 16000", App.Admin("find", "txn", "2"));
        }

        [Fact]
        public void SecondOnUnknownOrCompleteNumberIsRefused()
        {
            Assert.Equal("Txn No 7 is not an open weighment.\n", App.Admin("second", "7", "6000", "40"));
            Assert.Equal(1, App.ExitCode);
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            App.Admin("second", "1", "6000", "40");
            Assert.Equal("Txn No 1 is not an open weighment.\n", App.Admin("second", "1", "5000", "40"));
            // The refused second weighing leaves the stored 6000 in place.
            Assert.Equal(6000, Record(1)["weight2"]);
        }

        [Fact]
        public void WeightThatIsNotANumberIsRefusedAndCounterStays()
        {
            // The PostgreSQL error code and message are passed through as the output.
            Assert.Equal("22P02: invalid input syntax for type integer: \"abc\"\n", App.Admin("weigh", "G", "abc", "100", "MP09AB1234"));
            Assert.Equal(0, App.Query("SELECT * FROM tbl_wmntdata").Rows.Count);
            // The failed insert leaves no row, and the counter is not advanced.
            Assert.Equal(1, App.Query("SELECT txn_no FROM tbl_txnno").Rows[0][0]);
        }

        [Fact]
        public void CameraSnapshotIsStoredWithTheRecord()
        {
            App.Admin("set", "CameraClass", "UseCam1", "Y");
            App.Admin("set", "CameraClass", "ImgSave", "Y");
            Directory.CreateDirectory(Path.Combine(App.Dir, "images/WP0"));
            // The snapshot is taken from this file under App.Dir when the weighing is saved.
            File.WriteAllBytes(Path.Combine(App.Dir, "images/WP0/1_11.jpg"), new byte[] { 0xFF, 0xD8, 1, 2 });
            App.Admin("weigh", "G", "15000", "100", "MP09AB1234");
            Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 2 }, Record(1)["image1"]);
            // Only camera 1 is on, so image2 holds an empty byte array rather than null.
            Assert.Equal(new byte[0], Record(1)["image2"]);
        }
    }
}
