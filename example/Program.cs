/*
 * Runs the module path end to end for the one hardware id given on the command line. The loader
 * reads its class map, maps the id to a class name, resolves that class's library path and loads
 * the module from it into an assembly list. The module, which may be null, is then linked into a
 * UserControl_Obj_Class with a callback that prints how many capabilities an event carries. Last,
 * CommonInfo fills Component's shared static state, which MasterTrigger and ReadFirmware then
 * read, so it must run before them.
 */
using CoreFrame;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Example
{
    /// <summary>
    /// Does the suite's main program's part with the libraries: resolves, loads and links the
    /// module for a hardware id, then reads the notebook's update list for this machine.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Any argument count other than exactly one prints the usage line and exits with 2,
            // which keeps it apart from the 0 of a completed run.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Example.exe <hardware id>");
                return 2;
            }

            GCC_Lib_Loader_Class Loader = new GCC_Lib_Loader_Class();
            // The map is read before the lookup by id on the next line, and its return value is
            // printed as the entry count.
            Console.WriteLine("Class map entries: " + Loader.Get_Class_Map_From_File());
            string Class_Name = Loader.Get_Classname_By_ID(args[0]);
            Console.WriteLine("Module class: " + Class_Name);

            UserControl_Obj_Class Control = new UserControl_Obj_Class();
            Control.Class_Name = Class_Name;
            Control.LIB_Path = GCC_Lib_Loader_Class.Get_Ext_WIN32_Lib_From_Key(Class_Name);
            List<Assembly> Lib_Dll_List = new List<Assembly>();
            IGBT_Usercontrol_Interface Module = GCC_Lib_Loader_Class.Load_Lib(Class_Name, Control.LIB_Path, ref Lib_Dll_List);
            // Load_Lib may give null, so the message checks for that before calling GetType.
            Console.WriteLine("Loaded: " + (Module == null ? "nothing" : Module.GetType().FullName + " from " + Control.LIB_Path));
            Control.Ini_User_Control(Module, new IXTELIO_Capability_Event_delegate(Cap_List => Console.WriteLine("Module event: " + Cap_List.Count)), IntPtr.Zero);
            Console.WriteLine("Linked: " + Control.Ini_Success + ", SyncRGB " + (Control.ucSyncRGB != null) + ", settings page " + (Control.Get_Setting_Page_Fun != null));

            Component.CommonInfo();
            // Name stays null when no list is served for this machine, which is why there is
            // fallback text.
            Console.WriteLine("Model: " + (Component.Name ?? "not served") + ", list: " + Component.Address);
            Console.WriteLine("Master switch: " + Component.MasterTrigger());
            // Only date, version, EC and link are used; the other eight out values are discarded.
            bool Has_Bios = Component.ReadFirmware(out string Date, out string Ver, out string Ec, out string Link, out _, out _, out _, out _, out _, out _, out _, out _);
            Console.WriteLine("BIOS entry: " + (Has_Bios ? Ver + " of " + Date + ", EC " + Ec + ", " + Link : "none"));
            return 0;
        }
    }
}
