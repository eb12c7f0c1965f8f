/*
 * Checks a download server for newer versions of external libraries and reports the result to a
 * listener. Start_Web_Sync takes a thread argument that names the libraries and the request type.
 * It downloads a master ver2.ini into Map_Obj and then calls Create_Update_List. That call goes
 * through Get_Update_Info_Json_String, which fetches each library's own ver2.ini, reads it with
 * ReadIni2 and compares versions with Check_Version. The resulting Device_Capability_Desp list
 * goes out through UI_Event. Map_Obj, Lib_Class_List and Update_List are instance state shared
 * across that chain, so one instance should run one sync at a time.
 */
using GBT_Comm_Fun;
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ExtLIB_Loader_Lib
{
    /// <summary>
    /// Holds the state of one sync run; Start_Web_Sync must run first because the later steps read
    /// Map_Obj and Lib_Class_List, which it fills.
    /// </summary>
    public class Web_Sync_Class
    {
        /// <summary>
        /// Stays false until the master ver2.ini is downloaded with a positive result; callers can
        /// read it after UI_Event fires.
        /// </summary>
        public bool Web_Sync_OK = false;
        /// <summary>
        /// Entries parsed from the master ver2.ini, one per distinct Class_name; used to map a
        /// requested class name to its LIB folder name.
        /// </summary>
        private List<Download_Lib_Map_Class> Map_Obj = new List<Download_Lib_Map_Class>();
        /// <summary>
        /// Class names to check, taken from the thread argument; the list reference is kept as is,
        /// not copied.
        /// </summary>
        private List<string> Lib_Class_List = new List<string>();
        /// <summary>
        /// Items whose web version is newer than the installed one; cleared at the start of every
        /// Start_Web_Sync call.
        /// </summary>
        public List<UpdateItemInfo> Update_List = new List<UpdateItemInfo>();
        /// <summary>
        /// Argument passed as the object parameter of Start_Web_Sync; any other type makes the cast
        /// fail and the sync is treated as failed.
        /// </summary>
        public class Web_Sync_Args_CLass
        {
            public List<string> Lib_List { get; set; } = new List<string>();
            /// <summary>
            /// Compared against Web_Sync_Function_SEL values and echoed back to the listener as
            /// "Fun_Sel".
            /// </summary>
            public int Fun_Sel { get; set; } = 0;
        }

        /// <summary>
        /// Win32 INI reader: copies the key's value, or def when the key or section is missing,
        /// into retVal, up to size characters.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(
  String section,
  String key,
  String def,
  StringBuilder retVal,
  int size,
  String filePath);
        /// <summary>
        /// Win32 INI reader for integers; returns def when the key is missing.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileInt(
           String section,
           String key,
           int def,
           String filePath);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool WritePrivateProfileString(
            String section,
            String key,
            String val,
            String filePath);

        /// <summary>
        /// Fields read from a library's ver2.ini; a default instance, with null strings and zero
        /// numbers, means the file was missing or incomplete.
        /// </summary>
        public struct VerInfo
        {
            public string Name;
            public string folder;
            public string icon_path;
            public string ver;
            public string Desc;
            /// <summary>
            /// Description per language code; every code gets an entry, falling back to the "eng"
            /// text.
            /// </summary>
            public Dictionary<string, string> dicDesc;
            /// <summary>
            /// Expected installer size in bytes; 0 when the Size key is missing or not numeric.
            /// </summary>
            public long size;
            /// <summary>
            /// Release date; today's date when the Date key cannot be parsed.
            /// </summary>
            public DateTime dt;
            public int minor;
            public int ApNum;
        }

        /// <summary>
        /// Returns false when the header request to the server root throws or yields an empty info
        /// string, and true otherwise.
        /// </summary>
        public static bool Check_Internet_Connection()
        {
            bool b = true;
            try
            {
                string dl_server = Download_Lib_Class.Get_DL_Server_Addr();

                int fsize;
                string FileInfo;
                HTTP_LIB.HTTP_DL_LIB.Get_File_Header_VIA_HTTP(dl_server, out fsize, out FileInfo);
                // A null FileInfo throws here, and the catch below then also reports no
                // connection.
                if (FileInfo.Length == 0)
                {
                    b = false;
                    Log_Fun.Save_to_Log("Check_Internet_Connection", "No internet Connection");
                }

            }
            catch (Exception ex)
            {
                b = false;
                Log_Fun.Save_to_Log("Check_Internet_Connection", ex.Message);
            }
            return b;
        }

        public event GBT_Comm_Fun.IXTELIO_Capability_Event_delegate UI_Event;
        /// <summary>
        /// Thread entry point. It always ends by raising UI_Event once, even when the cast, the
        /// download or the parsing fails, so the listener always gets an answer.
        /// </summary>
        public void Start_Web_Sync(object Thread_Args)
        {
            List<Device_Capability_Desp> DEV_CAP_LIST = new List<Device_Capability_Desp>();
            // Clearing here keeps items from an earlier run out of this run's report.
            Update_List.Clear();
            int FUN_SEL = 0;
            try
            {
                // A failed cast jumps to the outer catch with FUN_SEL still 0 and Lib_Class_List
                // unchanged.
                Web_Sync_Args_CLass Args = (Web_Sync_Args_CLass)Thread_Args;
                FUN_SEL = Args.Fun_Sel;
                this.Lib_Class_List = Args.Lib_List;

                //fetch DL-lib information
                Web_Sync_OK = false;
                Log_Fun.Save_to_Log("[MSG 007]", "Start_Web_Sync:Get lib info from WEB");
                // The master list is saved under Lib next to the executable and overwritten on
                // each run.
                string ver_path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib\\ver2.ini");
                int iret = HTTP_LIB.HTTP_DL_LIB.Get_File_By_HTTP_Request_2(Download_Lib_Class.Get_DL_Server_Addr() + "/WELMELIO/ver2.ini", ver_path);
                // Replaced before the result is checked, so a failed download leaves an empty map
                // and no library is matched later.
                this.Map_Obj = new List<Download_Lib_Map_Class>();
                if (iret > 0)
                {
                    // Each line is parsed as one JSON object; a line that throws is logged and
                    // skipped, and the other lines still load.
                    foreach (string s in File.ReadLines(ver_path))
                    {
                        try
                        {
                            Download_Lib_Map_Class Temp_Obj = Json_Fun.From_Json_String(s, typeof(Download_Lib_Map_Class)) as Download_Lib_Map_Class;
                            Log_Fun.Save_to_Log("[MSG 007]", "Start_Web_Sync:Get Download_Lib_Map_Class from Json string " + s);
                            if (Temp_Obj != null)
                            {
                                // The first entry for a Class_name wins; later duplicates are
                                // dropped.
                                if (this.Map_Obj.FindIndex(X => X.Class_name.CompareTo(Temp_Obj.Class_name) == 0) == -1)
                                {
                                    this.Map_Obj.Add(Temp_Obj);
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            Web_Sync_OK = false;
                            Log_Fun.Save_to_Log("Start_Web_Sync", ex.Message);
                        }

                    }
                    // Set whenever the download returned a positive value, even if some lines
                    // failed to parse.
                    Web_Sync_OK = true;
                } else
                {
                    Web_Sync_OK = false;
                }


            }
            catch (Exception)
            {
                Web_Sync_OK = false;
            }

            // When a new-version check could not reach the master list, the request type is
            // changed so the listener receives No_Updates_New_Version instead.
            switch (FUN_SEL)
            {
                case (int)Web_Sync_Function_SEL.Update_New_Version_Check:
                    if (Web_Sync_OK == false)
                    {
                        FUN_SEL = (int)Web_Sync_Function_SEL.No_Updates_New_Version;
                    }
                    break;
                case (int)Web_Sync_Function_SEL.Download_LIB_by_Case_ID:

                    break;
            }
            // Runs even after a failed sync; with an empty Map_Obj it reports empty update
            // strings.
            DEV_CAP_LIST = Create_Update_List(FUN_SEL);
            // DEV_CAP_LIST can be null here if building the descriptor threw.
            UI_Event?.Invoke(DEV_CAP_LIST);
            return;
        }

        /// <summary>
        /// Wraps the update info into one descriptor tagged as the external-library loader
        /// capability, with no device category and device ID 0.
        /// </summary>
        private List<Device_Capability_Desp> Create_Update_List(int Fun_Sel)
        {
            List<Device_Capability_Desp> DEV_CAP_LIST = new List<Device_Capability_Desp>();
            Device_Capability_Desp DCD = new Device_Capability_Desp();
            try
            {
                DCD.Support_Flag = (int)Capability_ID_Enum.IXTELIO_EXT_LIB_Loader;
                DCD.Device_Category_ID = (int)Category_ID_Enum.Null_Category;
                DCD.Device_ID = 0;
                DCD.Device_Desp_Name = "LIB Update";
                DCD.Ext_Desp = Get_Update_Info_Json_String(ref this.Update_List);
                // Ext_Desp already holds "Update_List" and "Update_List_UpToDate", so the request
                // type is added as a third key.
                DCD.Ext_Desp.Add("Fun_Sel", Fun_Sel.ToString());
                DEV_CAP_LIST.Add(DCD);


            }
            catch (Exception ex)
            {
                // On any exception the listener receives null rather than an empty list.
                DEV_CAP_LIST = null;
                Log_Fun.Save_to_Log("", ex.Message);
            }

            return DEV_CAP_LIST;
        }

        /// <summary>
        /// Update_List is passed by ref to the field, so adding to this.Update_List and serializing
        /// the parameter both touch the same list. The dictionary always ends with both keys,
        /// "Update_List" and "Update_List_UpToDate", each an empty string when nothing qualifies.
        /// </summary>
        private Dictionary<string, string> Get_Update_Info_Json_String(ref List<UpdateItemInfo> Update_List)
        {
            Dictionary<string, string> NewDict = new Dictionary<string, string>();

            try
            {
                string dlurl = Download_Lib_Class.Get_DL_Server_Addr();
                string localfile = "";
                string webfile = "";
                List<UpdateItemInfo> UptoDate_Lst = new List<UpdateItemInfo>();
                // Requested names with no map entry, a failed ver2.ini download, an ApName
                // mismatch or a size mismatch are skipped without an item.
                foreach (string Lib_Class_Name in this.Lib_Class_List)
                {
                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() ", Lib_Class_Name);
                    Download_Lib_Map_Class MapObj = this.Map_Obj.Find(X => X.Class_name.CompareTo(Lib_Class_Name) == 0);
                    if (MapObj != null)
                    {
                        // Each library has its own ver2.ini under its LIB folder on the server.
                        string verpath = dlurl + @"WELMELIO/" + MapObj.LIB + "/ver2.ini";
                        // Saved per class name under Lib\Download, so two libraries never
                        // overwrite each other's file.
                        localfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Lib\Download\" + MapObj.Class_name + @"_ver2.ini");
                        if ((HTTP_LIB.HTTP_DL_LIB.Get_File_By_HTTP_Request_2(verpath, localfile) != 0))
                        {
                            VerInfo App_ver_info = ReadIni2(localfile);
                            // ReadIni2 returns a null Name for a missing or incomplete file, so
                            // this check also drops unreadable files.
                            if (string.Compare(App_ver_info.Name, MapObj.LIB) == 0)
                            {
                                webfile = dlurl + @"WELMELIO/" + MapObj.LIB + "/" + MapObj.LIB + "_" + App_ver_info.ver + ".exe";

                                int IntFileSize;
                                string StrFileInfo;
                                HTTP_LIB.HTTP_DL_LIB.Get_File_Header_VIA_HTTP(webfile, out IntFileSize, out StrFileInfo);
                                // The item is listed only if the server reports a non-zero size
                                // equal to the Size key, so a missing Size key (0) always skips
                                // the library.
                                if ((IntFileSize != 0) && (IntFileSize == App_ver_info.size))
                                {
                                    UpdateItemInfo NewItem = new UpdateItemInfo();
                                    NewItem.FileSize = Get_Size_Str((int)App_ver_info.size);
                                    NewItem.GroupName = UpdateGroup.UpdateDownload;
                                    NewItem.isSelected = true;
                                    NewItem.ItemDescription = new DetailInformation();
                                    NewItem.ItemDescription.Category = UpdateType.LIB_Driver;
                                    // Safe to index because ReadIni2 adds "eng" whenever it
                                    // returns a non-null Name.
                                    NewItem.ItemDescription.Descriptions = App_ver_info.dicDesc["eng"];
                                    NewItem.ItemDescription.FileSize = App_ver_info.size.ToString();
                                    NewItem.ItemDescription.ProductType = Category_ID_Enum.Null_Category;
                                    NewItem.ItemDescription.ReleasedDate = App_ver_info.dt.ToShortDateString();
                                    NewItem.ItemDescription.Version = App_ver_info.ver;
                                    NewItem.ItemType = UpdateType.LIB_Driver;
                                    NewItem.Link = webfile;
                                    NewItem.Name = App_ver_info.Desc;
                                    NewItem.NewVersion = App_ver_info.ver;
                                    NewItem.Product = Category_ID_Enum.Null_Category;
                                    // Only one specific ApName is marked as needing a restart
                                    // after the update.
                                    if ((App_ver_info.Name.CompareTo("IXTELIO_Notebook") == 0))
                                    {
                                        NewItem.RequireRestart = true;
                                    }
                                    else
                                    {
                                        NewItem.RequireRestart = false;

                                    }
                                    // Installed version of the same LIB; Check_Version treats
                                    // "N/A" as not installed.
                                    NewItem.Version = GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version(MapObj.LIB);
                                    // Only newer versions go into the update list.
                                    if (Check_Version(NewItem.NewVersion, NewItem.Version))
                                    {
                                        this.Update_List.Add(NewItem);

                                    }
                                    // Every validated item goes into the full list, newer or not,
                                    // so the listener can show up-to-date libraries too.
                                    UptoDate_Lst.Add(NewItem);
                                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() OK " , "Installed Lib:" + MapObj.LIB + " CurrentVersion:" + NewItem.Version + " WebVersion:" + NewItem.NewVersion);
                                } else
                                {

                                    Log_Fun.Save_to_Log("Get_Update_Info_Json_String() Fail-Size not Correct ", "Installed Lib:" + MapObj.LIB + " F_size:" + IntFileSize.ToString() + " AP_info.size:" + App_ver_info.size.ToString()+ " AP_info.ver:" + App_ver_info.ver);
                                }

                            }

                        }
                    }
                }
                // Both lists are serialized to JSON strings; an empty list is sent as "" rather
                // than "[]".
                if (this.Update_List.Count != 0)
                {
                    NewDict.Add("Update_List", Json_Fun.Get_Json_String(Update_List, typeof(List<UpdateItemInfo>)));
                } else
                {
                    NewDict.Add("Update_List", "");
                }
                if (UptoDate_Lst.Count != 0)
                {
                    NewDict.Add("Update_List_UpToDate", Json_Fun.Get_Json_String(UptoDate_Lst, typeof(List<UpdateItemInfo>)));
                }
                else
                {
                    NewDict.Add("Update_List_UpToDate", "");
                }


            }
            catch (Exception ex)
            {
                // Clearing first drops any half-built keys, so the dictionary still holds exactly
                // the two expected keys.
                NewDict.Clear();
                NewDict.Add("Update_List", "");
                NewDict.Add("Update_List_UpToDate", "");
                Log_Fun.Save_to_Log("", ex.Message);
            }


            return NewDict;
        }

        /// <summary>
        /// Integer division truncates, for example 1536 gives "1KB". The thresholds are strict, so
        /// exactly 1024 gives "1024Byte" and 1048576 gives "1024KB".
        /// </summary>
        private string Get_Size_Str(int Size_Byte)
        {
            string SizeStr = "";
            if (Size_Byte > (1024 * 1024))
            {
                SizeStr = (Size_Byte / (1024 * 1024)).ToString() + "MB";
            } else if (Size_Byte > 1024) {

                SizeStr = (Size_Byte / 1024).ToString() + "KB";
            }
            else
            {
                SizeStr = Size_Byte.ToString() + "Byte";
            }

            return SizeStr;
        }

        /// <summary>
        /// Returns true only when New_Version is strictly greater than Current_Version, compared as
        /// major.minor.build.revision.
        /// </summary>
        private bool Check_Version(string New_Version, string Current_Version)
        {
            bool Result = false;
            try
            {
                string[] New_Parts;
                string[] Current_Parts;

                New_Parts = New_Version.Split('.');
                Current_Parts = Current_Version.Split('.');
                int New_Num;
                int Current_Num;

                int Current_Major = 0;
                int Current_Minor = 0;
                int Current_Build = 0;
                int Current_Revision = 0;

                int New_Major = 0;
                int New_Minor = 0;
                int New_Build = 0;
                int New_Revision = 0;

                if (New_Parts.Length != Current_Parts.Length)
                {
                    if (Current_Version.CompareTo("N/A") == 0)
                    {
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }

                }
                else
                {
                    // Parts beyond the fourth are ignored, and missing parts stay 0.
                    for (int i = 0; i < New_Parts.Length; i++)
                    {
                        // If either side of a position is not numeric, both sides keep 0 for that
                        // position, so "1.x" and "1.y" compare as equal.
                        if (int.TryParse(New_Parts[i], out New_Num) && int.TryParse(Current_Parts[i], out Current_Num))
                        {

                            switch (i)
                            {
                                case 0:
                                    New_Major = New_Num;
                                    Current_Major = Current_Num;
                                    break;
                                case 1:
                                    New_Minor = New_Num;
                                    Current_Minor = Current_Num;
                                    break;
                                case 2:
                                    New_Build = New_Num;
                                    Current_Build = Current_Num;
                                    break;
                                case 3:
                                    New_Revision = New_Num;
                                    Current_Revision = Current_Num;
                                    break;
                                default:
                                    break;
                            }


                        }
                    }


                    // A negative part makes the Version constructor throw, which ends in the catch
                    // and returns false.
                    Version New_Ver = new Version(New_Major, New_Minor, New_Build, New_Revision);
                    Version Current_Ver = new Version(Current_Major, Current_Minor, Current_Build, Current_Revision);

                    if (New_Ver.CompareTo(Current_Ver) > 0)
                    {
                        //get more newer
                        Result = true;
                    }

                }
            }
            catch (Exception)
            {
                // Any failure, including null input, counts as no update.
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Decode Ver2.ini 
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        private VerInfo ReadIni2(string fullPath)
        {
            // ApName, Ver and ApNum in the Info section are required; if any is missing the
            // default VerInfo is returned. The other keys fall back to defaults.
            VerInfo v = new VerInfo();
            // One buffer is reused for every read; each call overwrites its content, so values are
            // taken from it right after each call.
            StringBuilder sb = new StringBuilder(512);
            // A missing file gives the same default result as an incomplete one, so callers need
            // only check Name.
            if (!File.Exists(fullPath))
            {
                v = new VerInfo();
                return v;
            }
            try
            {
                // The "unknown" default doubles as the missing-key marker checked on the next
                // lines.
                GetPrivateProfileString("Info", "ApName", "unknown", sb, 512, fullPath);
                v.dicDesc = new Dictionary<string, string>();
                v.Name = sb.ToString();
                if (v.Name == "unknown")
                {
                    v = new VerInfo();
                    return v;
                }
                GetPrivateProfileString("Info", "Ver", "unknown", sb, 512, fullPath);
                v.ver = sb.ToString();
                if (v.ver == "unknown")
                {
                    v = new VerInfo();
                    return v;
                }

                // -1 serves as the missing marker, so a file that literally sets ApNum to -1 is
                // also rejected.
                v.ApNum = GetPrivateProfileInt("Info", "ApNum", -1, fullPath);
                if (v.ApNum == -1)
                {
                    v = new VerInfo();
                    return v;
                }

                GetPrivateProfileString("Info", "DisplayName", "NORRANO LIB", sb, 512, fullPath);
                v.Desc = sb.ToString();
                GetPrivateProfileString("Info", "Size", "0", sb, 512, fullPath);
                // A value that does not parse leaves size at 0, which later fails the size check
                // in Get_Update_Info_Json_String.
                Int64.TryParse(sb.ToString(), out v.size);
                GetPrivateProfileString("Info", "Date", "0", sb, 512, fullPath);
                if (!DateTime.TryParse(sb.ToString(), out v.dt))
                {
                    v.dt = DateTime.Today;
                }

                // The English text becomes the default for every other language below, so every
                // language code gets a usable entry.
                GetPrivateProfileString("Description", "eng", "unknown", sb, 512, fullPath);
                string eng = sb.ToString();
                v.dicDesc.Add("eng", eng);
                GetPrivateProfileString("Description", "ara", eng, sb, 512, fullPath);
                v.dicDesc.Add("ara", sb.ToString());
                GetPrivateProfileString("Description", "chs", eng, sb, 512, fullPath);
                v.dicDesc.Add("chs", sb.ToString());
                GetPrivateProfileString("Description", "cht", eng, sb, 512, fullPath);
                v.dicDesc.Add("cht", sb.ToString());
                GetPrivateProfileString("Description", "fra", eng, sb, 512, fullPath);
                v.dicDesc.Add("fra", sb.ToString());
                GetPrivateProfileString("Description", "ger", eng, sb, 512, fullPath);
                v.dicDesc.Add("ger", sb.ToString());
                GetPrivateProfileString("Description", "ind", eng, sb, 512, fullPath);
                v.dicDesc.Add("ind", sb.ToString());
                GetPrivateProfileString("Description", "ita", eng, sb, 512, fullPath);
                v.dicDesc.Add("ita", sb.ToString());
                GetPrivateProfileString("Description", "jap", eng, sb, 512, fullPath);
                v.dicDesc.Add("jap", sb.ToString());
                GetPrivateProfileString("Description", "kor", eng, sb, 512, fullPath);
                v.dicDesc.Add("kor", sb.ToString());
                GetPrivateProfileString("Description", "per", eng, sb, 512, fullPath);
                v.dicDesc.Add("per", sb.ToString());
                GetPrivateProfileString("Description", "pol", eng, sb, 512, fullPath);
                v.dicDesc.Add("pol", sb.ToString());
                GetPrivateProfileString("Description", "por", eng, sb, 512, fullPath);
                v.dicDesc.Add("por", sb.ToString());
                GetPrivateProfileString("Description", "rus", eng, sb, 512, fullPath);
                v.dicDesc.Add("rus", sb.ToString());
                GetPrivateProfileString("Description", "spa", eng, sb, 512, fullPath);
                v.dicDesc.Add("spa", sb.ToString());
                GetPrivateProfileString("Description", "swe", eng, sb, 512, fullPath);
                v.dicDesc.Add("swe", sb.ToString());
                GetPrivateProfileString("Description", "tha", eng, sb, 512, fullPath);
                v.dicDesc.Add("tha", sb.ToString());
                GetPrivateProfileString("Description", "tur", eng, sb, 512, fullPath);
                v.dicDesc.Add("tur", sb.ToString());
                GetPrivateProfileString("Description", "vie", eng, sb, 512, fullPath);
                v.dicDesc.Add("vie", sb.ToString());
            }
            catch (Exception ex)
            {
                Log_Fun.Save_to_Log("ReadIni2", ex.Message);
                v = new VerInfo();
                return v;
            }

            return v;
        }

    }
}
