using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace CoreFrame
{
    /// <summary>
    /// The machine's Plug and Play devices, as Windows keeps them under
    /// SYSTEM\CurrentControlSet\Enum\enumerator\device\instance.
    /// </summary>
    public class Detect
    {
        public class Device
        {
            /// <summary>
            /// The most specific hardware id, for example PCI\VEN_8086&amp;DEV_46A6&amp;SUBSYS_...
            /// </summary>
            public string HWid;
        }

        /// <summary>
        /// The devices, read from the registry again on each enumeration.
        /// </summary>
        public static IEnumerable<Device> UpdateGroup => HardwareIds().Select(ids => new Device { HWid = ids[0] });

        /// <summary>
        /// The HardwareID list of each device instance, most specific id first.
        /// </summary>
        internal static List<string[]> HardwareIds()
        {
            List<string[]> all = new List<string[]>();
            using (RegistryKey root = Helper.Key(@"SYSTEM\CurrentControlSet\Enum"))
            {
                foreach (string bus in root?.GetSubKeyNames() ?? new string[0])
                {
                    using (RegistryKey busKey = root.OpenSubKey(bus))
                    {
                        foreach (string device in busKey.GetSubKeyNames())
                        {
                            using (RegistryKey deviceKey = busKey.OpenSubKey(device))
                            {
                                foreach (string instance in deviceKey.GetSubKeyNames())
                                {
                                    using (RegistryKey instanceKey = deviceKey.OpenSubKey(instance))
                                    {
                                        if (instanceKey.GetValue("HardwareID") is string[] ids && ids.Length > 0)
                                        {
                                            all.Add(ids);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return all;
        }
    }
}
