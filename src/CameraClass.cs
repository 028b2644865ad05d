/*
 * Holds the settings for three cameras and two image locations in static fields. The fields are
 * filled from, and written back to, the appSettings section of the executable's config file.
 * LoadCamSettinsg splits comma-joined entries into the fields. Callers then read or change them
 * through the properties, and UpdateCamSettings joins the current values in the same order and
 * saves them. All state is shared process-wide, so a load must run before the properties hold
 * config values, and changes stay in memory until UpdateCamSettings runs.
 */
using System;
using System.Configuration;

namespace WBM_100.Classes
{
    class CameraClass
    {
        /// <summary>
        /// Each camera has four values: the first field of its ...PERTYPE entry, plus the URL, user
        /// ID and password from its own entry. The same set repeats for cameras 2 and 3.
        /// </summary>
        private static string useCam1;
        private static string cam1Url;
        private static string cam1UsrID;
        private static string cam1Pwd;

        private static string useCam2;
        private static string cam2Url;
        private static string cam2UsrID;
        private static string cam2Pwd;

        private static string useCam3;
        private static string cam3Url;
        private static string cam3UsrID; 
        private static string cam3Pwd;

        /// <summary>
        /// imgPath and imgSave come from the second and first fields of IMGPATH respectively, the
        /// reverse of their declaration order.
        /// </summary>
        private static string imgPath;
        private static string imgSave;
        /// <summary>
        /// Camera type numbers are the second field of each ...PERTYPE entry, parsed as Int32.
        /// </summary>
        private static int cam1Type;
        private static int cam2Type;
        private static int cam3Type;
        /// <summary>
        /// Holds IMAGE_PRINT unsplit, so a comma inside it survives a load and save.
        /// </summary>
        private static string printImage;
        public static int Cam1Type
        {
            get
            {
                return cam1Type;
            }
            set
            {
                cam1Type = value;
            }
        }
        public static int Cam2Type
        {
            get
            {
                return cam2Type;
            }
            set
            {
                cam2Type = value;
            }
        }
        public static int Cam3Type
        {
            get
            {
                return cam3Type;
            }
            set
            {
                cam3Type = value;
            }
        }
        public static string PrintImage
        {
            get
            {
                return printImage;
            }
            set
            {
                printImage = value;
            }
        }

        /// <summary>
        /// These properties only pass values through. Setting one changes shared state for every
        /// reader but writes nothing to the config until UpdateCamSettings runs.
        /// </summary>
        public static string UseCam1
        {
            get
            {
                return useCam1;
            }
            set
            {
                useCam1 = value;
            }
        }

        public static string Cam1Url
        {
            get
            {
                return cam1Url;
            }
            set
            {
                cam1Url = value;
            }
        }

        public static string Cam1UsrID
        {
            get
            {
                return cam1UsrID;
            }
            set
            {
                cam1UsrID = value;
            }
        }

        public static string Cam1Pwd
        {
            get
            {
                return cam1Pwd;
            }
            set
            {
                cam1Pwd = value;
            }
        }

        public static string UseCam2
        {
            get
            {
                return useCam2;
            }
            set
            {
                useCam2 = value;
            }
        }

        public static string Cam2Url
        {
            get
            {
                return cam2Url;
            }
            set
            {
                cam2Url = value;
            }
        }

        public static string Cam2UsrID
        {
            get
            {
                return cam2UsrID;
            }
            set
            {
                cam2UsrID = value;
            }
        }

        public static string Cam2Pwd
        {
            get
            {
                return cam2Pwd;
            }
            set
            {
                cam2Pwd = value;
            }
        }

        public static string UseCam3
        {
            get
            {
                return useCam3;
            }
            set
            {
                useCam3 = value;
            }
        }

        public static string Cam3Url
        {
            get
            {
                return cam3Url;
            }
            set
            {
                cam3Url = value;
            }
        }

        public static string Cam3UsrID
        {
            get
            {
                return cam3UsrID;
            }
            set
            {
                cam3UsrID = value;
            }
        }

        public static string Cam3Pwd
        {
            get
            {
                return cam3Pwd;
            }
            set
            {
                cam3Pwd = value;
            }
        }

        public static string ImgPath
        {
            get
            {
                return imgPath;
            }
            set
            {
                imgPath = value;
            }
        }

        public static string ImgSave
        {
            get
            {
                return imgSave;
            }
            set
            {
                imgSave = value;
            }
        }


        /// <summary>
        /// Reads eight appSettings keys and splits the comma-joined ones by position. For example,
        /// CAM1PERTYPE "A,2" gives UseCam1 "A" and Cam1Type 2, and CAM1 "u,id,pw" fills URL, user
        /// ID and password in that order. Extra fields are ignored. A missing key makes Split throw
        /// NullReferenceException, too few fields throw IndexOutOfRangeException, and a non-numeric
        /// type throws FormatException. Fields set before the throw keep their new values.
        /// </summary>
        public static void LoadCamSettinsg()
        {
            string[] arrCam1 = ConfigurationManager.AppSettings["CAM1PERTYPE"].Split(',');

            useCam1 = arrCam1[0];
            Cam1Type = Convert.ToInt32(arrCam1[1]);


            string[] arrCam1Val = ConfigurationManager.AppSettings["CAM1"].Split(',');
            // Values may not contain commas, since a URL or password with a comma would shift the
            // later fields on the next load.
            cam1Url = arrCam1Val[0];
            cam1UsrID = arrCam1Val[1];
            cam1Pwd = arrCam1Val[2];

            string[] arrCam2 = ConfigurationManager.AppSettings["CAM2PERTYPE"].Split(',');


            useCam2 = arrCam2[0];
            Cam2Type = Convert.ToInt32(arrCam2[1]);

            string[] arrCam2Val = ConfigurationManager.AppSettings["CAM2"].Split(',');

            cam2Url = arrCam2Val[0];
            cam2UsrID = arrCam2Val[1];
            cam2Pwd = arrCam2Val[2];


            string[] arrCam3 = ConfigurationManager.AppSettings["CAM3PERTYPE"].Split(',');
            useCam3 = arrCam3[0];
            Cam3Type = Convert.ToInt32(arrCam3[1]);


            string[] arrCam3Val = ConfigurationManager.AppSettings["CAM3"].Split(',');

            cam3Url = arrCam3Val[0];
            cam3UsrID = arrCam3Val[1];
            cam3Pwd = arrCam3Val[2];


            // Index 0 goes to imgSave and index 1 to imgPath, and UpdateCamSettings writes them
            // back in the same order.
            string[] arrImgPath = ConfigurationManager.AppSettings["IMGPATH"].Split(',');

            imgSave = arrImgPath[0];
            imgPath = arrImgPath[1];
            PrintImage = ConfigurationManager.AppSettings["IMAGE_PRINT"];

        }

        /// <summary>
        /// Opens the executable's own config file, not a per-user one, and writes each key from the
        /// current static fields in the formats LoadCamSettinsg parses. A key absent from the file
        /// makes Settings[...] return null, and the assignment throws after the earlier keys are
        /// already saved. Returns a fixed message, so failures surface only as exceptions.
        /// </summary>
        public static string UpdateCamSettings()
        {
            Configuration appConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // Cam1Type is appended with default int formatting, so the text parses back to the
            // same number on the next load.
            string cam1PerType = useCam1 + "," + Cam1Type;
            string cam1 = cam1Url + "," + cam1UsrID + "," + cam1Pwd;

            appConfig.AppSettings.Settings["CAM1PERTYPE"].Value = cam1PerType;
            // Save with Modified writes only changed settings. Saving after each key means an
            // exception partway through leaves the earlier keys on disk.
            appConfig.Save(ConfigurationSaveMode.Modified);
            appConfig.AppSettings.Settings["CAM1"].Value = cam1;
            appConfig.Save(ConfigurationSaveMode.Modified);

            string cam2PerType = useCam2 + "," + Cam2Type;
            string cam2 = cam2Url + "," + cam2UsrID + "," + cam2Pwd;

            appConfig.AppSettings.Settings["CAM2PERTYPE"].Value = cam2PerType;
            appConfig.Save(ConfigurationSaveMode.Modified);
            appConfig.AppSettings.Settings["CAM2"].Value = cam2;
            appConfig.Save(ConfigurationSaveMode.Modified);

            string cam3PerType = useCam3 + "," + Cam3Type;
            string cam3 = cam3Url + "," + cam3UsrID + "," + cam3Pwd;

            appConfig.AppSettings.Settings["CAM3PERTYPE"].Value = cam3PerType;
            appConfig.Save(ConfigurationSaveMode.Modified);
            appConfig.AppSettings.Settings["CAM3"].Value = cam3;
            appConfig.Save(ConfigurationSaveMode.Modified);



            // This local shadows the imgPath field. The ImgPath property supplies the field's
            // value, rebuilding "save,path" in IMGPATH order.
            string imgPath = imgSave + "," + ImgPath;
            appConfig.AppSettings.Settings["IMGPATH"].Value = imgPath;
            appConfig.Save(ConfigurationSaveMode.Modified);

            appConfig.AppSettings.Settings["IMAGE_PRINT"].Value = PrintImage;
            appConfig.Save(ConfigurationSaveMode.Modified);


            // Without this refresh, ConfigurationManager.AppSettings keeps its cached section, and
            // a later LoadCamSettinsg would read the old values.
            ConfigurationManager.RefreshSection("appSettings");


            return "Save Successfully...!";
        }


    }
 

}
