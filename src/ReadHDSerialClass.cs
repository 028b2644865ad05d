/*
 * Looks up the WMI class Win32_PhysicalMedia, takes the first non-null serial number it reports
 * and trims it. It then returns that serial with "-0" and "WB" appended.
 */
using System;
using System.Linq;
using System.Management;

namespace WBM_100.Classes
{
    class ReadHDSerialClass
    {
        public static string ReadHDNo()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"SELECT * FROM Win32_PhysicalMedia");
            int i = 0;
            HardDrive hd = new HardDrive();
            // A null serial stores "None" and the search goes on. The first non-null serial ends
            // the loop, so no later row can overwrite it.
            foreach (ManagementObject wmi_HD in searcher.Get())
            {
                // get the hardware serial no.
                if (wmi_HD["SerialNumber"] == null)
                    hd.SerialNo = "None"; 
                else
                {
                    hd.SerialNo = wmi_HD["SerialNumber"].ToString().Trim();
                    break;
                }
                i++;
            }
            string _hdno = "";
            // _hdno is empty at this point, so the else branch runs. Serial "ABC123" becomes
            // "ABC123-0", and the method returns "ABC123-0WB".
            if (_hdno.Contains('-'))
                _hdno = hd.SerialNo;
            else _hdno = hd.SerialNo + "-0";

            string _lic=LicenseClass.GetLicenseValue(_hdno);
               return _hdno + "WB";
        }
    }
}
