/*
 * Maps a HID hardware ID to a controller library name. It reads the JSON device list from the
 * SQLite file and looks up the entry keyed by vendor and product ID. That entry's numeric
 * DeviceType, cast to DEVICE_TYPE, chooses the library string returned through the ref parameter.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.IO;

namespace GvLoader.Peripheral
{
    class DeviceInfo
    {
        public static bool IsPeripheralDevice(string sHardwareId, bool IsPlugIn, string sLocalDeviceDBPath, ref string sLibraryName)
        {
            try
            {

                // Takes the four characters after "VID_" and after "PID_". For example,
                // HID\VID_1A2B&PID_3C4D gives the key "1A2B_3C4D"; the caller has already
                // upper-cased the ID.
                string vid = sHardwareId.Substring(sHardwareId.IndexOf("VID_") + 4, 4);
                string pid = sHardwareId.Substring(sHardwareId.IndexOf("PID_") + 4, 4);
                string sKey = (vid + "_" + pid);

                if (!CommonUtil.SqliteUtil.ConnectToDatabase(Path.ChangeExtension(sLocalDeviceDBPath, null), out SQLiteConnection dbConnection))
                {
                    LogUtil.Error("DeviceInfo", "IsPeripheralDevice ConnectToDatabase fail");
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


                // An entry with an empty ModelName gives false. A missing ModelName, or a
                // DeviceType that is not numeric, throws and also gives false.
                string ModelName = oDeviceObject["ModelName"].ToString();
                if (!string.IsNullOrEmpty(ModelName))
                {
                    LogUtil.Info("GvLoader", "Check HardwareId Success:" + sHardwareId);

                    // Headsets and chassis share one library. MOUSEPAD, and any number outside the
                    // enum, take the default branch, which returns true but leaves sLibraryName
                    // unchanged.
                    switch ((DEVICE_TYPE)Convert.ToInt32(oDeviceObject["DeviceType"].ToString()))
                    {
                        case DEVICE_TYPE.KEYBOARD:
                            sLibraryName = "ucKeyboard.Kb_Controler";
                            return true;
                        case DEVICE_TYPE.MOUSE:
                            sLibraryName = "ucMouse.Ms_Controler";
                            return true;
                        case DEVICE_TYPE.HEADSET:
                            sLibraryName = "ucSingleLed.Led_Controler";
                            return true;
                        case DEVICE_TYPE.CHASSIS:
                            sLibraryName = "ucSingleLed.Led_Controler";
                            return true;
                        case DEVICE_TYPE.POWER:
                            sLibraryName = "ucPower.Power_Controler";
                            return true;
                        case DEVICE_TYPE.COOLER:
                            sLibraryName = "ucCooler.Cooler_Controler";
                            return true;
                        case DEVICE_TYPE.GAMEBOX:
                            sLibraryName = "ucVga.Vga_Controler";
                            return true;
                        default:
                            return true;
                    }
                }



                return false;
            }
            catch (Exception e)
            {
                LogUtil.Error("DeviceInfo", "IsPeripheralDevice fail:" + e.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// Values follow declaration order, from KEYBOARD = 0 through COOLER = 7. Stored DeviceType
    /// numbers are read against this order, so reordering the members would change every mapping.
    /// </summary>
    enum DEVICE_TYPE { KEYBOARD, MOUSE, HEADSET, POWER, CHASSIS, GAMEBOX, MOUSEPAD, COOLER };
}
