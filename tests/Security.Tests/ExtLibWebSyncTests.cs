/*
 * Checks update discovery against a local FolderServer. Publish puts three things on the server
 * for each module: a line in the shared WELMELIO/ver2.ini index, a per-module ver2.ini with
 * version, declared size, date and description, and an installer file. Installed versions come
 * from the registry Versions key. Sync runs Start_Web_Sync in new-version-check mode and returns
 * the Ext_Desp dictionary of its single "LIB Update" event. In that dictionary, "Update_List"
 * holds newer modules and "Update_List_UpToDate" holds every module that passed checking, both as
 * JSON. Dispose stops the server and removes the registry values and downloaded files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExtLIB_Loader_Lib;
using GBT_Comm_Fun;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Web_Sync_Class against a FolderServer at the address App.config's ExtLIB.DownloadServer
    /// names, with the installed versions in the test run's registry.
    /// </summary>
    public class ExtLibWebSyncTests : IDisposable
    {
        private readonly RegistryKey _machine = TestEnv.LocalMachine();
        /// <summary>
        /// Accumulates index lines, so each Publish rewrites the index with every module published
        /// so far.
        /// </summary>
        private readonly List<string> _modules = new List<string>();
        /// <summary>
        /// Not readonly: tests dispose and null it to take the server down, and Dispose uses ?. for
        /// that case.
        /// </summary>
        private FolderServer _server = new FolderServer();

        public void Dispose()
        {
            _server?.Dispose();
            _machine.DeleteSubKeyTree(ExtLibLoaderTests.Versions, false);
            // The index ver2.ini and the Download folder of per-module ini files are what
            // Start_Web_Sync leaves under Lib.
            File.Delete(Path.Combine(TestEnv.RunFolder, "Lib", "ver2.ini"));
            if (Directory.Exists(Path.Combine(TestEnv.RunFolder, "Lib", "Download")))
            {
                Directory.Delete(Path.Combine(TestEnv.RunFolder, "Lib", "Download"), true);
            }
        }

        /// <summary>
        /// Puts a module on the server: its line in ver2.ini, its own ver2.ini declaring iSize
        /// bytes, and its installer of iServedSize bytes.
        /// </summary>
        private void Publish(string sLib, string sVersion, int iSize, int iServedSize)
        {
            // For "VGA" the line names class "ucVGA.Controler" and LIB "VGA". That links the class
            // Sync passes, the server folder WELMELIO/VGA and the registry value "VGA Version".
            _modules.Add("{\"Class_name\":\"uc" + sLib + ".Controler\",\"LIB\":\"" + sLib + "\"}");
            _server.Put("WELMELIO/ver2.ini", string.Join("\n", _modules));
            // Size is the declared byte count. When it differs from the served installer's length,
            // the module is dropped from both lists.
            _server.Put("WELMELIO/" + sLib + "/ver2.ini", "[Info]\nApName=" + sLib + "\nVer=" + sVersion + "\nApNum=1\nDisplayName=" + sLib + " tool\nSize=" + iSize
                        + "\nDate=2024-03-05\n[Description]\neng=" + sLib + " fixes\n");
            // The installer is named "<lib>_<version>.exe", for example VGA_1.1.0.exe, and its
            // length is iServedSize.
            _server.Put("WELMELIO/" + sLib + "/" + sLib + "_" + sVersion + ".exe", new string('x', iServedSize));
        }

        /// <summary>Runs Start_Web_Sync for the classes and returns what its UI_Event carried.</summary>
        private static Dictionary<string, string> Sync(params string[] asLibs)
        {
            List<Device_Capability_Desp> oPosted = null;
            Web_Sync_Class oSync = new Web_Sync_Class();
            oSync.UI_Event += X => oPosted = X;
            oSync.Start_Web_Sync(new Web_Sync_Class.Web_Sync_Args_CLass
            {
                Lib_List = asLibs.Select(X => "uc" + X + ".Controler").ToList(),
                Fun_Sel = (int)Web_Sync_Function_SEL.Update_New_Version_Check,
            });
            // Single also asserts that exactly one UI event was raised.
            Assert.Equal("LIB Update", oPosted.Single().Device_Desp_Name);
            return oPosted.Single().Ext_Desp;
        }

        private static List<UpdateItemInfo> Items(string sJson)
        {
            // A list field can be an empty string rather than a JSON array, so it is mapped
            // straight to an empty list.
            return sJson.Length == 0 ? new List<UpdateItemInfo>() : JsonConvert.DeserializeObject<List<UpdateItemInfo>>(sJson);
        }

        [Fact]
        public void Start_Web_Sync_ListsNewerModules_AndLeavesOutAWrongSize()
        {
            // VGA is older than the server's copy, IXTELIO_Notebook is equal, and KB is older but
            // will be served with the wrong size.
            ExtLibLoaderTests.SetValues(_machine, ExtLibLoaderTests.Versions, "VGA Version", "1.0.0", "IXTELIO_Notebook Version", "2.0.0", "KB Version", "1.0.0");
            Publish("VGA", "1.1.0", 3000, 3000);
            Publish("IXTELIO_Notebook", "2.0.0", 100, 100);
            Publish("KB", "1.1.0", 3000, 2999);
            // A module whose ver2.ini is an error page is left out; the others are still checked.
            Publish("PAD", "1.0.0", 10, 10);
            _server.Put("WELMELIO/PAD/ver2.ini", "<html>Server error</html>");

            // PAD comes first to show that its failure does not stop the remaining modules from
            // being checked.
            Dictionary<string, string> oDesp = Sync("PAD", "VGA", "IXTELIO_Notebook", "KB");

            Assert.Equal(((int)Web_Sync_Function_SEL.Update_New_Version_Check).ToString(), oDesp["Fun_Sel"]);
            UpdateItemInfo oItem = Items(oDesp["Update_List"]).Single();
            // 3000 bytes gives 3000 / 1024 = 2 by integer division, hence "2KB". Version is the
            // installed one, NewVersion the server's, and Name is DisplayName.
            Assert.Equal(("2KB", "1.0.0", "1.1.0", "VGA tool", false), (oItem.FileSize, oItem.Version, oItem.NewVersion, oItem.Name, oItem.RequireRestart));
            Assert.Equal(FolderServer.BaseUrl + "WELMELIO/VGA/VGA_1.1.0.exe", oItem.Link);
            // The description keeps the declared Size as the raw string "3000", not the formatted
            // size.
            Assert.Equal(("VGA fixes", "3000", "1.1.0"), (oItem.ItemDescription.Descriptions, oItem.ItemDescription.FileSize, oItem.ItemDescription.Version));
            // The ini date is parsed and shown in the current culture's short date format.
            Assert.Equal(new DateTime(2024, 3, 5).ToShortDateString(), oItem.ItemDescription.ReleasedDate);
            List<UpdateItemInfo> oChecked = Items(oDesp["Update_List_UpToDate"]);
            // Both modules that passed checking appear, newer or not. KB, with its wrong size, and
            // PAD are absent. 100 bytes stays under 1024, hence "100Byte".
            Assert.Equal(new[] { "VGA tool", "IXTELIO_Notebook tool" }, oChecked.Select(X => X.Name));
            Assert.Equal(("100Byte", true), (oChecked[1].FileSize, oChecked[1].RequireRestart));
            // The files go into the suite's one Lib folder.
            Assert.True(File.Exists(Path.Combine(TestEnv.RunFolder, "Lib", "ver2.ini")));
            // Each per-module ini is saved as "<class name>_ver2.ini".
            Assert.True(File.Exists(Path.Combine(TestEnv.RunFolder, "Lib", "Download", "ucVGA.Controler_ver2.ini")));
        }

        [Fact]
        public void Start_Web_Sync_WithTheServerDown_ReportsNoUpdates()
        {
            Publish("VGA", "1.1.0", 3000, 3000);
            _server.Dispose();
            _server = null;

            Dictionary<string, string> oDesp = Sync("VGA");

            // With nothing reachable, the mode switches to No_Updates_New_Version and both lists
            // are empty strings.
            Assert.Equal(((int)Web_Sync_Function_SEL.No_Updates_New_Version).ToString(), oDesp["Fun_Sel"]);
            Assert.Equal(("", ""), (oDesp["Update_List"], oDesp["Update_List_UpToDate"]));
        }

        [Fact]
        public void Check_Internet_Connection_AsksTheDownloadServer()
        {
            Assert.True(Web_Sync_Class.Check_Internet_Connection());
            _server.Dispose();
            _server = null;
            // The result follows the download server alone: true while it runs, false once it is
            // disposed.
            Assert.False(Web_Sync_Class.Check_Internet_Connection());
        }

        // Not installed ("N/A") counts as older; versions of a different number of parts, or an
        // older one on the server, are not newer.
        [Fact]
        public void Start_Web_Sync_VersionRule()
        {
            ExtLibLoaderTests.SetValues(_machine, ExtLibLoaderTests.Versions, "KB Version", "1.0", "MS Version", "2.0.0.1");
            Publish("VGA", "1.1.0", 10, 10);
            Publish("KB", "1.1.0", 10, 10);
            Publish("MS", "2.0.0.0", 10, 10);

            Dictionary<string, string> oDesp = Sync("VGA", "KB", "MS");

            Assert.Equal("N/A", Items(oDesp["Update_List"]).Single().Version);
            Assert.Equal(3, Items(oDesp["Update_List_UpToDate"]).Count);
        }
    }
}
