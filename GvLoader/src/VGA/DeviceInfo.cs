/*
 * Recognises a PCI display adapter. It builds a lookup key from the adapter's vendor, subsystem
 * and device fields and finds that key in the JSON device list stored in the SQLite file. A match
 * with both ModelName and Version filled returns true and sets the VGA controller library name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.IO;

namespace GvLoader.VGA
{
    class DeviceInfo
    {
        public static bool IsVGADevice(string sHardwareId, string sLocalDeviceDBPath, ref string sLibraryName)
        {
            try
            {
                // For PCI\VEN_ABCD&DEV_1234&SUBSYS_56789ABC, the search for "SYS_" lands inside
                // "SUBSYS_". So +4 reads "5678" into sSVID and +8 reads "9ABC" into sAdapterSSID,
                // and the key becomes "ABCD_9ABC_5678_1234".
                string sAdapterVID = sHardwareId.Substring(sHardwareId.IndexOf("VEN_") + 4, 4);
                string sAdapterSSID = sHardwareId.Substring(sHardwareId.IndexOf("SYS_") + 8, 4);
                string sSVID = sHardwareId.Substring(sHardwareId.IndexOf("SYS_") + 4, 4);
                string sAdapterDID = sHardwareId.Substring(sHardwareId.IndexOf("DEV_") + 4, 4);

                string sKey = (sAdapterVID + "_" + sAdapterSSID + "_" + sSVID + "_" + sAdapterDID);



                if (!CommonUtil.SqliteUtil.ConnectToDatabase(Path.ChangeExtension(sLocalDeviceDBPath, null), out SQLiteConnection dbConnection))
                {
                    LogUtil.Error("DeviceInfo", "IsVGADevice ConnectToDatabase fail");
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


                string ModelName = oDeviceObject["ModelName"].ToString();
                string Version = oDeviceObject["Version"].ToString();
                // If either field is empty, or the key is absent, the method returns false without
                // setting sLibraryName.
                if (!string.IsNullOrEmpty(ModelName) && !string.IsNullOrEmpty(Version))
                {
                    LogUtil.Info("GvLoader", "Check HardwareId Success:" + sHardwareId);

                    sLibraryName = "ucVga.Vga_Controler";
                    return true;
                }



                return false;
            }
            catch (Exception e)
            {
                LogUtil.Error("DeviceInfo", "IsVGADevice fail:" + e.Message);
                return false;
            }
        }

    }
}
