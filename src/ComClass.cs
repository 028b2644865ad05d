/*
 * Holds one process-wide COM port name in a static field, read and written through the ComName
 * property.
 */
using System;

using System.IO.Ports;
using System.Net.Sockets;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    class ComClass
    {

        static String comName;
        public static String ComName
        {
            set { ComClass.comName = value; }
            get { return ComClass.comName; }
        }
        
    }
}
