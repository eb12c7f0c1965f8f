/*
 * Builds fake machines for Component's static state. Each test writes registry values through
 * TestEnv.LocalMachine, device instances under Enum and an XML update list under CoreFrame, then
 * calls CommonInfo and reads entries through the Component getters. Component and ComData are
 * static, so the constructor resets every flag the tests touch, and Dispose deletes the registry
 * trees and the CoreFrame folder; this way each test starts from the same state. Load keeps the
 * needed order: BIOS name, then trigger, then the list file chosen by trigger, then CommonInfo.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ComHeader;
using CoreFrame;
using Xunit;

namespace Security.Tests
{
    public class CoreFrameTests : IDisposable
    {
        /// <summary>
        /// These are registry paths relative to the local-machine hive. All but Control are deleted
        /// whole after each test.
        /// </summary>
        private const string Bios = @"HARDWARE\DESCRIPTION\System\BIOS", Devices = @"SYSTEM\CurrentControlSet\Enum", Setup = @"SYSTEM\Setup";
        private const string Smbios = @"SYSTEM\CurrentControlSet\Services\mssmbios", Nls = @"SYSTEM\CurrentControlSet\Control\Nls", WinNt = @"SOFTWARE\Microsoft\Windows NT";
        private const string Control = @"SYSTEM\CurrentControlSet\Control";
        /// <summary>
        /// Tests append a class code such as &amp;CC_0104 to these ids before registering them as
        /// devices.
        /// </summary>
        private const string Raid = @"PCI\VEN_8086&DEV_A77F&SUBSYS_1&REV_1", Nvme = @"PCI\VEN_144D&DEV_A80A&SUBSYS_1&REV_1";
        /// <summary>
        /// This is the folder CommonInfo is expected to create when it resets Component.Folder. It
        /// is written here with forward slashes, while the expected Folder value uses backslashes.
        /// </summary>
        private static readonly string UpdateFolder = TestEnv.RunFolder + "/Lib/IXTELIO_Notebook/update";

        public CoreFrameTests()
        {
            // Statics persist between tests, so every field a test sets is reset here. Lang EN
            // makes the getters use the msg elements ending in EN, which Entry writes.
            Component.trigger = 0;
            Component.Lang = "EN";
            Component.DolbyAccess = Component.XriteGen2 = Component.Raid = false;
            Component.doc = null;
            ComData.sBiosModelName = null;
            // bDDR5 starts true so the model rows can observe CommonInfo clearing it.
            ComData.bDDR5 = true;
            // A default language value exists for every test; no test changes it.
            Set(Nls + @"\Language", "Default", "0409");
        }

        public void Dispose()
        {
            using (var hklm = TestEnv.LocalMachine())
            {
                foreach (string key in new[] { Bios, Devices, Setup, Smbios, Nls, WinNt })
                {
                    hklm.DeleteSubKeyTree(key, false);
                }
                // Control holds other values, so only PEFirmwareType is removed; the
                // null-conditional covers a key that was never opened.
                hklm.OpenSubKey(Control, true)?.DeleteValue("PEFirmwareType", false);
            }
            // CoreFrame is relative to the working directory, where Load writes the lists.
            if (Directory.Exists("CoreFrame"))
            {
                Directory.Delete("CoreFrame", true);
            }
        }

        private static void Set(string path, string name, object value)
        {
            using (var key = TestEnv.LocalMachine().CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>Each id becomes one device instance, kept as Windows keeps it under Enum.</summary>
        private static void Device(params string[] ids)
        {
            // Null ids are skipped, which lets theory rows pass null for a machine without the
            // device.
            foreach (string id in ids.Where(i => i != null))
            {
                // The instance is keyed by the id's bus prefix and its hash code, with instance 0
                // below; HardwareID is a multi-string whose first entry is the id. For example, a
                // PCI id lands at Enum\PCI\<hash>\0.
                Set(Devices + "\\" + id.Split('\\')[0] + "\\" + id.GetHashCode() + @"\0", "HardwareID", new[] { id, "more" });
            }
        }

        private static void Write(string path, string text)
        {
            // This creates the list's folder first, since File.WriteAllText does not create
            // directories.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>The machine has the BIOS name; its list (named by the name's model part) holds body; then CommonInfo.</summary>
        private static void Load(string body, int trigger = 0, string bios = "P86VE_D5")
        {
            // CommonInfo reads this name. The part before the first underscore names the list
            // file, so P86VE_D5 reads P86VE.xml.
            Set(Bios, "BaseBoardProduct", bios);
            Component.trigger = trigger;
            // Trigger 0 (the EcKit case in test names) writes under list, and any other trigger
            // writes under gns.
            Write((trigger == 0 ? "CoreFrame/list/" : "CoreFrame/gns/") + bios.Split('_')[0] + ".xml", "<list>" + body + "</list>");
            Component.CommonInfo();
        }

        /// <summary>An entry's elements with suffix s: name (version 1.s), link, display and msg + s + "EN".</summary>
        private static string Entry(string s, string name = "name") =>
            $"<{name}{s} version='1.{s}' over='0' open='1' ven='V'>N{s}</{name}{s}><link{s} size='9'>L{s}</link{s}><display{s} reboot='1' release='R'>D{s}</display{s}><msg{s}EN>M{s}</msg{s}EN>";

        /// <summary>The parts of a two-part entry (irst, cder): name1, name2 and one link, display and msg.</summary>
        private static readonly string TwoParts = Entry("1") + "<name2 version='2'>P2</name2><link>L</link><display reboot='0' release='R'>D</display><msgEN>M</msgEN>";

        /// <summary>
        /// This wraps the entries in one list key, such as chipset.
        /// </summary>
        private static string El(string key, params string[] entries) => $"<{key}>{string.Concat(entries)}</{key}>";

        [Fact]
        public void CommonInfo_EcKit_LoadsTheModelsListDescriptionsAndDisks()
        {
            // The &CC_0104 class code on the Raid id is what the assertion on Component.Raid
            // relies on.
            Device(Raid + "&CC_0104");
            // The chipset item has a de-DE text first, yet the en-US text is expected, trimmed to
            // About.
            Write("CoreFrame/Description.xml", "<Item><fw><en-US>F</en-US></fw><igpu><de-DE>G</de-DE></igpu><chipset><de-DE>X</de-DE><en-US> About </en-US></chipset></Item>");
            Load("<switch>1</switch>" + El("chipset", Entry("")));

            Assert.Equal("P86VE", Component.Name);
            Assert.True(Component.Raid);
            Assert.True(Component.MasterTrigger());
            Assert.True(Component.Common("chipset", out string name, out string ver, out string link, out string msg, out bool over, out bool open, out bool reboot, out string release, out string display, out string descrip, out string size, out string ven, out string dev));
            // With trigger 0, msg stays null while display, the trimmed description and size are
            // filled.
            Assert.Equal(new[] { "N", "1.", "L", null, "R", "D", "About", "9", "V", null }, new[] { name, ver, link, msg, release, display, descrip, size, ven, dev });
            Assert.Equal(new[] { false, true, true }, new[] { over, open, reboot });
        }

        [Fact]
        public void CommonInfo_Updater_LoadsTheGnsListAndCountsNvme()
        {
            // This id carries a different class code from the Raid test, with the list read from
            // gns.
            Device(Nvme + "&CC_0108");
            Load(El("chipset", Entry("")) + El("irst", TwoParts), 1);

            Assert.True(Component.Common("chipset", out _, out _, out _, out string msg, out _, out _, out _, out _, out string display, out string descrip, out _, out _, out _));
            // With trigger 1 the reverse holds: msg comes from msgEN, while display and
            // description stay null.
            Assert.Equal(new[] { "M", null, null }, new[] { msg, display, descrip });
            // Under trigger 1 the same two-part irst entry is rejected, although it reads under
            // trigger 0 in Irst_And_Creader_ReadBothParts.
            Assert.False(Component.Irst(out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
        }

        /// <summary>
        /// bDDR5 follows the model, not only the suffix. X7PVE_D5 sets it, P86VE_D4 clears it, and
        /// P4E9VF_D5 leaves it false while setting XriteGen2.
        /// </summary>
        [Theory]
        [InlineData("P86VE_D4", true, false, false)]
        [InlineData("X7PVE_D5", false, true, false)]
        [InlineData("P4E9VF_D5", false, false, true)]
        public void CommonInfo_SetsTheMemoryAndColourFlagsByModel(string bios, bool ddr5Before, bool ddr5, bool xrite)
        {
            ComData.bDDR5 = ddr5Before;
            Load("<switch>1</switch>", 0, bios);

            Assert.NotNull(Component.doc);
            Assert.Equal(ddr5, ComData.bDDR5);
            Assert.Equal(xrite, Component.XriteGen2);
        }

        [Fact]
        public void CommonInfo_LoadsNothingForAnUnknownModelAndPrefersACallersName()
        {
            // Z9.xml is written, yet no name or document is loaded for this model.
            Load("<switch>1</switch>", 0, "Z9_D5");
            Assert.Null(Component.Name);
            Assert.Null(Component.doc);
            Assert.False(Component.MasterTrigger());

            Write("CoreFrame/list/X5PVE.xml", "<list><switch>1</switch></list>");
            // A name set by the caller in ComData wins over the Z9_D5 still in the registry.
            ComData.sBiosModelName = "X5PVE_D5";
            Component.CommonInfo();
            Assert.Equal("X5PVE", Component.Name);
            Assert.True(Component.MasterTrigger());
        }

        [Theory]
        [InlineData(2, 0, true)]
        [InlineData(1, 0, false)]
        [InlineData(2, 1, false)]
        public void CommonInfo_ResetsTheFolderOnlyForEcKitWithoutLegacyBios(int firmware, int trigger, bool reset)
        {
            // Only PEFirmwareType 2 together with trigger 0 replaces Component.Folder; a value of
            // 1 or trigger 1 keeps the folder the test set.
            Set(Control, "PEFirmwareType", firmware);
            string own = Path.Combine(TestEnv.RunFolder, "CoreFrame", "own");
            Component.Folder = own;
            // The update folder is removed first, so its existence afterwards shows that
            // CommonInfo created it.
            if (Directory.Exists(UpdateFolder))
            {
                Directory.Delete(UpdateFolder);
            }
            Load("", trigger, "Z9_D5");

            Assert.Equal(reset ? Path.Combine(TestEnv.RunFolder, @"Lib\IXTELIO_Notebook\update") : own, Component.Folder);
            // In both outcomes the folder in use exists afterwards, including the own folder that
            // Dispose deleted with CoreFrame.
            Assert.True(Directory.Exists(reset ? UpdateFolder : own));
        }

        /// <summary>
        /// A switch element that is 0 disables the list. Any other value, including an empty
        /// element, enables it, and no element at all leaves it off.
        /// </summary>
        [Theory]
        [InlineData("<switch>0</switch>", false)]
        [InlineData("<switch>2</switch>", true)]
        [InlineData("<switch/>", true)]
        [InlineData("", false)]
        public void MasterTrigger_OnlyZeroDisablesAListedSwitch(string body, bool expected)
        {
            Load(body);
            Assert.Equal(expected, Component.MasterTrigger());
        }

        /// <summary>
        /// dts is offered only without DolbyAccess and dolbyFunc only with it. Common does not read
        /// cder even when it is listed.
        /// </summary>
        [Theory]
        [InlineData("dts", false, true)]
        [InlineData("dts", true, false)]
        [InlineData("dolbyFunc", false, false)]
        [InlineData("dolbyFunc", true, true)]
        [InlineData("cder", false, false)]
        public void Common_ListedKeysAndTheDolbyRule(string key, bool dolby, bool expected)
        {
            Component.DolbyAccess = dolby;
            Load(El(key, Entry("")));
            Assert.Equal(expected, Component.Common(key, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
        }

        /// <summary>
        /// Each row leaves out one needed part: the version attribute, the release attribute, or,
        /// under trigger 1, a msg element in the EN language.
        /// </summary>
        [Theory]
        [InlineData(0, "<name over='0' open='1'>N</name><link>L</link><display reboot='0' release='R'/>")]
        [InlineData(0, "<name version='1' over='0' open='1'>N</name><link>L</link><display reboot='0'/>")]
        [InlineData(1, "<name version='1' over='0' open='1'>N</name><link>L</link><msgFR>M</msgFR>")]
        public void Common_FalseWhenARequiredPartIsMissing(int trigger, string entry)
        {
            Load(El("lan", entry), trigger);
            Assert.False(Component.Common("lan", out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
        }

        [Fact]
        public void Irst_And_Creader_ReadBothParts()
        {
            Load(El("irst", TwoParts) + El("cder", TwoParts));

            Assert.True(Component.Irst(out string name1, out string ver1, out string name2, out string ver2, out string link, out _, out bool over, out bool open, out bool reboot, out _, out string display, out _, out _));
            Assert.Equal(new[] { "N1", "1.1", "P2", "2", "L", "D" }, new[] { name1, ver1, name2, ver2, link, display });
            // over comes from over='0', open from open='1', and reboot from the unsuffixed
            // display's reboot='0'.
            Assert.Equal(new[] { false, true, false }, new[] { over, open, reboot });
            Assert.True(Component.Creader(out name1, out _, out name2, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal("N1P2", name1 + name2);
        }

        /// <summary>
        /// The device picks the entry suffix: one id picks name2 and another picks name4. A listed
        /// device without an entry gives false, and no device at all falls back to the plain entry.
        /// </summary>
        [Theory]
        [InlineData(@"PCI\VEN_8086&DEV_46A6&SUBSYS_1", "N2")]
        [InlineData(@"PCI\VEN_8086&DEV_A78B&SUBSYS_1", "N4")]
        [InlineData(@"PCI\VEN_8086&DEV_9A60&SUBSYS_1", null)]
        [InlineData(null, "N")]
        public void ReadIgpu_PicksTheEntryByTheIntelDevice(string hwid, string expected)
        {
            Device(hwid);
            Load(El("igpu", Entry(""), Entry("2"), Entry("4")));
            Assert.Equal(expected != null, Component.ReadIgpu(out string name, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal(expected, name);
        }

        [Theory]
        [InlineData(@"PCI\VEN_10DE&DEV_25A2&SUBSYS_1", "N10")]
        [InlineData(@"PCI\VEN_10DE&DEV_2757&SUBSYS_1", "N1")]
        [InlineData(@"PCI\VEN_10DE&DEV_0001&SUBSYS_1", "N")]
        public void ReadNgpu_PicksTheEntryByTheDiscreteDevice(string hwid, string expected)
        {
            Device(hwid);
            // Only name10 carries a hid attribute, so hid is null for the other picks.
            Load(El("ngpu", Entry(""), Entry("1"), Entry("10").Replace("<name10 ", "<name10 hid='H' ")), 1);
            Assert.True(Component.ReadNgpu(out string name, out string hid, out _, out _, out string msg, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal(expected, name);
            Assert.Equal(expected == "N10" ? "H" : null, hid);
            // msg follows the picked entry's suffix, for example msg10EN for N10.
            Assert.Equal("M" + expected.Substring(1), msg);
        }

        /// <summary>
        /// One id can mean different things per key: the id that picks suffix 2 for iwifi leaves
        /// lan on its plain entry. The same USB id picks suffix 2 for ibt but the plain entry for
        /// qbt.
        /// </summary>
        [Theory]
        [InlineData("iwifi", @"PCI\VEN_8086&DEV_7A70&SUBSYS_1", "N2")]
        [InlineData("ibt", @"USB\VID_8087&PID_0033&REV_1", "N2")]
        [InlineData("qwifi", @"PCI\VEN_17CB&DEV_1107&SUBSYS_1", "N1")]
        [InlineData("qbt", @"USB\VID_8087&PID_0033&REV_1", "N")]
        [InlineData("lan", @"PCI\VEN_8086&DEV_7A70&SUBSYS_1", "N")]
        public void ComboCard_PicksTheEntryByTheDeviceOfItsKey(string key, string hwid, string expected)
        {
            Device(hwid);
            Load(El(key, Entry(""), Entry("1"), Entry("2")));
            Assert.True(Component.ComboCard(key, out string name, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal(expected, name);
        }

        /// <summary>
        /// The result is the picked entry's version, so the suffix shows in it. A known keyboard id
        /// gives 1., 1.1 or 1.4, an unknown one gives false, and no keyboard at all gives entry 99.
        /// </summary>
        [Theory]
        [InlineData(@"USB\VID_0414&PID_8000&REV_1", "1.")]
        [InlineData(@"HID\VID_1044&PID_7A3F&MI_00", "1.1")]
        [InlineData(@"USB\VID_0414&PID_8002&REV_1", "1.4")]
        [InlineData(@"USB\VID_1044&PID_7A3B&REV_1", null)]
        [InlineData(null, "1.99")]
        public void ReadKeyboardFirmware_PicksTheSuffixByTheKeyboard(string hwid, string expected)
        {
            Device(hwid);
            Load(El("kbfw", Entry(""), Entry("1"), Entry("4"), Entry("99")));
            Assert.Equal(expected != null, Component.ReadKeyboardFirmware(out string ver, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal(expected, ver);
        }

        /// <summary>
        /// As with the keyboard, no lightbar device falls back to entry 99; both listed ids read an
        /// entry here.
        /// </summary>
        [Theory]
        [InlineData(@"USB\VID_0414&PID_7A5B&REV_1", "1.")]
        [InlineData(@"USB\VID_0414&PID_8012&REV_1", "1.4")]
        [InlineData(null, "1.99")]
        public void ReadLbFirmware_PicksTheSuffixByTheLightbar(string hwid, string expected)
        {
            Device(hwid);
            Load(El("lbfw", Entry(""), Entry("4"), Entry("99")));
            Assert.True(Component.ReadLbFirmware(out string ver, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
            Assert.Equal(expected, ver);
        }

        /// <summary>The fw elements with prefix p: bios1-3, ec, link, display and, with ddr4, the "4" set.</summary>
        private static string Firmware(string p, bool ddr4) =>
            string.Concat(new[] { "1", "2", "3", ddr4 ? "4" : null }.Where(n => n != null).Select(n => $"<{p}bios{n} date='0{n}/01/2023'>{p}B{n}</{p}bios{n}>"))
            + $"<{p}ec over='1' open='0'>{p}E</{p}ec><{p}link>L</{p}link><{p}display reboot='1' release='R'>D</{p}display>"
            + (ddr4 ? $"<{p}ec4>{p}E4</{p}ec4><{p}link4>L4</{p}link4><{p}display4 reboot='0' release='R'>D4</{p}display4>" : "");

        /// <summary>
        /// On D5 the plain set gives B1. D4 gives B4 with E4, and Raid on D4 gives B2 but keeps E4.
        /// Build 22631 gives B3 on D5 but B4 on D4, and an upgrade from 19045 returns it to B1.
        /// With Raid, 22000 upgraded from 22000 gives B3. An OEM string picks its prefixed set, and
        /// DEF, which has no 4 set, fails on D4.
        /// </summary>
        [Theory]
        [InlineData("P86VE_D5", false, null, null, null, "B1", "E")]
        [InlineData("P86VE_D4", false, null, null, null, "B4", "E4")]
        [InlineData("P86VE_D4", true, null, null, null, "B2", "E4")]
        [InlineData("P86VE_D5", false, "22631", null, null, "B3", "E")]
        [InlineData("P86VE_D4", false, "22631", null, null, "B4", "E4")]
        [InlineData("P86VE_D5", false, "22631", "19045", null, "B1", "E")]
        [InlineData("P86VE_D5", true, "22000", "22000", null, "B3", "E")]
        [InlineData("P86VE_D5", false, "19045", null, null, "B1", "E")]
        [InlineData("P86VE_D5", false, null, null, "ABC", "ABCB1", "ABCE")]
        [InlineData("P86VE_D4", false, null, null, "DEF", null, null)]
        public void ReadFirmware_PicksTheBiosSet(string bios, bool raid, string build, string upgradedFrom, string oem, string ver, string ec)
        {
            Device(raid ? Raid + "&CC_0104" : null);
            if (build != null)
            {
                // ReadFirmware uses these two values; rows without a build leave the key absent.
                Set(WinNt + @"\CurrentVersion", "CurrentMajorVersionNumber", 10);
                Set(WinNt + @"\CurrentVersion", "CurrentBuildNumber", build);
            }
            if (upgradedFrom != null)
            {
                // A Source OS key under Setup records the build the system was upgraded from.
                Set(Setup + @"\Source OS (Updated on 2024-01-01 10:00:00)", "CurrentBuildNumber", upgradedFrom);
            }
            if (oem != null)
            {
                // SMBIOS: a header, a type 1 structure with two strings, the OEM strings (type 11), the end (type 127).
                Set(Smbios + @"\Data", "SMBiosData", new byte[8].Concat(new byte[] { 1, 4, 0, 0 }).Concat(Encoding.ASCII.GetBytes("X\0Y\0\0"))
                    .Concat(new byte[] { 11, 5, 1, 0, 2 }).Concat(Encoding.ASCII.GetBytes(oem + "\0Z\0\0")).Concat(new byte[] { 127, 4, 2, 0, 0, 0 }).ToArray());
            }
            // Three sets in one list: plain, ABC with the 4 parts, and DEF without them.
            Load(El("fw", Firmware("", true), Firmware("ABC", true), Firmware("DEF", false)), 0, bios);

            bool read = Component.ReadFirmware(out string date, out string v, out string e, out _, out _, out bool over, out bool open, out _, out _, out _, out _, out _);
            Assert.Equal(ver != null, read);
            if (read)
            {
                Assert.Equal(ver, v);
                Assert.Equal(ec, e);
                // The date must start with 0 and the chosen version's last digit, so B4 must bring
                // the date of bios4.
                Assert.Equal(ver.Last() + "/01/2023", date.Substring(1));
                // over and open come from the ec element's over='1' and open='0'.
                Assert.Equal(new[] { true, false }, new[] { over, open });
            }
        }

        /// <summary>
        /// BiosEc reads the key's unsuffixed name, link and display. The ec entry built with
        /// Entry("") reads, while the bios entry built with suffix 1 does not.
        /// </summary>
        [Fact]
        public void BiosEc_ReadsAnyKeyWithAPlainEntry()
        {
            Load(El("ec", Entry("")) + El("bios", Entry("1")));
            Assert.True(Component.BiosEc("ec", out string name, out string ver, out _, out _, out _, out _, out _, out _, out string display, out _, out _));
            Assert.Equal(new[] { "N", "1.", "D" }, new[] { name, ver, display });
            Assert.False(Component.BiosEc("bios", out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _));
        }
    }
}
