// Stand-in for an outside add-on module: the real modules are separate DLLs named in the
// registry. It implements the loader's interface plainly and records what it is handed, so a
// caller can see it; it answers the update list query with the items it is given to report.
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;

namespace ucVga
{
    public class Vga_Controler : IGBT_Usercontrol_Interface
    {
        public event IXTELIO_Capability_Event_delegate UI_Event;

        public string Culture = "";
        public IntPtr Hotkey_Window = IntPtr.Zero;
        public List<string> Calls = new List<string>();
        public List<UpdateItemInfo> Update_Items = new List<UpdateItemInfo>();

        public Device_Capability_Desp Ini_User_Control(UI_Ini_Device_Args_Class Args)
        {
            Calls.Add("Ini_User_Control " + Args.Device_ID + " " + Args.FunctionPage);
            Device_Capability_Desp Result = new Device_Capability_Desp();
            Result.Device_ID = Args.Device_ID;
            if (Args.FunctionPage == Capability_Keys.CAP_UPDATE_MAIN_LIST)
            {
                Result.Ext_Desp.Add("Update_List", Json_Fun.Get_Json_String(Update_Items, typeof(List<UpdateItemInfo>)));
            }
            return Result;
        }

        public void SyncRGB(Device_Capability_Desp Light_Desp)
        {
            Calls.Add("SyncRGB " + Light_Desp.Device_ID);
        }

        public void SyncUI(Device_Capability_Desp UI_Desp)
        {
            Calls.Add("SyncUI " + UI_Desp.Device_ID);
        }

        /// <summary>Reports the synced device to the UI.</summary>
        public void SyncDevice(Device_Capability_Desp Device_Desp)
        {
            Calls.Add("SyncDevice " + Device_Desp.Device_ID);
            UI_Event?.Invoke(new List<Device_Capability_Desp> { Device_Desp });
        }

        public void Message_handler(int Msg, IntPtr WParam, IntPtr LParam)
        {
            Calls.Add("Message_handler " + Msg);
        }

        public bool CheckUSBDeviceOwner(string Device_ID)
        {
            Calls.Add("CheckUSBDeviceOwner " + Device_ID);
            return true;
        }

        public void UICulture(string Culture_Name)
        {
            Culture = Culture_Name;
        }

        public void Register_Hotkey(IntPtr Window_Handle)
        {
            Hotkey_Window = Window_Handle;
        }

        public object Get_Setting_Page()
        {
            Calls.Add("Get_Setting_Page");
            return this;
        }
    }
}
