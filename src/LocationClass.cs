using System.Data;
using WBM_100.DBClasses;

namespace WBM_100.Classes
{
    /// <summary>
    /// The location code of this weighbridge, sent with every record uploaded to the server.
    /// </summary>
    class LocationClass
    {
        public static string locationCode;

        /// <summary>
        /// Reads loccode from the first row of tbl_location; an empty table leaves it unchanged.
        /// </summary>
        public static void LoadLocation()
        {
            DataTable dt = DBQueryClass.GetDataFromTable("SELECT loccode FROM tbl_location ORDER BY id");
            foreach (DataRow dr in dt.Rows)
            {
                locationCode = dt.Rows[0][0].ToString();
            }
        }
    }
}
