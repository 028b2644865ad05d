namespace WBM_100.Classes
{
    /// <summary>
    /// The user logged in for this session, set by LoadConfigurationClass.CheckLogin.
    /// </summary>
    class LoginClass
    {
        static string userName;
        static string userType;

        public static string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public static string UserType
        {
            get { return userType; }
            set { userType = value; }
        }
    }
}
