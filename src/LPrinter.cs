using System;
using System.Configuration;
using System.IO;

namespace WBM_100.Classes
{
    /// <summary>
    /// Raw printer: writes text byte for byte to the printer port named by PRINTER_PORT in
    /// App.config, such as /dev/usb/lp0. Text printed before Open, or after Close, is dropped.
    /// </summary>
    class LPrinter
    {
        FileStream port;

        /// <summary>
        /// Opens the printer port; false when it cannot be opened.
        /// </summary>
        public bool Open(string docName)
        {
            try
            {
                port = new FileStream(ConfigurationManager.AppSettings["PRINTER_PORT"], FileMode.Append, FileAccess.Write);
                return true;
            }
            catch (Exception)
            {
                port = null;
                return false;
            }
        }

        /// <summary>
        /// Each character is sent as one byte, so ESC/P control characters reach the printer as
        /// they are.
        /// </summary>
        public void Print(string text)
        {
            if (port == null) return;
            foreach (char c in text)
                port.WriteByte((byte)c);
        }

        public void Close()
        {
            if (port == null) return;
            port.Close();
            port = null;
        }
    }
}
