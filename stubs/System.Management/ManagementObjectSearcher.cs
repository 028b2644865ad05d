// Stand-in for WMI's ManagementObjectSearcher, which Mono does not implement: it answers
// Win32_PhysicalMedia from Linux, one object per disk under /sys/block.
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// The disks in name order, each with the serial number in its device/serial, or none.
        /// </summary>
        public ManagementObject[] Get()
        {
            if (!query.Contains("Win32_PhysicalMedia") || !Directory.Exists("/sys/block"))
                return new ManagementObject[0];
            return Directory.GetDirectories("/sys/block").OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => new ManagementObject(Path.Combine(d, "device", "serial"))).ToArray();
        }
    }

    public class ManagementObject
    {
        readonly string serialNumber;

        internal ManagementObject(string serialFile)
        {
            string serial = File.Exists(serialFile) ? File.ReadAllText(serialFile).Trim() : "";
            serialNumber = serial == "" ? null : serial;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "SerialNumber" ? serialNumber : null; }
        }
    }
}
