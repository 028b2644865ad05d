namespace WBM_100.Classes
{
    /// <summary>
    /// One physical disk as read by ReadHDSerialClass.
    /// </summary>
    class HardDrive
    {
        string serialNo;

        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; }
        }
    }
}
