/*
 * Finds plug-in control libraries listed under a 64-bit HKLM registry key, loads their assemblies
 * by reflection and creates one control instance for each registered class name.
 * GCC_Lib_Loader_Class holds the shared state: Lib_List of per-module wrappers, Class_Map_List of
 * hardware-ID-to-class mappings read from a text file, and Lib_Dll_List of loaded assemblies that
 * Load_Lib can reuse. Get_Classname_By_ID turns a device ID into a class name. It asks GvLoader
 * first and falls back to the file map, so Get_Class_Map_From_File must run before that fallback
 * can match. UserControl_Obj_Class wraps one loaded control, and its Ini_User_Control wires the
 * control's optional callbacks into multicast delegates and adds the host's handler to the
 * control's UI_Event.
 */
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using GvLoader;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using static GCC_Main_COMM_Fun.Delegate_Fun_Class;

namespace ExtLIB_Loader_Lib
{
    /// <summary>
    /// Wraps one plug-in control together with its registry class name, its relative library path
    /// and the callbacks found on it by reflection.
    /// </summary>
    public class UserControl_Obj_Class
    {
        public ucSyncUI ucSyncUI_Fun;
        public ucSyncDevice ucSyncDevice_Fun;
        public SyncRGB ucSyncRGB;
        public Message_handler_delegate ucMessage_handler_fun;
        public ucCheckUSBDeviceOwner ucCheckUSBDeviceOwner_Fun;
        /// <summary>
        /// Stays null until Ini_User_Control succeeds with a non-null control, or until a loader
        /// method assigns it directly.
        /// </summary>
        public IGBT_Usercontrol_Interface UI_Controler = null;

        /// <summary>
        /// Holds the control's Get_Setting_Page method for later reflective invocation, or null if
        /// the control's type has no public method of that name.
        /// </summary>
        public MethodInfo Get_Setting_Page_Fun = null;

        public bool Ini_Success = false;

        public string Class_Name
        {
            get; set;
        }

        public string LIB_Path
        {
            get; set;
        }

        /// <summary>
        /// Wiring uses +=, so calling this twice on the same wrapper registers every callback
        /// twice. If the control or the delegate is null, nothing is wired but Ini_Success is still
        /// set to true.
        /// </summary>
        public void Ini_User_Control(IGBT_Usercontrol_Interface Temp_UserControl, Delegate Delegate_Fun, IntPtr Window_Handle)
        {
            try
            {
                if (Temp_UserControl != null && Delegate_Fun != null)
                {
                    Type UI_obj_Type = Temp_UserControl.GetType();

                    //subscribe event                    
                    EventInfo Temp_Info = UI_obj_Type.GetEvent("UI_Event");
                    if (Temp_Info != null)
                    {
                        Temp_Info.AddEventHandler(Temp_UserControl, Delegate_Fun);
                    }

                    // Each name check goes through the concrete type. A method the type implements
                    // only explicitly is not found, so its callback stays unwired. A name with
                    // several overloads makes GetMethod throw, which lands in the catch.
                    if (UI_obj_Type.GetMethod("SyncRGB") != null)
                    {
                        ucSyncRGB += new SyncRGB(Temp_UserControl.SyncRGB);
                    }
                    if (UI_obj_Type.GetMethod("SyncUI") != null)
                    {
                        ucSyncUI_Fun += new ucSyncUI(Temp_UserControl.SyncUI);
                    }
                    if (UI_obj_Type.GetMethod("SyncDevice") != null)
                    {
                        ucSyncDevice_Fun += new ucSyncDevice(Temp_UserControl.SyncDevice);
                    }
                    if (UI_obj_Type.GetMethod("Message_handler") != null)
                    {
                        ucMessage_handler_fun += new Message_handler_delegate(Temp_UserControl.Message_handler);
                    }
                    if (UI_obj_Type.GetMethod("CheckUSBDeviceOwner") != null)
                    {
                        ucCheckUSBDeviceOwner_Fun += new ucCheckUSBDeviceOwner(Temp_UserControl.CheckUSBDeviceOwner);
                    }

                    // Register_Hotkey is not called through the interface but by reflection, with
                    // the host window handle as its only argument.
                    var Register_Hotkey_info = UI_obj_Type.GetMethod("Register_Hotkey");
                    if (Register_Hotkey_info != null)
                    {
                        Register_Hotkey_info.Invoke(Temp_UserControl, new object[] { Window_Handle });
                    }

                    Get_Setting_Page_Fun = UI_obj_Type.GetMethod("Get_Setting_Page");
                    UI_Controler = Temp_UserControl;
                }

                Ini_Success = true;
            }
            catch (Exception E)
            {
                // An exception part-way through leaves any callbacks wired before it in place,
                // while UI_Controler may still be null.
                Ini_Success = false;
                Log_Fun.Save_to_Log("Ini_User_Control", E.Message);
            }
        }
    }

    public class Lib_Map_Class
    {
        public string HW_ID
        {
            get; set;
        }

        public string Class_name
        {
            get; set;
        }
    }

    /// <summary>
    /// Central loader. The three lists below are its shared state, and the lookup methods read from
    /// them.
    /// </summary>
    public class GCC_Lib_Loader_Class
    {
        public event Post_to_UI_delegate PostUI_Event;

        /// <summary>
        /// One entry per module. Entries come either with a created control
        /// (Get_Ext_WIN32_Lib_From_All_Key) or with only a name and path (Get_Lib_Path).
        /// </summary>
        public List<UserControl_Obj_Class> Lib_List = new List<UserControl_Obj_Class>();

        /// <summary>
        /// Filled only by Get_Class_Map_From_File and read by the fallback in Get_Classname_By_ID.
        /// </summary>
        public List<Lib_Map_Class> Class_Map_List = new List<Lib_Map_Class>();

        /// <summary>
        /// Assembly cache meant to be passed by ref to Load_Lib, which reuses an entry whose
        /// Location equals the full path.
        /// </summary>
        public List<Assembly> Lib_Dll_List = new List<Assembly>();

        /// <summary>
        /// Reads one JSON object per line from the Lib folder under the run path and returns the
        /// number of mappings kept. Lines that fail to parse or yield null are skipped. A missing
        /// file leaves the list empty and returns 0. A read error after some lines are added also
        /// returns 0, even though those entries stay in the list.
        /// </summary>
        public int Get_Class_Map_From_File()
        {
            int Result = 0;

            try
            {
                string File_Path = Tool_Fun.Get_Current_Run_Path();
                File_Path += @"\Lib\CalssMapJson.txt";

                Class_Map_List.Clear();
                if (File.Exists(File_Path) == true)
                {
                    foreach (string Temp_Line in File.ReadLines(File_Path))
                    {
                        try
                        {
                            Lib_Map_Class Temp_Map = Json_Fun.From_Json_String(Temp_Line, typeof(Lib_Map_Class)) as Lib_Map_Class;
                            if (Temp_Map != null)
                            {
                                Class_Map_List.Add(Temp_Map);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                Result = Class_Map_List.Count;
            }
            catch (Exception)
            {
                Log_Fun.Save_to_Log("GBT SW", "File not Find");
            }

            return Result;
        }

        /// <summary>
        /// Lists every value under the version registry key whose name contains "Version",
        /// formatted as "name,value". A name such as "Foo Version" becomes "Foo Version," followed
        /// by its value. A missing key gives an empty list, and a non-string value gives an empty
        /// text after the comma.
        /// </summary>
        public List<string> Get_All_Version()
        {
            List<string> Result = new List<string>();

            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\NORRANO\\Control Center");

                if (key2 != null)
                {
                    string[] Temp_Key = key2.GetValueNames();

                    foreach (var X in Temp_Key)
                    {
                        int Index = X.IndexOf("Version");
                        if (Index != -1)
                        {
                            string Temp_Ver = key2.GetValue(X) as string;
                            Result.Add(X + "," + Temp_Ver);
                        }
                    }

                    key2.Close();
                }

                key.Close();
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
            }

            return Result;
        }

        /// <summary>
        /// Creates one control per registered module, adds the ones that load to Lib_List and
        /// returns their class names.
        /// </summary>
        public List<string> Get_Ext_WIN32_Lib_From_All_Key()
        {
            List<string> Result = new List<string>();

            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\NORRANO\\PriviNor");

                if (key2 != null)
                {
                    string[] Temp_Key = key2.GetValueNames();

                    foreach (var X in Temp_Key)
                    {
                        UserControl_Obj_Class Temp_Obj = new UserControl_Obj_Class();
                        Temp_Obj.Class_Name = X;
                        Temp_Obj.LIB_Path = (string)key2.GetValue(X, "");

                        // This fresh local list hides the Lib_Dll_List field, so Load_Lib's reuse
                        // check sees only assemblies loaded during this iteration.
                        List<Assembly> Lib_Dll_List = new List<Assembly>();

                        var UserControl_obj = GCC_Lib_Loader_Class.Load_Lib(Temp_Obj.Class_Name, Temp_Obj.LIB_Path, ref Lib_Dll_List);
                        if (UserControl_obj != null)
                        {
                            // Every created control is given the culture name zh-TW before it is
                            // stored.
                            UserControl_obj.UICulture("zh-TW");

                            // Ini_User_Control is not called here, so the wrappers added by this
                            // method have no callbacks wired yet.
                            Temp_Obj.UI_Controler = UserControl_obj;
                            Lib_List.Add(Temp_Obj);
                            Result.Add(X);
                        }
                    }

                    key2.Close();
                }

                key.Close();
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
            }

            return Result;
        }

        /// <summary>
        /// Adds a wrapper holding only the name and path, with no control created, provided the
        /// class is not already in Lib_List and has a non-empty registered path. It returns true
        /// only when an entry was added. A null name throws inside the try and returns false.
        /// </summary>
        public bool Get_Lib_Path(string Class_Key_Name)
        {
            bool Result = false;

            try
            {
                if (Class_Key_Name.Length != 0)
                {
                    UserControl_Obj_Class Temp_Class = new UserControl_Obj_Class();
                    Temp_Class.Class_Name = Class_Key_Name;
                    Temp_Class.LIB_Path = Get_Ext_WIN32_Lib_From_Key(Class_Key_Name);

                    // CompareTo is culture-sensitive, so a name counts as a duplicate when it
                    // compares equal under the current culture.
                    if (Lib_List.FindIndex(X => X.Class_Name.CompareTo(Class_Key_Name) == 0) == -1)
                    {
                        if (Temp_Class.LIB_Path.Length != 0)
                        {
                            Lib_List.Add(Temp_Class);
                            Result = true;
                            Log_Fun.Save_to_Log("[MSG 003]", "Get Lib Path OK" + Temp_Class.Class_Name + ":" + Temp_Class.LIB_Path);
                        }
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// GvLoader is tried first, and only an empty answer falls through to the file map. The map
        /// is scanned in file order, and the first HW_ID found anywhere inside Device_ID wins. For
        /// example, a map HW_ID of "ABC" matches the device ID "USB\ABC\1". An empty HW_ID matches
        /// every device, because IndexOf("") returns 0.
        /// </summary>
        public string Get_Classname_By_ID(string Device_ID)
        {
            string Result = "";

            try
            {
                Result = Get_Classname_From_GV_Load(Device_ID, true);

                if (Result.Length == 0)
                {
                    foreach (var Map in Class_Map_List)
                    {
                        int index = Device_ID.IndexOf(Map.HW_ID);
                        if (index != -1)
                        {
                            Result = Map.Class_name;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                Result = "";
            }

            return Result;
        }

        /// <summary>
        /// Returns the class name GvLoader writes into Result when Check succeeds, and an empty
        /// string when Check reports failure.
        /// </summary>
        public string Get_Classname_From_GV_Load(string HW_ID, bool isPlugin = true)
        {
            string Result = "";

            try
            {
                if (GvLoader.GvLoader.Check(HW_ID, ref Result, isPlugin) == false)
                {
                    Result = "";
                }
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
            }

            return Result;
        }

        /// <summary>
        /// Reads the value named LIB_Name followed by " Version". It returns "N/A" when that value
        /// is missing, and an empty string when the key is missing or reading fails.
        /// </summary>
        public static string Get_Ext_WIN32_LIB_Current_Version(string LIB_Name)
        {
            string Result = "";

            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\NORRANO\\Control Center");

                if (key2 != null)
                {
                    Result = (string)key2.GetValue(LIB_Name + " Version", "N/A");
                    key2.Close();
                }

                key.Close();
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
                Result = "";
            }

            return Result;
        }

        /// <summary>
        /// Returns the library path registered for the class name, or an empty string if the key or
        /// the value is absent. A value that is not a string makes the cast throw, which also gives
        /// an empty string.
        /// </summary>
        public static string Get_Ext_WIN32_Lib_From_Key(string Class_Key_Name)
        {
            string Result = "";
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\NORRANO\\PriviNor");

                if (key2 != null)
                {
                    Result = (string)key2.GetValue(Class_Key_Name, "");
                    key2.Close();
                }

                key.Close();
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("GBT SW", E.Message);
                Result = "";
            }

            return Result;
        }

        /// <summary>
        /// The path is used as given, unlike Load_Lib, which prefixes the run directory. There is
        /// no try block, so a missing or invalid file throws to the caller.
        /// </summary>
        public static List<Type> Get_Ext_WIN32_Lib_By_File(string Lib_Path)
        {
            Assembly Dll = Assembly.LoadFrom(Lib_Path);

            List<Type> Temp_Types_List = Dll.ExportedTypes.ToList<Type>();

            return Temp_Types_List;
        }

        /// <summary>
        /// Compares with string ==, which is ordinal and case-sensitive. Null hashes to 0 so that
        /// nulls can be compared too.
        /// </summary>
        public class StringDataComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return x == y;
            }

            public int GetHashCode(string obj)
            {
                if (obj == null)
                    return 0;
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Counts the registered module names that are not among the three masked built-in names.
        /// Except also collapses duplicates. A missing key gives 0. Any exception gives 1, so a
        /// failure counts as if one other module were installed.
        /// </summary>
        public static int Check_installed_Outher_Lib()
        {
            int Result = 0;
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey key2 = key.OpenSubKey("SOFTWARE\\NORRANO\\PriviNor");

                if (key2 != null)
                {
                    List<string> Temp_List = key2.GetValueNames().ToList<string>();
                    List<string> Mask_List = new List<string>();

                    Mask_List.Add("GBT_MB_Update.GBT_MB_UpdateControl");
                    Mask_List.Add("GBT_RGB_Sync_Control.RGB_Sync_UI");
                    Mask_List.Add("Update_Center.UpdateCenterControl");

                    Result = Temp_List.Except(Mask_List, new StringDataComparer()).ToList().Count;


                    key2.Close();
                }

                key.Close();
            }
            catch (Exception)
            {
                Result = 1;
            }

            return Result;
        }

        /// <summary>
        /// Builds the full path as the run directory plus a backslash plus Lib_Path, so "Lib\A.dll"
        /// becomes "&lt;run&gt;\Lib\A.dll". An assembly already in Lib_Dll_List with that Location
        /// is reused, and otherwise it is loaded and appended. A null or empty path returns null
        /// without touching the list.
        /// </summary>
        public static IGBT_Usercontrol_Interface Load_Lib(string Class_name, string Lib_Path, ref List<Assembly> Lib_Dll_List)
        {
            IGBT_Usercontrol_Interface Result = null;

            if (string.IsNullOrEmpty(Lib_Path))
            {
                return Result;
            }

            string Temp_Path = Tool_Fun.Get_Current_Run_Path() + @"\" + Lib_Path;

            try
            {
                Assembly Dll = null;

                int Index = Lib_Dll_List.FindIndex(X => X.Location.CompareTo(Temp_Path) == 0);
                if (Index == -1)
                {
                    Dll = Assembly.LoadFrom(Temp_Path);
                    Log_Fun.Save_to_Log("LoadFrom", ":" + Temp_Path);

                    Lib_Dll_List.Add(Dll);
                }
                else
                {
                    Dll = Lib_Dll_List[Index];
                }

                Log_Fun.Save_to_Log("CreateInstance", ":" + Class_name);
                // CreateInstance returns null when the assembly has no such type, and this is
                // logged as a failure. A type that does not implement the interface makes the cast
                // throw, and the catch returns null.
                Result = (IGBT_Usercontrol_Interface)Dll.CreateInstance(Class_name);

                if (Result != null)
                {
                    Log_Fun.Save_to_Log("CreateInstance OK", ":" + Class_name);
                }
                else
                {
                    Log_Fun.Save_to_Log("CreateInstance Fail", ":" + Class_name);
                }

                // The current directory is reset on both the success and the exception path,
                // because loading may have changed it.
                Tool_Fun.Reset_Current_Dir();
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("Load_Lib() Fail", E.Message + ":" + Class_name);
                Tool_Fun.Reset_Current_Dir();
                Result = null;
            }

            return Result;
        }
    }
}
