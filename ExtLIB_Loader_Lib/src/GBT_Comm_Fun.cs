using System;
using System.Collections.Generic;
using static GCC_Main_COMM_Fun.Delegate_Fun_Class;

namespace GBT_Comm_Fun
{
    /// <summary>
    /// Posts the capabilities a control or the web sync reports to the UI.
    /// </summary>
    public delegate void IXTELIO_Capability_Event_delegate(List<Device_Capability_Desp> Cap_List);

    public enum Category_ID_Enum
    {
        Null_Category
    }

    public enum Capability_ID_Enum
    {
        IXTELIO_EXT_LIB_Loader
    }

    public enum UpdateGroup
    {
        UpdateDownload
    }

    public enum UpdateType
    {
        LIB_Driver
    }

    public static class Capability_Keys
    {
        public const int CAP_SYNC_LIGHT = 0x01;
        public const int CAP_UPDATE_MAIN_LIST = 0x02;
    }

    /// <summary>
    /// One capability of a device; Ext_Desp carries the extra values by name, for example
    /// "Update_List" as a JSON list of UpdateItemInfo.
    /// </summary>
    public class Device_Capability_Desp
    {
        public int Device_ID { get; set; }
        public int Device_Category_ID { get; set; }
        public int Support_Flag { get; set; }
        public string Device_Desp_Name { get; set; } = "";
        public Dictionary<string, string> Ext_Desp { get; set; } = new Dictionary<string, string>();
    }

    public class Device_Sync_Info
    {
        public Category_ID_Enum Device_Category_ID { get; set; }
        public int Device_ID { get; set; }
        public int Support_Flag { get; set; }
        public SyncRGB syncRGB;
    }

    /// <summary>
    /// A request to a control: which device, which function page, and its arguments by name.
    /// </summary>
    public class UI_Ini_Device_Args_Class
    {
        public int Device_ID { get; set; }
        public int FunctionPage { get; set; }
        public Dictionary<string, string> Ext_Desp { get; set; } = new Dictionary<string, string>();
    }

    public class DetailInformation
    {
        public UpdateType Category { get; set; }
        public string Descriptions { get; set; }
        public string FileSize { get; set; }
        public Category_ID_Enum ProductType { get; set; }
        public string ReleasedDate { get; set; }
        public string Version { get; set; }
    }

    public class UpdateItemInfo
    {
        public string FileSize { get; set; }
        public UpdateGroup GroupName { get; set; }
        public bool isSelected { get; set; }
        public DetailInformation ItemDescription { get; set; }
        public UpdateType ItemType { get; set; }
        public string Link { get; set; }
        public string Name { get; set; }
        public string NewVersion { get; set; }
        public Category_ID_Enum Product { get; set; }
        public bool RequireRestart { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// What an add-on module's control offers the loader. Ini_User_Control answers a request
    /// (for example the update list query) with the capability it describes.
    /// </summary>
    public interface IGBT_Usercontrol_Interface
    {
        Device_Capability_Desp Ini_User_Control(UI_Ini_Device_Args_Class Args);
        void SyncRGB(Device_Capability_Desp Light_Desp);
        void SyncUI(Device_Capability_Desp UI_Desp);
        void SyncDevice(Device_Capability_Desp Device_Desp);
        void Message_handler(int Msg, IntPtr WParam, IntPtr LParam);
        bool CheckUSBDeviceOwner(string Device_ID);
        void UICulture(string Culture_Name);
    }
}
