using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace CoreFrame
{
    /// <summary>
    /// Facts about the machine, read from the registry as Windows keeps them, and the list
    /// addresses, read from the host program's settings.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// The Windows version: 11 from build 22000 on (Windows 11 still records major version
        /// 10), otherwise the major version, 0 when none is recorded.
        /// </summary>
        public static int WinVer()
        {
            int major = Convert.ToInt32(Value(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber") ?? 0);
            return major == 10 && Convert.ToInt32(Value(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuildNumber") ?? 0) >= 22000 ? 11 : major;
        }

        /// <summary>
        /// True when the machine came with Windows 11: it runs Windows 11 and was not upgraded
        /// from an earlier Windows (an upgrade keeps the former build under
        /// SYSTEM\Setup\Source OS (Updated on date)).
        /// </summary>
        public static bool NativeWin11Bios()
        {
            using (RegistryKey setup = Key(@"SYSTEM\Setup"))
            {
                return WinVer() == 11 && (setup == null || !setup.GetSubKeyNames().Any(s => s.StartsWith("Source OS", StringComparison.OrdinalIgnoreCase) && Convert.ToInt32(Value(@"SYSTEM\Setup\" + s, "CurrentBuildNumber") ?? 0) < 22000));
            }
        }

        /// <summary>
        /// The first OEM string (SMBIOS structure type 11) of the firmware tables that Windows
        /// keeps as SMBiosData under mssmbios. A collaboration system's BIOS entries carry it as a
        /// prefix. Null when the firmware has none.
        /// </summary>
        public static string OemStr()
        {
            byte[] t = Value(@"SYSTEM\CurrentControlSet\Services\mssmbios\Data", "SMBiosData") as byte[];
            // An 8-byte header, then the structures up to type 127: type, length, handle and the
            // rest of the formatted part, then its strings, each ending in NUL, and one more NUL.
            for (int i = 8; t != null && i + 4 < t.Length && t[i] != 127;)
            {
                int s = i + t[i + 1], e = s;
                if (t[i] == 11 && t[i + 4] > 0)
                {
                    return Encoding.ASCII.GetString(t, s, Array.IndexOf(t, (byte)0, s) - s);
                }
                while (t[e] != 0 || t[e + 1] != 0)
                {
                    e++;
                }
                i = e + 2;
            }
            return null;
        }

        /// <summary>
        /// True on first-generation firmware, the legacy BIOS, as Windows records the firmware it
        /// started from in PEFirmwareType (1 BIOS, 2 UEFI).
        /// </summary>
        public static bool Gen1()
        {
            return Convert.ToInt32(Value(@"SYSTEM\CurrentControlSet\Control", "PEFirmwareType") ?? 0) == 1;
        }

        /// <summary>
        /// The system's default language as a culture name such as "en-US", from the hex language
        /// id (for example "0409") that Windows keeps under Nls\Language.
        /// </summary>
        public static string Get_System_Lang()
        {
            return new CultureInfo(Convert.ToInt32((string)Value(@"SYSTEM\CurrentControlSet\Control\Nls\Language", "Default"), 16)).Name;
        }

        /// <summary>
        /// The disk controllers among the devices, by the PCI class code in their hardware ids:
        /// raid when a RAID controller (CC_0104) is present, nvme the number of NVMe controllers
        /// (CC_0108).
        /// </summary>
        public static void DiskInfo(out bool raid, out int nvme)
        {
            var devices = Detect.HardwareIds();
            raid = devices.Any(ids => ids.Any(id => id.Contains("&CC_0104")));
            nvme = devices.Count(ids => ids.Any(id => id.Contains("&CC_0108")));
        }

        /// <summary>
        /// The address of the update list for the model code name: the list folder or URL of the
        /// settings followed by name + ".xml". Name is kept as it is.
        /// </summary>
        public static string GetAddress(ref string name)
        {
            return (ConfigurationManager.AppSettings["CoreFrame.ListAddress"] ?? @"https://download.example/FileList/Notebook/Update/") + name + ".xml";
        }

        /// <summary>
        /// The address of the updater's (GNS) list for the model code name, built as GetAddress
        /// builds it.
        /// </summary>
        public static string GetGNSAddress(ref string name)
        {
            return (ConfigurationManager.AppSettings["CoreFrame.GnsListAddress"] ?? @"https://download.example/FileList/Notebook/GNS/") + name + ".xml";
        }

        /// <summary>
        /// The address of the shared descriptions list.
        /// </summary>
        public static string GetDescriptionLink()
        {
            return ConfigurationManager.AppSettings["CoreFrame.DescriptionAddress"] ?? @"https://download.example/FileList/Notebook/Description.xml";
        }

        internal static RegistryKey Key(string path)
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(path);
        }

        internal static object Value(string path, string name)
        {
            using (RegistryKey key = Key(path))
            {
                return key?.GetValue(name);
            }
        }
    }
}
