/*
 * Holds five permission settings as static strings that the whole process shares. Each one is read
 * and written through a static property with no checks, so every caller sees the last value that
 * was set.
 */
namespace WBM_100.Classes
{
    class PermissionsClass
    {
        /// <summary>
        /// Each backing field stays null until its property is assigned, because nothing here loads
        /// or validates these values.
        /// </summary>
        static string cameraPermission;
        static string smsPermission;
        static string synServerPermission;
        static string emailPermission;
        static string tareWmntPermission;
        public static string CameraPer
        {
            get { return cameraPermission; }
            set { cameraPermission = value; }
        }
        public static string SMSPer
        {
            get { return smsPermission; }
            set { smsPermission = value; }
        }
        public static string synServerPer
        {
            get { return synServerPermission; }
            set { synServerPermission = value; }
        }
        public static string EmailPer
        {
            get { return emailPermission; }
            set { emailPermission = value; }
        }
        public static string TareWmntPer
        {
            get { return tareWmntPermission; }
            set { tareWmntPermission = value; }
        }
    }
}
