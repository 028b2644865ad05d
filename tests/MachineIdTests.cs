/*
 * Checks that machineid prints the serial of the first disk, in ordinal name order under
 * /sys/block, that has a nonempty serial file, or None when there is none, followed by a fixed
 * suffix.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace WBM_100.Tests
{
    public class MachineIdTests
    {
        [Fact]
        public void MachineIdIsTheFirstDiskSerial()
        {
            App.Fresh();
            string serial = Directory.GetDirectories("/sys/block").OrderBy(d => d, System.StringComparer.Ordinal)
                .Select(d => Path.Combine(d, "device", "serial")).Where(File.Exists)
                .Select(f => File.ReadAllText(f).Trim()).FirstOrDefault(s => s != "");
            Assert.Equal((serial ?? "None") + "-0WB\n", App.Admin("machineid"));
        }
    }
}
