/*
 * Decides whether a hardware ID belongs to a known device and which controller library should
 * serve it, and looks up model details, all from a JSON document stored in a SQLite file beside
 * the executable. Before the lookup, Check may refresh that file: when the file is old enough and
 * the machine is online, DownLoadDB fetches a copy to a temporary path, and that copy then
 * overwrites the local file. Check sends PCI IDs to the VGA lookup and HID IDs to the peripheral
 * lookup. The two model-info methods read the same "devicelist" table directly, using an
 * upper-cased, underscore-joined key. Static fields hold the refresh state for the whole process.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;

namespace GvLoader
{
    public class GvLoader
    {
        private static readonly string WebDeviceDBPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebDevice.db");
        private static readonly string LocalDeviceDBPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.db");
        /// <summary>
        /// Set after the first download attempt, whether it succeeded or not, so a process tries at
        /// most once.
        /// </summary>
        private static bool isDownloadDeviceDB = false;
        /// <summary>
        /// The default value (year 1) marks that the local file's write time has not been read yet.
        /// </summary>
        private static DateTime timeLastWriteTime = new DateTime();

        public static bool Check(string HardwareId, ref string Library, bool IsPlugIn = true)
        {
            try
            {
                bool bResult = false;
                int iTimeRes = 0;
                try
                {
                    // The file age is measured only while the cached time is unset. Once it is
                    // set, iTimeRes stays 0 on later calls and the refresh block is skipped. An
                    // error while reading the file also leaves iTimeRes at 0.
                    if (timeLastWriteTime.Year < 1900)
                    {
                        FileInfo fi = new FileInfo(LocalDeviceDBPath);
                        timeLastWriteTime = fi.LastWriteTime;
                        iTimeRes = DateTime.Now.Subtract(timeLastWriteTime).Days;
                    }
                }
                catch (Exception)
                {
                }

                //Get DeviceIni
                int iNet = 0;
                // Days counts whole days. A file written 50 hours ago gives 2 and qualifies, while
                // one written 47 hours ago gives 1 and does not.
                if (iTimeRes > 1 && CommonUtil.InvokeDll.InternetGetConnectedState(ref iNet, 0) && !isDownloadDeviceDB)
                {
                    bResult = DownLoadDB(WebDeviceDBPath);
                    if (!bResult)
                    {
                        LogUtil.Info("GvLoader", "DownLoadIni fail");
                    }
                    else
                    {
                        try
                        {
                            // Overwrites the local database with the downloaded copy and removes
                            // the temporary file. A failure here is ignored and the old file stays
                            // in use.
                            File.Copy(WebDeviceDBPath, LocalDeviceDBPath, true);
                            File.Delete(WebDeviceDBPath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    isDownloadDeviceDB = true;
                }

                // Upper-casing makes the PCI\ and HID\ prefix tests, and the field searches in the
                // lookups, independent of case. A null ID throws here and ends in the outer catch,
                // which returns false.
                HardwareId = HardwareId.ToUpper();
                bool bIsVGA = HardwareId.IndexOf("PCI\\") > -1;
                bool bIsPeripheral = HardwareId.IndexOf("HID\\") > -1;
                if (File.Exists(LocalDeviceDBPath))
                {
                    if (bIsVGA == true)
                    {
                        bResult = VGA.DeviceInfo.IsVGADevice(HardwareId, LocalDeviceDBPath, ref Library);
                    }

                    // If an ID contains both prefixes, the peripheral result replaces the VGA one.
                    if (bIsPeripheral == true)
                    {
                        bResult = Peripheral.DeviceInfo.IsPeripheralDevice(HardwareId, IsPlugIn, LocalDeviceDBPath, ref Library);
                    }

                    return bResult;
                }
                else
                {
                    LogUtil.Error("GvLoader", "DeviceDB not exsit");
                    return false;
                }



            }
            catch (Exception e)
            {
                LogUtil.Error("GvLoader", "Check fail:" + e.Message);
                return false;
            }
        }

        public static bool GetVGAModelInfo(string VID, string SVID, string sSSID, string sDID, ref string ModelName, ref string ModelVersion)
        {
            
            try
            {

                // Example: "abcd", "5678", "9abc" and "1234" become the key "ABCD_5678_9ABC_1234".
                string sKey = (VID + "_" + SVID + "_" + sSSID + "_" + sDID).ToUpper();

                if (File.Exists(LocalDeviceDBPath))
                {
                    // ChangeExtension with null strips ".db", because ConnectToDatabase appends it
                    // again.
                    if (!CommonUtil.SqliteUtil.ConnectToDatabase(Path.ChangeExtension(LocalDeviceDBPath, null), out SQLiteConnection dbConnection))
                    {
                        LogUtil.Error("GvLoader", "GetVGAModelInfo ConnectToDatabase fail");
                        return false;
                    }
                    string sDeviceInfoText = CommonUtil.SqliteUtil.ReadInfo(dbConnection, "devicelist", "info");

                    CommonUtil.SqliteUtil.CloseDatabase(dbConnection);

                    JObject oDeviceJsonDB = JObject.Parse(sDeviceInfoText);

                    // A missing key returns false and leaves the ref outputs untouched.
                    if (oDeviceJsonDB.Property(sKey) == null || oDeviceJsonDB.Property(sKey).ToString() == "")
                    {
                        return false;
                    }

                    JObject oDeviceObject = JObject.Parse(oDeviceJsonDB[sKey].ToString());


                    // A missing ModelName or Version property makes ToString throw on null; the
                    // catch below then returns false.
                    ModelName = oDeviceObject["ModelName"].ToString();
                    ModelVersion = oDeviceObject["Version"].ToString();
                    if (!string.IsNullOrEmpty(ModelName) && !string.IsNullOrEmpty(ModelVersion))
                    {
                        return true;
                    }


                    
                }
                return false;
            }
            catch (Exception e)
            {
                LogUtil.Error("GvLoader", "DownLoadIni fail:" + e.Message);
                return false;
            }
        }

        public static bool GetPeripheralModelInfo(string VID, string PID, ref string ModelName, ref int deviceType, ref string ReportId)
        {

            try
            {

                string sKey = (VID + "_" + PID).ToUpper();

                if (File.Exists(LocalDeviceDBPath))
                {
                    if (!CommonUtil.SqliteUtil.ConnectToDatabase(Path.ChangeExtension(LocalDeviceDBPath, null), out SQLiteConnection dbConnection))
                    {
                        LogUtil.Error("GvLoader", "GetPeripheralModelInfo ConnectToDatabase fail");
                        return false;
                    }
                    string sDeviceInfoText = CommonUtil.SqliteUtil.ReadInfo(dbConnection, "devicelist", "info");

                    CommonUtil.SqliteUtil.CloseDatabase(dbConnection);

                    JObject oDeviceJsonDB = JObject.Parse(sDeviceInfoText);

                    if (oDeviceJsonDB.Property(sKey) == null || oDeviceJsonDB.Property(sKey).ToString() == "")
                    {
                        return false;
                    }

                    JObject oDeviceObject = JObject.Parse(oDeviceJsonDB[sKey].ToString());

                    ModelName = oDeviceObject["ModelName"].ToString();
                    // DeviceType must be numeric text. Anything else throws in Convert, and the
                    // method returns false. Any value of 0 or above passes the check below.
                    deviceType = Convert.ToInt32(oDeviceObject["DeviceType"].ToString());
                    if (!string.IsNullOrEmpty(ModelName) && deviceType > -1)
                    {
                        // ReportId is written only for keyboards and mice; for other types it
                        // keeps the caller's value.
                        if (deviceType == (int)Peripheral.DEVICE_TYPE.KEYBOARD || deviceType == (int)Peripheral.DEVICE_TYPE.MOUSE)
                            ReportId = oDeviceObject["Report"].ToString();
                        return true;
                    }



                }
                return false;
            }
            catch (Exception e)
            {
                LogUtil.Error("GvLoader", "DownLoadIni fail:" + e.Message);
                return false;
            }
        }

        #region LocalDB

        private static bool DownLoadDB(string sDeviceDBPath)
        {
            // The configured URL, or the built-in default, gets a "?t=" query holding the current
            // Unix seconds, so each request URL differs.
            string sUrl = (ConfigurationManager.AppSettings["GvLoader.DeviceDbUrl"] ?? @"https://download.example/FileList/Swhttp/LiveUpdate4/GvLoader/device.db") + "?t=" + GetTimeStamp();
            try
            {
                using (CommonUtil.WebClientUtil oDownloadTool = new CommonUtil.WebClientUtil(10000))
                {
                    oDownloadTool.DownloadFile(sUrl, sDeviceDBPath);
                }
                return true;
            }
            catch
            {
                // Any failure of the first download falls back to the mirror URL. Only a second
                // failure is logged and returns false.
                try
                {
                    sUrl = (ConfigurationManager.AppSettings["GvLoader.DeviceDbMirrorUrl"] ?? @"https://download-mirror.example/FileList/Swhttp/LiveUpdate4/GvLoader/device.db") + "?t=" + GetTimeStamp();
                    using (CommonUtil.WebClientUtil oDownloadTool = new CommonUtil.WebClientUtil(10000))
                    {
                        oDownloadTool.DownloadFile(sUrl, sDeviceDBPath);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    LogUtil.Error("GvLoader", "DownLoadDB fail:" + e.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Convert.ToInt64 rounds the elapsed UTC seconds to the nearest whole number, so 89.6
        /// seconds after the epoch gives "90".
        /// </summary>
        public static string GetTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }
        #endregion
    }
}
