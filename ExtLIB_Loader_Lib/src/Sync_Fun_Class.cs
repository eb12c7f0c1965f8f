/*
 * Keeps a list of light-sync entries, each pairing a device category and ID with the SyncRGB
 * multicast delegate of a loaded control. Create_Sync_List builds entries from wrappers whose
 * callback is wired. Set_Sync_Fun updates or adds the entry for one device, and it uses
 * Find_Rgb_Sync_Fun to look that entry up by category and ID.
 */
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;

namespace ExtLIB_Loader_Lib
{
    public static class Sync_Fun_Class
    {
        /// <summary>
        /// Returns one light-sync entry for each control that exposes a SyncRGB callback.
        /// </summary>
        public static List<Device_Sync_Info> Create_Sync_List(List<UserControl_Obj_Class> Lib_List)
        {
            List<Device_Sync_Info> RGB_Sync_Fun_List = new List<Device_Sync_Info>();

            foreach (var X in Lib_List)
            {
                if (X.ucSyncRGB != null)
                {
                    // These entries leave Device_Category_ID and Device_ID at their default
                    // values, since only the flag and callback are set.
                    Device_Sync_Info TempSync_Fun = new Device_Sync_Info();
                    TempSync_Fun.Support_Flag = Capability_Keys.CAP_SYNC_LIGHT;
                    TempSync_Fun.syncRGB = X.ucSyncRGB;
                    RGB_Sync_Fun_List.Add(TempSync_Fun);
                }
            }

            return RGB_Sync_Fun_List;
        }

        /// <summary>
        /// Returns true whenever the wrapper is non-null, even if its ucSyncRGB is null, because
        /// that null replaces or fills the entry's callback. A null device description throws
        /// inside the try and returns false.
        /// </summary>
        public static bool Set_Sync_Fun(UserControl_Obj_Class Temp_User_Control,
                                        Device_Capability_Desp Temp_Device_Desp,
                                        ref List<Device_Sync_Info> RGB_Sync_Fun_List)
        {
            bool Result = false;

            try
            {
                if (Temp_User_Control != null)
                {
                    // The lookup first keeps each device to a single entry: an existing match has
                    // only its callback replaced, and no duplicate is added.
                    Device_Sync_Info TempSync_Fun = Find_Rgb_Sync_Fun(Temp_Device_Desp, RGB_Sync_Fun_List);

                    if (TempSync_Fun == null)
                    {
                        TempSync_Fun = new Device_Sync_Info();
                        TempSync_Fun.Device_Category_ID = (Category_ID_Enum)Temp_Device_Desp.Device_Category_ID;
                        TempSync_Fun.Device_ID = Temp_Device_Desp.Device_ID;
                        TempSync_Fun.Support_Flag = Capability_Keys.CAP_SYNC_LIGHT;
                        TempSync_Fun.syncRGB = Temp_User_Control.ucSyncRGB;
                        RGB_Sync_Fun_List.Add(TempSync_Fun);
                    }
                    else
                    {
                        TempSync_Fun.syncRGB = Temp_User_Control.ucSyncRGB;
                    }

                    Result = true;
                }
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("Set_Sync_Fun", E.Message);
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Returns the first entry whose category, compared as an int, and Device_ID both equal the
        /// description's values, or null. A null description throws, and the catch returns null.
        /// </summary>
        public static Device_Sync_Info Find_Rgb_Sync_Fun(Device_Capability_Desp Temp_Device_Desp, List<Device_Sync_Info> RGB_Sync_Fun_List)
        {
            Device_Sync_Info Result = null;

            try
            {
                foreach (var X in RGB_Sync_Fun_List)
                {
                    if ((int)X.Device_Category_ID == Temp_Device_Desp.Device_Category_ID)
                    {
                        if (X.Device_ID == Temp_Device_Desp.Device_ID)
                        {
                            return X;
                        }
                    }
                }
            }
            catch (Exception)
            {
                Result = null;
            }

            return Result;
        }
    }
}
