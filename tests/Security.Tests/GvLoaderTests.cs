/*
 * Tests GvLoader, whose Check maps a hardware ID to a controller class name by looking up JSON
 * stored in device.db. device.db is a SQLite database with a devicelist table and one info column.
 * Entries are keyed by vendor, subsystem and device parts for VGA IDs and by VID_PID for HID
 * peripherals. Model-info lookups read the same entries. Check refreshes device.db from the
 * download server once per process when it is absent or at least two days old, so refresh cases
 * run in a new AppDomain. MakeDeviceDb builds both the local and the served copies. Dispose resets
 * the working folder and deletes the local copy.
 */
using System;
using System.Data.SQLite;
using System.IO;
using GvLoader;
using GvLoader.CommonUtil;
using Xunit;

namespace Security.Tests
{
    public class GvLoaderTests : IDisposable
    {
        /// <summary>
        /// Lower-case hex digits and a REV suffix show that the lookup upper-cases the parts and
        /// ignores the suffix.
        /// </summary>
        private const string VgaId = @"PCI\VEN_10de&DEV_2520&SUBSYS_1234abcd&REV_A1";
        /// <summary>
        /// Left without a closing brace, so tests append peripheral entries or just "}".
        /// </summary>
        private const string VgaJson = "{\"10DE_ABCD_1234_2520\":{\"ModelName\":\"GV-N3060\",\"Version\":\"1.0\"}";
        /// <summary>
        /// Keys are "&lt;VID&gt;_&lt;PID&gt;". Check maps 7A40 to ucPower.Power_Controler and finds
        /// 7A41 supported without changing the caller's value.
        /// </summary>
        private const string PeripheralJson = "\"1044_7A39\":{\"ModelName\":\"K1\",\"DeviceType\":\"0\",\"Report\":\"5\"},\"1044_7A40\":{\"ModelName\":\"P1\",\"DeviceType\":\"3\",\"Report\":\"6\"},\"1044_7A41\":{\"ModelName\":\"M1\",\"DeviceType\":\"6\",\"Report\":\"7\"}";
        private static string LocalDb => Path.Combine(TestEnv.RunFolder, "device.db");

        /// <summary>Makes name.db with SqliteUtil, as the server's and the local device.db are made.</summary>
        internal static void MakeDeviceDb(string sNameWithoutExtension, string sJson)
        {
            // The name has no extension; SqliteUtil adds ".db". A relative name resolves against
            // the working folder, which Dispose returns to the run folder.
            File.Delete(sNameWithoutExtension + ".db");
            Assert.True(SqliteUtil.CreateNewDatabase(sNameWithoutExtension));
            Assert.True(SqliteUtil.ConnectToDatabase(sNameWithoutExtension, out SQLiteConnection oConnection));
            Assert.True(SqliteUtil.CreateTable(oConnection, "devicelist", "info text"));
            // The whole JSON document is stored as one row.
            SqliteUtil.FillTable(oConnection, "devicelist", "info", sJson);
            SqliteUtil.CloseDatabase(oConnection);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(TestEnv.RunFolder);
            File.Delete(LocalDb);
        }

        [Fact]
        public void Check_NamesTheControllerOfKnownIds()
        {
            MakeDeviceDb("device", VgaJson + "," + PeripheralJson + "}");
            // Seeded so that the later case can show Check leaving the caller's value unchanged.
            string sLibrary = "caller";

            Assert.True(GvLoader.GvLoader.Check(VgaId, ref sLibrary));
            Assert.Equal("ucVga.Vga_Controler", sLibrary);
            Assert.True(GvLoader.GvLoader.Check(@"HID\VID_1044&PID_7A40&MI_00", ref sLibrary));
            Assert.Equal("ucPower.Power_Controler", sLibrary);
            // A MOUSEPAD is supported but has no controller of its own: the caller's value stays.
            Assert.True(GvLoader.GvLoader.Check(@"HID\VID_1044&PID_7A41", ref sLibrary));
            Assert.Equal("ucPower.Power_Controler", sLibrary);

            // An unknown VID gives false.
            Assert.False(GvLoader.GvLoader.Check(@"HID\VID_FFFF&PID_0001", ref sLibrary));
            // A known VID and PID under a USB prefix also gives false; for peripherals only HID
            // IDs match.
            Assert.False(GvLoader.GvLoader.Check(@"USB\VID_1044&PID_7A40", ref sLibrary));
            // device.db is read beside the program, whatever the working folder.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Assert.True(GvLoader.GvLoader.Check(VgaId, ref sLibrary));
            Assert.True(GvLoader.GvLoader.Check(@"HID\VID_1044&PID_7A40", ref sLibrary));
            File.Delete(LocalDb);
            // With no server in this test and no local copy, Check gives false.
            Assert.False(GvLoader.GvLoader.Check(VgaId, ref sLibrary));
        }

        [Fact]
        public void ModelInfo_ReadsTheKeyedEntries()
        {
            MakeDeviceDb("device", VgaJson + "," + PeripheralJson + "}");
            string sName = "", sVersion = "", sReport = "none";
            int iType = -1;

            // The key is built from the arguments in order and upper-cased: 10DE_ABCD_1234_2520.
            Assert.True(GvLoader.GvLoader.GetVGAModelInfo("10de", "abcd", "1234", "2520", ref sName, ref sVersion));
            Assert.Equal(("GV-N3060", "1.0"), (sName, sVersion));
            Assert.False(GvLoader.GvLoader.GetVGAModelInfo("10de", "abcd", "1234", "9999", ref sName, ref sVersion));

            Assert.True(GvLoader.GvLoader.GetPeripheralModelInfo("1044", "7a40", ref sName, ref iType, ref sReport));
            // DeviceType is parsed to an int. For 7A40 the report out-value stays at its old
            // "none", while 7A39 below sets "5".
            Assert.Equal(("P1", 3, "none"), (sName, iType, sReport));
            Assert.True(GvLoader.GvLoader.GetPeripheralModelInfo("1044", "7a39", ref sName, ref iType, ref sReport));
            Assert.Equal(("K1", 0, "5"), (sName, iType, sReport));
            Assert.False(GvLoader.GvLoader.GetPeripheralModelInfo("ffff", "0001", ref sName, ref iType, ref sReport));
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Assert.True(GvLoader.GvLoader.GetVGAModelInfo("10de", "abcd", "1234", "2520", ref sName, ref sVersion));
            Assert.True(GvLoader.GvLoader.GetPeripheralModelInfo("1044", "7a40", ref sName, ref iType, ref sReport));
        }

        [Fact]
        public void GetTimeStamp_IsUnixSeconds()
        {
            long lNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Seconds, not milliseconds. Two seconds either side allows for a clock tick between
            // the two reads.
            Assert.InRange(long.Parse(GvLoader.GvLoader.GetTimeStamp()), lNow - 2, lNow + 2);
        }

        // Check keeps its refresh state per process, so each refresh case runs in a new AppDomain,
        // as a new start of the host program would.
        private static void InFreshDomain(CrossAppDomainDelegate fCheck)
        {
            // The new domain loads from the run folder and reads the same configuration file, so
            // it sees the same assemblies, settings and device.db.
            AppDomainSetup oSetup = new AppDomainSetup
            {
                ApplicationBase = TestEnv.RunFolder + Path.DirectorySeparatorChar,
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
            };
            AppDomain oDomain = AppDomain.CreateDomain("host start", null, oSetup);
            try
            {
                // The callbacks here capture no locals, so nothing from this domain has to be
                // marshalled into the new one.
                oDomain.DoCallBack(fCheck);
            }
            finally
            {
                // Unloading in finally removes the domain even when an assertion inside it throws.
                AppDomain.Unload(oDomain);
            }
        }

        /// <summary>
        /// Static, so it can run inside the other domain.
        /// </summary>
        private static bool CheckVga()
        {
            string sLibrary = "";
            return GvLoader.GvLoader.Check(VgaId, ref sLibrary);
        }

        [Theory]
        [InlineData("GvLoader")]
        [InlineData("mirror/GvLoader")]
        public void Check_RefreshesAnOldDeviceDbOncePerProcess(string sServedFolder)
        {
            using (FolderServer oServer = new FolderServer())
            {
                Directory.CreateDirectory(Path.Combine(oServer.Root, sServedFolder));
                // The served copy knows only the VGA, and the local copy only peripherals. A true
                // answer for the VGA therefore proves the download happened.
                MakeDeviceDb(Path.Combine(oServer.Root, sServedFolder, "device"), VgaJson + "}");
                MakeDeviceDb("device", "{" + PeripheralJson + "}");
                // Two days and a minute old, just past the refresh threshold.
                File.SetLastWriteTime(LocalDb, DateTime.Now.AddDays(-2).AddMinutes(-1));

                InFreshDomain(() =>
                {
                    Assert.True(CheckVga());
                    // Once per process: a broken copy on the server is not fetched again.
                    File.Delete(LocalDb);
                    Assert.False(CheckVga());
                });
            }
        }

        [Fact]
        public void Check_DownloadsAMissingDeviceDb_AndAFailedDownloadLeavesItUntouched()
        {
            using (FolderServer oServer = new FolderServer())
            {
                File.Delete(LocalDb);
                Directory.CreateDirectory(Path.Combine(oServer.Root, "GvLoader"));
                MakeDeviceDb(Path.Combine(oServer.Root, "GvLoader", "device"), VgaJson + "}");
                // With no local copy, the first Check fetches the served one and then answers
                // true.
                InFreshDomain(() => Assert.True(CheckVga()));

                File.Delete(Path.Combine(oServer.Root, "GvLoader", "device.db"));
                DateTime dtOld = DateTime.Now.AddDays(-3);
                File.SetLastWriteTime(LocalDb, dtOld);
                // The served file is gone and the local one is three days old. The refresh fails,
                // the old copy still answers, and its write time is untouched.
                InFreshDomain(() => Assert.True(CheckVga()));
                Assert.Equal(dtOld, File.GetLastWriteTime(LocalDb));
            }
        }

        // A day-old device.db is fresh enough: only two full days start a download.
        [Fact]
        public void Check_KeepsADayOldDeviceDb()
        {
            using (FolderServer oServer = new FolderServer())
            {
                Directory.CreateDirectory(Path.Combine(oServer.Root, "GvLoader"));
                MakeDeviceDb(Path.Combine(oServer.Root, "GvLoader", "device"), "{" + PeripheralJson + "}");
                MakeDeviceDb("device", VgaJson + "}");
                // One day and 23 hours is under two days. Only the local copy knows the VGA, so
                // true proves it was kept.
                File.SetLastWriteTime(LocalDb, DateTime.Now.AddDays(-1).AddHours(-23));
                InFreshDomain(() => Assert.True(CheckVga()));
            }
        }

        [Fact]
        public void DESEncrypt_RoundTrips()
        {
            // The key is eight characters, the key size DES uses.
            string sCipher = DESEncrypt.Encrypt("device list 1.0", "k3y!abcd");
            Assert.NotEqual("device list 1.0", sCipher);
            Assert.Equal("device list 1.0", DESEncrypt.Decrypt(sCipher, "k3y!abcd"));
        }

        [Fact]
        public void SqliteUtil_StoresAndReadsTheLastRow()
        {
            string sName = Path.Combine(TestEnv.RunFolder, "sqliteutil");
            Assert.True(SqliteUtil.CreateNewDatabase(sName));
            Assert.True(SqliteUtil.ConnectToDatabase(sName, out SQLiteConnection oConnection));
            Assert.True(SqliteUtil.CreateTable(oConnection, "devicelist", "info text"));
            SqliteUtil.FillTable(oConnection, "devicelist", "info", "first");
            // Quotes, a semicolon and a comment marker are stored as plain text. The read below
            // returns the last row exactly, with the table still present.
            SqliteUtil.FillTable(oConnection, "devicelist", "info", "it's'); drop table devicelist;--");
            Assert.Equal("it's'); drop table devicelist;--", SqliteUtil.ReadInfo(oConnection, "devicelist", "info"));
            // A table name containing a space is refused with false.
            Assert.False(SqliteUtil.CreateTable(oConnection, "bad table", "info text"));
            SqliteUtil.CloseDatabase(oConnection);
            File.Delete(sName + ".db");
        }
    }
}
