/*
 * Exercises the module loader end to end: the class map read from a file of one JSON object per
 * line, hardware-ID lookups that ask GvLoader's device.db before the map, registry lookups of
 * module DLLs and installed versions, reflection loading of a class from a DLL, and wiring a
 * loaded control's callbacks into sync and update lists. Each test writes only the registry values
 * or map lines it needs. xUnit builds a fresh instance per test and calls Dispose afterwards,
 * which removes both registry trees, the map file and device.db and resets the working folder, so
 * every test starts empty whatever ran before it. LoadModule is the shared route to a live module
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The module loader against a registry of the test run, with the stand-in module ucVga.dll
    /// (stubs/StubModule) in the run folder.
    /// </summary>
    public class ExtLibLoaderTests : IDisposable
    {
        /// <summary>
        /// Maps a full class name to its DLL file name. It is internal so the web-sync tests can
        /// reuse it.
        /// </summary>
        internal const string Modules = @"SOFTWARE\NORRANO\PriviNor";
        /// <summary>
        /// Holds "&lt;name&gt; Version" values, read as installed versions, next to other values
        /// such as "Install Path" that the version listing leaves out.
        /// </summary>
        internal const string Versions = @"SOFTWARE\NORRANO\Control Center";
        /// <summary>
        /// Used both as a registry value name and as the type name the loader must create from
        /// ucVga.dll.
        /// </summary>
        private const string Module = "ucVga.Vga_Controler";
        /// <summary>
        /// The loader reads the class map from exactly this path under the run folder's Lib
        /// subfolder.
        /// </summary>
        private static readonly string MapFile = Path.Combine(TestEnv.RunFolder, "Lib", "CalssMapJson.txt");
        private readonly RegistryKey _machine = TestEnv.LocalMachine();

        public void Dispose()
        {
            // Passing false makes a missing tree a no-op, so tests that never wrote these keys
            // still clean up.
            _machine.DeleteSubKeyTree(Modules, false);
            _machine.DeleteSubKeyTree(Versions, false);
            File.Delete(MapFile);
            // device.db is written relative to the working folder by the hardware-ID test;
            // deleting it keeps GvLoader from answering in later tests.
            File.Delete(Path.Combine(TestEnv.RunFolder, "device.db"));
            // Load_Lib and other tests move the working folder. Resetting it keeps relative names
            // such as "device" resolving to the run folder.
            Directory.SetCurrentDirectory(TestEnv.RunFolder);
        }

        /// <summary>
        /// asNameValue alternates name and value. For example, ("VGA Version", "1.2.0", "Install
        /// Path", "/opt") writes two string values. An odd count would index past the end on the
        /// last name.
        /// </summary>
        internal static void SetValues(RegistryKey oMachine, string sKey, params string[] asNameValue)
        {
            // CreateSubKey opens the key when it already exists, so repeated calls add values to
            // the same key.
            using (RegistryKey oKey = oMachine.CreateSubKey(sKey))
            {
                for (int i = 0; i < asNameValue.Length; i += 2)
                {
                    oKey.SetValue(asNameValue[i], asNameValue[i + 1]);
                }
            }
        }

        private static void WriteMap(params string[] asLines)
        {
            // WriteAllLines needs the Lib folder to exist. Each argument becomes one line of the
            // map.
            Directory.CreateDirectory(Path.GetDirectoryName(MapFile));
            File.WriteAllLines(MapFile, asLines);
        }

        private static ucVga.Vga_Controler LoadModule()
        {
            List<Assembly> oDlls = new List<Assembly>();
            // The cast only succeeds if Load_Lib creates the very type this project compiles
            // against. The ref list collects the assemblies it loads.
            return (ucVga.Vga_Controler)GCC_Lib_Loader_Class.Load_Lib(Module, "ucVga.dll", ref oDlls);
        }

        [Fact]
        public void Get_Class_Map_From_File_ReadsOneObjectALine_SkipsBadLines()
        {
            GCC_Lib_Loader_Class oLoader = new GCC_Lib_Loader_Class();
            // No map file exists at this point, so the count of loaded entries is 0.
            Assert.Equal(0, oLoader.Get_Class_Map_From_File());

            // The middle line is not JSON. The count of 2 below shows it is skipped and reading
            // carries on past it.
            WriteMap("{\"HW_ID\":\"VID_1044\",\"Class_name\":\"ucMouse.Ms_Controler\"}", "not json", "{\"HW_ID\":\"1044\",\"Class_name\":\"second\"}");
            Assert.Equal(2, oLoader.Get_Class_Map_From_File());
            // The entries keep file order, which is the order the ID lookup searches.
            Assert.Equal(new[] { "ucMouse.Ms_Controler", "second" }, oLoader.Class_Map_List.Select(X => X.Class_name));
            // A reload replaces the list.
            Assert.Equal(2, oLoader.Get_Class_Map_From_File());
        }

        [Fact]
        public void Get_Classname_By_ID_AsksGvLoaderFirst_ThenTheFirstMatchingMapEntry()
        {
            // Contains "VEN_10DE", the first map entry's HW_ID, so the map answers while there is
            // no device.db.
            const string VgaId = @"PCI\VEN_10DE&DEV_2520&SUBSYS_1234ABCD";
            WriteMap("{\"HW_ID\":\"VEN_10DE\",\"Class_name\":\"mapped.Vga\"}", "{\"HW_ID\":\"VID_1044\",\"Class_name\":\"first\"}", "{\"HW_ID\":\"1044\",\"Class_name\":\"second\"}");
            GCC_Lib_Loader_Class oLoader = new GCC_Lib_Loader_Class();
            oLoader.Get_Class_Map_From_File();

            Assert.Equal("mapped.Vga", oLoader.Get_Classname_By_ID(VgaId));
            // This ID contains both "VID_1044" and "1044". The earlier map line wins, giving
            // "first" rather than "second".
            Assert.Equal("first", oLoader.Get_Classname_By_ID(@"HID\VID_1044&PID_7A39"));
            // With no matching entry the result is an empty string, not null.
            Assert.Equal("", oLoader.Get_Classname_By_ID(@"HID\VID_FFFF&PID_0001"));

            // The key holds the ID's SUBSYS_1234ABCD as ABCD_1234. Once device.db knows it,
            // GvLoader's class name replaces the map's "mapped.Vga".
            GvLoaderTests.MakeDeviceDb("device", "{\"10DE_ABCD_1234_2520\":{\"ModelName\":\"V1\",\"Version\":\"1.0\"}}");
            Assert.Equal(Module, oLoader.Get_Classname_By_ID(VgaId));
        }

        [Fact]
        public void RegistryLookups_ReadTheModulesAndVersions()
        {
            GCC_Lib_Loader_Class oLoader = new GCC_Lib_Loader_Class();
            // With neither key written, every lookup gives its empty result: "", 0, an empty list
            // or false.
            Assert.Equal("", GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_From_Key(Module));
            Assert.Equal("", GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version("VGA"));
            Assert.Equal(0, GCC_Lib_Loader_Class.Check_installed_Outher_Lib());
            Assert.Empty(oLoader.Get_All_Version());
            Assert.False(oLoader.Get_Lib_Path(Module));

            // Four class-to-DLL entries. After they exist, Check_installed_Outher_Lib returns 1
            // instead of 0.
            SetValues(_machine, Modules, Module, "ucVga.dll", "GBT_MB_Update.GBT_MB_UpdateControl", "a.dll",
                      "GBT_RGB_Sync_Control.RGB_Sync_UI", "b.dll", "Update_Center.UpdateCenterControl", "c.dll");
            SetValues(_machine, Versions, "VGA Version", "1.2.0", "Install Path", "/opt");

            Assert.Equal("ucVga.dll", GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_From_Key(Module));
            Assert.Equal("1.2.0", GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version("VGA"));
            // No "KB Version" value exists, so the answer is "N/A", which the web-sync rule treats
            // as not installed.
            Assert.Equal("N/A", GCC_Lib_Loader_Class.Get_Ext_WIN32_LIB_Current_Version("KB"));
            // Only the " Version" value is listed, formatted as "name,value"; "Install Path" is
            // left out.
            Assert.Equal(new[] { "VGA Version,1.2.0" }, oLoader.Get_All_Version());
            Assert.Equal(1, GCC_Lib_Loader_Class.Check_installed_Outher_Lib());

            // The first call adds an entry to Lib_List and returns true. A repeat for the same
            // class returns false and adds nothing, so the list keeps one entry.
            Assert.True(oLoader.Get_Lib_Path(Module));
            Assert.False(oLoader.Get_Lib_Path(Module));
            Assert.False(oLoader.Get_Lib_Path("unknown.Class"));
            Assert.False(oLoader.Get_Lib_Path(""));
            Assert.Equal("ucVga.dll", oLoader.Lib_List.Single().LIB_Path);
        }

        [Fact]
        public void Load_Lib_CreatesTheClass_OrGivesNull()
        {
            List<Assembly> oDlls = new List<Assembly>();
            // Starting from the temp folder shows that the relative DLL name is still found.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Assert.IsType<ucVga.Vga_Controler>(GCC_Lib_Loader_Class.Load_Lib(Module, "ucVga.dll", ref oDlls));
            // Each successful load appends its assembly to the caller's list.
            Assert.Single(oDlls);
            // The working directory is back at the run folder.
            Assert.Equal(TestEnv.RunFolder.TrimEnd('/'), Directory.GetCurrentDirectory());
            // A class absent from the DLL, an absent DLL and an empty file name each give null
            // rather than an exception.
            Assert.Null(GCC_Lib_Loader_Class.Load_Lib("ucVga.Missing", "ucVga.dll", ref oDlls));
            Assert.Null(GCC_Lib_Loader_Class.Load_Lib(Module, "missing.dll", ref oDlls));
            Assert.Null(GCC_Lib_Loader_Class.Load_Lib(Module, "", ref oDlls));
        }

        [Fact]
        public void Get_Ext_WIN32_Lib_From_All_Key_KeepsTheModulesThatLoad()
        {
            // One good entry, one class the DLL lacks, and one DLL that does not exist.
            SetValues(_machine, Modules, Module, "ucVga.dll", "ucVga.Missing", "ucVga.dll", "ucKb.Kb_Controler", "missing.dll");
            GCC_Lib_Loader_Class oLoader = new GCC_Lib_Loader_Class();

            // Only entries whose class actually loads are returned and kept in Lib_List.
            Assert.Equal(new[] { Module }, oLoader.Get_Ext_WIN32_Lib_From_All_Key());
            UserControl_Obj_Class oLoaded = oLoader.Lib_List.Single();
            Assert.Equal((Module, "ucVga.dll"), (oLoaded.Class_Name, oLoaded.LIB_Path));
            // A module created on this path reports Culture "zh-TW".
            Assert.Equal("zh-TW", ((ucVga.Vga_Controler)oLoaded.UI_Controler).Culture);
        }

        [Fact]
        public void Get_Ext_WIN32_Lib_By_File_ListsTheExportedTypes()
        {
            List<Type> oTypes = GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_By_File(Path.Combine(TestEnv.RunFolder, "ucVga.dll"));
            // The DLL yields exactly one type, the controller.
            Assert.Equal(new[] { Module }, oTypes.Select(X => X.FullName));
        }

        [Fact]
        public void Ini_User_Control_LinksTheModule()
        {
            ucVga.Vga_Controler oModule = LoadModule();
            List<Device_Capability_Desp> oPosted = null;
            UserControl_Obj_Class oControl = new UserControl_Obj_Class();

            // The handler is passed to the module, and 42 is handed over as its hotkey window.
            oControl.Ini_User_Control(oModule, new IXTELIO_Capability_Event_delegate(X => oPosted = X), (IntPtr)42);

            Assert.True(oControl.Ini_Success);
            Assert.Same(oModule, oControl.UI_Controler);
            Assert.Equal((IntPtr)42, oModule.Hotkey_Window);
            Device_Capability_Desp oDevice = new Device_Capability_Desp { Device_ID = 7 };
            oControl.ucSyncRGB(oDevice);
            oControl.ucSyncUI_Fun(oDevice);
            oControl.ucSyncDevice_Fun(oDevice);
            // Each linked delegate forwards to the module, which records one string per call in
            // Calls, in call order.
            oControl.ucMessage_handler_fun(5, IntPtr.Zero, IntPtr.Zero);
            Assert.True(oControl.ucCheckUSBDeviceOwner_Fun("USB1"));
            Assert.Same(oModule, oControl.Get_Setting_Page_Fun.Invoke(oModule, null));
            Assert.Equal(new[] { "SyncRGB 7", "SyncUI 7", "SyncDevice 7", "Message_handler 5", "CheckUSBDeviceOwner USB1", "Get_Setting_Page" }, oModule.Calls);
            // One of those calls hands the device back through the capability handler as a
            // one-item list.
            Assert.Same(oDevice, oPosted.Single());

            // Without a handler nothing is linked, yet it counts as success.
            UserControl_Obj_Class oBare = new UserControl_Obj_Class();
            oBare.Ini_User_Control(oModule, null, IntPtr.Zero);
            Assert.True(oBare.Ini_Success);
            Assert.Null(oBare.ucSyncRGB);
            Assert.Null(oBare.UI_Controler);

            // A handler of the wrong type fails the setup.
            oBare.Ini_User_Control(oModule, new Action(() => { }), IntPtr.Zero);
            Assert.False(oBare.Ini_Success);
        }

        [Fact]
        public void Sync_Fun_Class_KeepsOneEntryADevice()
        {
            UserControl_Obj_Class oFirst = new UserControl_Obj_Class();
            oFirst.Ini_User_Control(LoadModule(), new IXTELIO_Capability_Event_delegate(X => { }), IntPtr.Zero);
            UserControl_Obj_Class oSecond = new UserControl_Obj_Class();
            oSecond.Ini_User_Control(LoadModule(), new IXTELIO_Capability_Event_delegate(X => { }), IntPtr.Zero);
            Device_Capability_Desp oDevice = new Device_Capability_Desp { Device_ID = 3, Device_Category_ID = 2 };
            List<Device_Sync_Info> oList = new List<Device_Sync_Info>();

            Assert.True(Sync_Fun_Class.Set_Sync_Fun(oFirst, oDevice, ref oList));
            // The same Device_ID with another category adds a second entry rather than replacing
            // the first.
            Assert.True(Sync_Fun_Class.Set_Sync_Fun(oFirst, new Device_Capability_Desp { Device_ID = 3, Device_Category_ID = 1 }, ref oList));
            // Clearing the flag by hand shows that the later update for device 3, category 2 keeps
            // it at 0.
            oList[0].Support_Flag = 0;
            // The same device and category again updates oList[0] in place, swapping in oSecond's
            // ucSyncRGB.
            Assert.True(Sync_Fun_Class.Set_Sync_Fun(oSecond, oDevice, ref oList));
            // A null control is refused and the list is not touched.
            Assert.False(Sync_Fun_Class.Set_Sync_Fun(null, oDevice, ref oList));

            Assert.Equal(2, oList.Count);
            Device_Sync_Info oFound = Sync_Fun_Class.Find_Rgb_Sync_Fun(oDevice, oList);
            Assert.Same(oList[0], oFound);
            Assert.Equal(((Category_ID_Enum)2, 0), (oFound.Device_Category_ID, oFound.Support_Flag));
            Assert.Same(oSecond.ucSyncRGB, oFound.syncRGB);
            Assert.Equal(Capability_Keys.CAP_SYNC_LIGHT, oList[1].Support_Flag);
            // Device 4 has no entry, so the lookup gives null.
            Assert.Null(Sync_Fun_Class.Find_Rgb_Sync_Fun(new Device_Capability_Desp { Device_ID = 4, Device_Category_ID = 2 }, oList));

            // The middle control was never initialised and has no ucSyncRGB. It is skipped, and
            // the others keep their order, each flagged CAP_SYNC_LIGHT.
            List<Device_Sync_Info> oCreated = Sync_Fun_Class.Create_Sync_List(new List<UserControl_Obj_Class> { oFirst, new UserControl_Obj_Class(), oSecond });
            Assert.Equal(new[] { oFirst.ucSyncRGB, oSecond.ucSyncRGB }, oCreated.Select(X => X.syncRGB));
            Assert.All(oCreated, X => Assert.Equal(Capability_Keys.CAP_SYNC_LIGHT, X.Support_Flag));
        }

        [Fact]
        public void Create_Liveupdate_List_ReturnsTheItemsTheModuleAnswers()
        {
            ucVga.Vga_Controler oModule = LoadModule();
            oModule.Update_Items.Add(new UpdateItemInfo { Name = "VGA BIOS", NewVersion = "F2" });
            oModule.Update_Items.Add(new UpdateItemInfo { Name = "VGA Tool", NewVersion = "1.1" });
            // UI_Controler is set directly; Create_Liveupdate_List needs no prior
            // Ini_User_Control.
            UserControl_Obj_Class oControl = new UserControl_Obj_Class { UI_Controler = oModule };

            // The list is built by calling the module's Ini_User_Control with the device ID and
            // CAP_UPDATE_MAIN_LIST, then reading its Update_Items.
            List<UpdateItemInfo> oItems = new LiveUpdate().Create_Liveupdate_List(oControl, new Device_Capability_Desp { Device_ID = 9 });

            Assert.Equal(new[] { "VGA BIOS F2", "VGA Tool 1.1" }, oItems.Select(X => X.Name + " " + X.NewVersion));
            Assert.Equal("Ini_User_Control 9 " + Capability_Keys.CAP_UPDATE_MAIN_LIST, oModule.Calls.Single());
            // No control to ask: an empty list.
            Assert.Empty(new LiveUpdate().Create_Liveupdate_List(new UserControl_Obj_Class(), new Device_Capability_Desp()));
        }
    }
}
