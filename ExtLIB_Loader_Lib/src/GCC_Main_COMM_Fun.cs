using GBT_Comm_Fun;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace GCC_Main_COMM_Fun
{
    public delegate void Post_to_UI_delegate(List<Device_Capability_Desp> Cap_List);

    /// <summary>
    /// The callbacks a loaded control can expose, matching IGBT_Usercontrol_Interface.
    /// </summary>
    public static class Delegate_Fun_Class
    {
        public delegate void SyncRGB(Device_Capability_Desp Light_Desp);
        public delegate void ucSyncUI(Device_Capability_Desp UI_Desp);
        public delegate void ucSyncDevice(Device_Capability_Desp Device_Desp);
        public delegate void Message_handler_delegate(int Msg, IntPtr WParam, IntPtr LParam);
        public delegate bool ucCheckUSBDeviceOwner(string Device_ID);
    }

    /// <summary>
    /// Logs through GvLoader's LogUtil, the suite's one log writer (a dated line in GvLoader.log
    /// beside the assemblies; a failed write is ignored).
    /// </summary>
    public static class Log_Fun
    {
        public static void Save_to_Log(string Title, string Msg)
        {
            GvLoader.LogUtil.Info(Title, Msg);
        }
    }

    public static class Tool_Fun
    {
        /// <summary>
        /// The program's folder without a trailing separator (under Mono the process's main module
        /// is mono itself, so the AppDomain's base folder is used).
        /// </summary>
        public static string Get_Current_Run_Path()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        public static void Reset_Current_Dir()
        {
            Directory.SetCurrentDirectory(Get_Current_Run_Path());
        }
    }

    public static class Json_Fun
    {
        public static object From_Json_String(string Json_String, Type Obj_Type)
        {
            return JsonConvert.DeserializeObject(Json_String, Obj_Type);
        }

        public static string Get_Json_String(object Obj, Type Obj_Type)
        {
            return JsonConvert.SerializeObject(Obj, Obj_Type, null);
        }
    }
}
