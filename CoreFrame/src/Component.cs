/*
 * Reads a per-model update list, an XML document that CommonInfo loads once into the shared doc
 * field, and answers queries about each driver or firmware package the list names. CommonInfo must
 * run first. It gathers machine facts through Helper (Windows version, OEM string, disk
 * controllers), picks the list address by trigger, loads the list and, when trigger is 0, the
 * shared descriptions into ItemName and ItemValue. Each reader then finds its element under the
 * list root and, where it has a table, chooses a numbered variant such as name2 or link2 from the
 * hardware ids in Detect.UpdateGroup. It copies trimmed text and attributes into out parameters.
 * trigger decides whether the localized msg element or the display element is read, and the
 * readers catch every exception and return false.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CoreFrame
{
    public class Component
    {
        /// <summary>
        /// Mode flag read by CommonInfo and by every reader. With 0, CommonInfo loads the list from
        /// GetAddress and the descriptions, and readers fill reboot, release, display and
        /// description. With 1, the list comes from GetGNSAddress and readers fill msg. With any
        /// other value, readers fill neither group but can still return true.
        /// </summary>
        public static int trigger = 0;//0:ECKit,1:Update
        /// <summary>
        /// Appended to the msg element name when trigger is 1, so each entry needs a child whose
        /// name is msg plus this value. While it is null, the concatenation just reads a child
        /// named msg.
        /// </summary>
        public static string Lang = null;
        /// <summary>
        /// Set true by CommonInfo only for three model code names. Nothing in this class sets it
        /// back to false.
        /// </summary>
        public static bool XriteGen2 = false;
        /// <summary>
        /// Checked by Common after the lookup. True hides the dts entry and false hides dolbyFunc,
        /// so at most one of those two keys can report true.
        /// </summary>
        public static bool DolbyAccess = false;
        /// <summary>
        /// Filled by CommonInfo through Helper.WinVer.
        /// </summary>
        public static int OsVer = 0;
        /// <summary>
        /// Model code name that CommonInfo gets from ModelProcess.M_Code. While it is null,
        /// CommonInfo loads no list and leaves doc, Raid, Nvme and the DDR5 switch as they were.
        /// </summary>
        public static string Name;
        /// <summary>
        /// Location of the loaded list: the configured base address followed by Name and ".xml".
        /// </summary>
        public static string Address;
        /// <summary>
        /// Filled by Helper.DiskInfo, true when any device reports a RAID controller class code. It
        /// makes ReadFirmware report the bios2 date and version.
        /// </summary>
        public static bool Raid = false;
        /// <summary>
        /// Together with bDDR5, makes ReadFirmware report the bios3 date and version. This test
        /// runs after the Raid one, so it wins when both hold.
        /// </summary>
        static bool NativeWin11 = false;
        /// <summary>
        /// Number of NVMe controllers counted by Helper.DiskInfo. Irst reads its entry only while
        /// this is 0.
        /// </summary>
        static int Nvme = 0;
        /// <summary>
        /// The loaded update list, shared by all readers. While it is null, doc.Root throws inside
        /// each reader's try, so the reader returns false with default outputs.
        /// </summary>
        public static XDocument doc = null;
        /// <summary>
        /// Download folder under the application base directory. CommonInfo creates it if it is
        /// missing.
        /// </summary>
        public static string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib\\IXTELIO_Notebook\\update");
        /// <summary>
        /// First OEM string from the SMBIOS data, or null. ReadFirmware prefixes it to every child
        /// name of fw, and null concatenates to nothing, so a machine without one reads bios1, ec
        /// and link directly.
        /// </summary>
        static string Collaboration = null;
        /// <summary>
        /// Parallel lists filled by DescriptionProcess: the key at index i in ItemName belongs with
        /// the text at index i in ItemValue. Both stay null until DescriptionProcess runs.
        /// </summary>
        static ArrayList ItemName, ItemValue;

        #region Common Information
        /// <summary>
        /// Sets the shared state in a fixed order. Caching is turned off before any list is
        /// fetched. Name must exist before an address can be built, and the list must be loaded
        /// before the readers run. Only the description load is guarded; a failing XDocument.Load
        /// of the list propagates out of this method.
        /// </summary>
        public static void CommonInfo()
        {
            //Turn off Web caching
            WebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            //Query for OS version
            OsVer = Helper.WinVer();
            //Query for M/B name
            Name = ModelProcess.M_Code("Update", ComHeader.ComData.sBiosModelName);
            //Query for Win11 in-box BIOS
            NativeWin11 = Helper.NativeWin11Bios();
            //Query for O.EM system
            Collaboration = Helper.OemStr();
            //Get LinkList address and load it
            if (Name != null)
            {
                // Only mode 0 loads the shared descriptions. Under mode 1, ItemName stays null,
                // and DescriptionQuery is reached only from the trigger 0 branches.
                if (trigger == 0)//ECKit
                {
                    // GetAddress returns the configured base address plus Name plus ".xml". It
                    // never changes Name despite the ref.
                    Address = Helper.GetAddress(ref Name);
                    // Runs before the list itself is loaded. A failure here is swallowed inside
                    // DescriptionProcess, so it cannot stop the list load.
                    DescriptionProcess(Helper.GetDescriptionLink());
                }
                else if (trigger == 1)//Update
                {
                    // Same construction as GetAddress, using the GNS base address.
                    Address = Helper.GetGNSAddress(ref Name);
                }

                // Both address helpers return a concatenation, which is never null. So Address
                // keeps its earlier value (null on the first call) only when trigger is neither 0
                // nor 1.
                if (Address != null)
                {
                    // Load fetches the URL or reads the file path synchronously. Network or parse
                    // errors are not caught here.
                    doc = XDocument.Load(Address);
                }

                //Check Nvme device type
                Helper.DiskInfo(out Raid, out Nvme);

                //M86N & X5/X7/P4 DDR4/5 Swtich
                if (Name == "P86VE" || Name == "X7PVE" || Name == "X5PVE")
                {
                    // DDR5 unless the BIOS model name ends in "4". For example, a name ending in
                    // "4" gives false and one ending in "5" gives true. For other models this
                    // class leaves bDDR5 unchanged.
                    ComHeader.ComData.bDDR5 = ComHeader.ComData.sBiosModelName.Substring(ComHeader.ComData.sBiosModelName.Length - 1, 1) != "4";
                }
                //Xrite Gen2 switch
                else if (Name == "P4EBVF" || Name == "P4E9VF" || Name == "P6PBVF")
                {
                    // Only these three names turn the flag on. The else makes it unreachable for
                    // the DDR switch models.
                    XriteGen2 = true;
                }
            }

            //Folder for By IXTELIO_Notebook
            if (!Helper.Gen1() && trigger == 0)
            {
                // Resets Folder to the same path its initializer gives, for UEFI firmware in mode
                // 0. A value assigned by another caller is therefore replaced only on that path.
                Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lib\\IXTELIO_Notebook\\update");
            }
            // Runs for every mode and model, even when Name is null.
            if (!Directory.Exists(Folder))
            {
                // CreateDirectory also creates any missing parent folders, such as Lib.
                Directory.CreateDirectory(Folder);
            }
        }

        /// <summary>
        /// Builds the key and text lists from the shared descriptions document in the system
        /// language. The lists are replaced on each call, so a repeated CommonInfo does not append
        /// duplicates.
        /// </summary>
        static void DescriptionProcess(string link)
        {
            // Any failure is swallowed: language lookup, load or parse. Because the lists are
            // created first, DescriptionQuery then sees empty lists, or partly filled ones if the
            // failure came mid-loop, rather than null.
            try
            {
                ItemName = new ArrayList();
                ItemValue = new ArrayList();
                // A culture name such as "en-US" from Helper, used below as the name of the child
                // element that holds the text.
                string lang = Helper.Get_System_Lang();
                // This local doc hides the static field, so loading descriptions never replaces
                // the update list.
                XDocument doc = XDocument.Load(link);
                // The root element must be named Item. Each child of it is one description key,
                // such as "fw" or "igpu". The text used is taken from that child's sub-element
                // named by the system language; a child without one is left out.
                foreach (XElement xe in doc.XPathSelectElements("/Item").Elements())
                {
                    // Element returns the first child with that name. If the root has two children
                    // with the same name, both iterations read the first one and add the key
                    // twice.
                    var chd = doc.Root.Element(xe.Name);
                    if (chd != null && chd.Element(lang) != null)
                    {
                        // The key is the element's local name as a string, compared later against
                        // the reader's key, for example "igpu".
                        ItemName.Add(xe.Name.ToString());
                        // Trimmed so surrounding whitespace in the XML does not reach the caller.
                        ItemValue.Add(chd.Element(lang).Value.Trim());
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the shared description text for a key, or null when the key is absent. It is
        /// called only from trigger 0 branches, after DescriptionProcess has created the lists.
        /// </summary>
        static string DescriptionQuery(string val)
        {
            string rel = null;//Set return value with initial "Null" for Msg is null
            // Empty lists mean the descriptions failed to load or held nothing for this language,
            // and the result stays null.
            if(ItemName.Count != 0)
            {
                // IndexOf uses string equality, so the match is exact and case-sensitive. With
                // duplicate keys, the first index wins.
                int itemMatch = ItemName.IndexOf(val);
                if(itemMatch != -1)
                {
                    rel = ItemValue[itemMatch].ToString();
                }
            }
            return rel;
        }

        //Master switch: true:enable,false:disable
        public static bool MasterTrigger()
        {
            // False when no list is loaded or the list has no switch element.
            bool rel = false;
            if (doc != null)
            {
                // Only a direct child of the root is looked at.
                var chd = doc.Root.Element("switch");
                if (chd != null)
                {
                    // Any trimmed value other than "0" enables updates. For example, " 1 " and
                    // "yes" give true, "0" gives false, and an empty element gives true.
                    rel = chd.Value.Trim() != "0";
                }
            }
            return rel;
        }
        #endregion

        #region Inbox driver
        /// <summary>
        /// Reader for plain entries keyed by obj, usable only for keys in the Items array. It needs
        /// a name and a link child. version, over and open are required attributes of name; ven,
        /// dev and size are optional. Returns true when the entry was read and not hidden by the
        /// DolbyAccess switch.
        /// </summary>
        public static bool Common(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            bool rel = false;
            string name, ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            // Every string output defaults to null except Size, which defaults to "0", so a
            // missing entry reports no download size.
            name = ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";
            //列舉Item，利用圓桌切換同一個func內的search內容
            string[] Items = { "chipset", "mei", "sio", "isst", "audio", "nahimic", "dts", "lan", "tpad", "fprint" , "gcc", "xpan", "dragon", "wimfile", "ucNb", "gccv2" , "intelipf", "tbolt" , "Creader" , "intelhid", "xca" , "pdfw1" , "pdfw2" , "dolbyFunc", "camfw", "boostDB" , "diffusion", "intelpmt", "inteldtt", "SdModel", "intelgna", "intelnpu", "agpu", "chip_sw", "Sd_Web"};
            // A missing required element or attribute throws a NullReferenceException on .Value.
            // It lands in the catch, so the outputs keep whatever was read before the throw.
            try
            {
                // A key not in this array returns false with default outputs, even if the list has
                // such an element.
                if (Items.Contains(obj))
                {
                    var chd = doc.Root.Element(obj);
                    // Only name and link are checked here. A missing display, msg or required
                    // attribute is found later by the exception.
                    if (chd != null && chd.Element("name") != null && chd.Element("link") != null)
                    {
                        rel = true;
                        name = chd.Element("name").Value.Trim();
                        // version is required. Without it, the read throws and the method returns
                        // false, with name already filled.
                        ver = chd.Element("name").Attribute("version").Value.Trim();
                        // ven and dev are optional and stay null when absent.
                        if(chd.Element("name").Attribute("ven") != null)
                        {
                            ven = chd.Element("name").Attribute("ven").Value.Trim();
                        }
                        if(chd.Element("name").Attribute("dev") != null)
                        {
                            dev = chd.Element("name").Attribute("dev").Value.Trim();
                        }
                        link = chd.Element("link").Value.Trim();
                        // size is kept as text, not parsed, so any string in the list passes
                        // through.
                        if(chd.Element("link").Attribute("size") != null)
                        {
                            size = chd.Element("link").Attribute("size").Value.Trim();
                        }
                        // over and open are true for any value other than "0"; only a missing
                        // attribute fails.
                        over = chd.Element("name").Attribute("over").Value != "0";
                        open = chd.Element("name").Attribute("open").Value != "0";

                        //If Updater is calling
                        if (trigger == 1)
                        {
                            // Requires a msg element named with Lang, for example msg plus "en-US"
                            // when Lang holds that value.
                            msg = chd.Element("msg" + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            // reboot and release are required attributes of display in mode 0.
                            reboot = chd.Element("display").Attribute("reboot").Value != "0";
                            release = chd.Element("display").Attribute("release").Value.Trim();
                            display = chd.Element("display").Value.Trim();
                            //Became a msg across all BIOS
                            description = DescriptionQuery(obj);
                        }
                    }
                }
            }
            catch
            {
                // The out values already read are still returned below. Callers should rely on the
                // return value, not on non-null fields.
                rel = false;
            }

            //DTS/DolbyAccess Switch
            if (obj == "dts")
            {
                // Applied after the try, so it overrides a successful read and even one that
                // failed. The outputs stay filled either way.
                if (DolbyAccess)
                {
                    rel = false;
                }
            }
            else if (obj == "dolbyFunc")
            {
                // For example, with DolbyAccess false, a complete dolbyFunc entry still returns
                // false.
                if (!DolbyAccess)
                {
                    rel = false;
                }
            }

            // The out parameters are assigned only at the end, because locals can be set inside
            // try/catch while an out parameter must be definitely assigned on every path.
            Name = name;
            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }

        //Rapid Storage probe
        public static bool Irst(out string Name1, out string Ver1, out string Name2, out string Ver2, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
        {
            // Same defaults as Common. Size starts at "0" and the strings start at null.
            bool rel = false;
            string name1, ver1, name2, ver2, link, msg, release, display, description, size;
            bool over, open, reboot;
            name1 = ver1 = name2 = ver2 = link = msg = release = display = description = null;
            over = false;
            open = reboot = false;
            size = "0";

            try
            {
                // Any NVMe controller counted by DiskInfo skips the lookup, and the method returns
                // false with defaults.
                if (Nvme == 0)
                {
                    // Reads the fixed key irst. It needs two name children and a single link.
                    var chd = doc.Root.Element("irst");
                    // name1, name2 and link must all exist. A missing display or msg is caught
                    // later and turns the result false.
                    if (chd != null && chd.Element("name1") != null && chd.Element("name2") != null && chd.Element("link") != null)
                    {
                        rel = true;
                        name1 = chd.Element("name1").Value.Trim();
                        ver1 = chd.Element("name1").Attribute("version").Value.Trim();
                        name2 = chd.Element("name2").Value.Trim();
                        ver2 = chd.Element("name2").Attribute("version").Value.Trim();
                        link = chd.Element("link").Value.Trim();
                        if (chd.Element("link").Attribute("size") != null)
                        {
                            size = chd.Element("link").Attribute("size").Value.Trim();
                        }
                        // over and open come from name1 only; attributes on name2 are not read.
                        over = chd.Element("name1").Attribute("over").Value != "0";
                        open = chd.Element("name1").Attribute("open").Value != "0";

                        //If Updater is calling
                        if (trigger == 1)
                        {
                            msg = chd.Element("msg" + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            reboot = chd.Element("display").Attribute("reboot").Value != "0";
                            release = chd.Element("display").Attribute("release").Value.Trim();
                            display = chd.Element("display").Value.Trim();
                            //Became a msg across all BIOS
                            description = DescriptionQuery("irst");
                        }
                    }
                }
            }
            catch
            {
                // Values read before the failure are still copied to the outputs.
                rel = false;
            }

            Name1 = name1;
            Ver1 = ver1;
            Name2 = name2;
            Ver2 = ver2;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            return rel;
        }

        //Intel GPU probe
        public static bool ReadIgpu(out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            // Defaults match the other readers: null strings, false flags, Size "0".
            bool rel = false;
            string name, ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            name = ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";

            // Null selects the plain name, link, display and msg children.
            string suffix = null;
            try
            {
                // Groups are tested in order, and the first group with a matching device sets the
                // suffix. If devices from two groups are present, the earlier group wins. Each
                // test needs one HWid string that contains both the vendor and the device
                // substring.
                if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_4626")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_9A60")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_9BC4")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_4688")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A720")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7D55")) != null
                )
                {
                    // Suffix 1 selects name1, link1 and display1, and msg1 followed by Lang.
                    suffix = "1";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_46A6")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A7A0")) != null
                )
                {
                    suffix = "2";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A788")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_46A3")) != null
                )
                {
                    suffix = "3";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A78B")) != null
                )
                {
                    suffix = "4";
                }

                // Reads the fixed key igpu.
                var chd = doc.Root.Element("igpu");
                // When no device matched, suffix stays null and "name" + null is just "name", so the
                // plain entry is the default for unlisted hardware. For example, DEV_46A6 gives
                // suffix "2", so name2, link2, display2 and msg2 + Lang are read.
                if (chd != null && chd.Element("name" + suffix) != null && chd.Element("link" + suffix) != null)
                {
                    rel = true;
                    name = chd.Element("name" + suffix).Value.Trim();
                    // Every later read uses the same suffix, so one variant's name, link, display
                    // and msg must all exist together.
                    ver = chd.Element("name" + suffix).Attribute("version").Value.Trim();
                    if (chd.Element("name" + suffix).Attribute("ven") != null)
                    {
                        ven = chd.Element("name" + suffix).Attribute("ven").Value.Trim();
                    }
                    if (chd.Element("name" + suffix).Attribute("dev") != null)
                    {
                        dev = chd.Element("name" + suffix).Attribute("dev").Value.Trim();
                    }
                    link = chd.Element("link" + suffix).Value.Trim();
                    if (chd.Element("link" + suffix).Attribute("size") != null)
                    {
                        // The size attribute is read from the chosen link variant only.
                        size = chd.Element("link" + suffix).Attribute("size").Value.Trim();
                    }
                    // over and open come from the chosen name variant.
                    over = chd.Element("name" + suffix).Attribute("over").Value != "0";
                    open = chd.Element("name" + suffix).Attribute("open").Value != "0";

                    //If Updater is calling
                    if (trigger == 1)
                    {
                        // The suffix comes before the language, so suffix "2" reads "msg2" followed
                        // by the language code.
                        msg = chd.Element("msg" + suffix + Lang).Value.Trim();
                    }
                    //If ECKit is calling
                    else if (trigger == 0)
                    {
                        reboot = chd.Element("display" + suffix).Attribute("reboot").Value != "0";
                        release = chd.Element("display" + suffix).Attribute("release").Value.Trim();
                        // Reads display followed by the suffix, for example display3 for suffix 3.
                        display = chd.Element("display" + suffix).Value.Trim();
                        //Became a msg across all BIOS
                        description = DescriptionQuery("igpu");
                    }
                }
            }
            catch
            {
                // Partly read values still reach the outputs below.
                rel = false;
            }

            Name = name;
            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }
        #endregion

        #region GPU
        //NGPU suite
        public static bool ReadNgpu(out string Name, out string Hid, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            // Same defaults as the other readers, plus Hid, which stays null unless the chosen
            // name has a hid attribute.
            bool rel = false;
            string name, hid, ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            name = hid = ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";

            // Null selects the plain entry when no device in the tables below is present.
            string suffix = null;
            try
            {
                // As in ReadIgpu, the groups are tested in order and the first match sets the
                // suffix. Suffixes run from 1 to 10.
                if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_249C")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1E93")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2757")) != null
                )
                {
                    suffix = "1";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_249D")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1E91")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_27E0")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_27A0")) != null
                )
                {
                    suffix = "2";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2520")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1F14")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2820")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2860")) != null
                )
                {
                    suffix = "3";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1F15")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28A0")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28E0")) != null
                )
                {
                    suffix = "4";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2191")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28A1")) != null
                )
                {
                    suffix = "5";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_24DD")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25AC")) != null
                )
                {
                    suffix = "6";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2420")) != null)
                {
                    suffix = "7";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_24A0")) != null)
                {
                    suffix = "8";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25A0")) != null)
                {
                    suffix = "9";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25A2")) != null
                )
                {
                    // Two-digit suffix. name10 is a distinct element name, so it needs its own
                    // name10, link10 and display10 children.
                    suffix = "10";
                }

                // Reads the fixed key ngpu.
                var chd = doc.Root.Element("ngpu");
                // Element names must match in full, so suffix "1" selects name1 and never name10.
                if (chd != null && chd.Element("name" + suffix) != null && chd.Element("link" + suffix) != null)
                {
                    rel = true;
                    name = chd.Element("name" + suffix).Value.Trim();
                    // hid is optional, unlike version, over and open.
                    if(chd.Element("name" + suffix).Attribute("hid") != null)
                    {
                        hid = chd.Element("name" + suffix).Attribute("hid").Value.Trim();
                    }
                    // version is required on the chosen variant, so a missing version throws and
                    // the method returns false.
                    ver = chd.Element("name" + suffix).Attribute("version").Value.Trim();
                    if (chd.Element("name" + suffix).Attribute("ven") != null)
                    {
                        ven = chd.Element("name" + suffix).Attribute("ven").Value.Trim();
                    }
                    if (chd.Element("name" + suffix).Attribute("dev") != null)
                    {
                        dev = chd.Element("name" + suffix).Attribute("dev").Value.Trim();
                    }
                    link = chd.Element("link" + suffix).Value.Trim();
                    if (chd.Element("link" + suffix).Attribute("size") != null)
                    {
                        size = chd.Element("link" + suffix).Attribute("size").Value.Trim();
                    }
                    over = chd.Element("name" + suffix).Attribute("over").Value != "0";
                    open = chd.Element("name" + suffix).Attribute("open").Value != "0";

                    //If Updater is calling
                    if (trigger == 1)
                    {
                        msg = chd.Element("msg" + suffix + Lang).Value.Trim();
                    }
                    //If ECKit is calling
                    else if (trigger == 0)
                    {
                        reboot = chd.Element("display" + suffix).Attribute("reboot").Value != "0";
                        release = chd.Element("display" + suffix).Attribute("release").Value.Trim();
                        display = chd.Element("display" + suffix).Value.Trim();
                        //Became a msg across all BIOS
                        description = DescriptionQuery("ngpu");
                    }
                }
            }
            catch
            {
                // Values read before the failure, such as name and hid, are still returned.
                rel = false;
            }

            Name = name;
            Hid = hid;
            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }
        #endregion

        #region Combo card
        /// <summary>
        /// Reader for combo card entries keyed by obj. Four keys pick a numbered variant from
        /// hardware ids; any other key reads the plain children. Unlike Common, obj is not checked
        /// against an allowed list.
        /// </summary>
        public static bool ComboCard(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            bool rel = false;
            string name, ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            name = ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";

            // Stays null for unmatched hardware and for keys outside the switch, selecting name,
            // link, display and msg.
            string suffix = null;
            try
            {
                // Only these four keys choose a suffix. Any other obj keeps suffix null and reads the
                // plain entry of that element, and obj is not checked against any list here.
                switch (obj)
                {
                    case "iwifi":
                        // Within a case, the groups are checked in order and the first match wins.
                        // Two groups give suffixes 1 and 2.
                        if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_2725")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7E40")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_272B")) != null
                        )
                        {
                            suffix = "1";
                        }
                        else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_51F0")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7AF1")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_51F1")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7A70")) != null
                        )
                        {
                            suffix = "2";
                        }
                        break;
                    case "ibt":
                        // These cases test VID and PID substrings instead of VEN and DEV, so they
                        // match device ids of that form in Detect.UpdateGroup.
                        if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0032")) != null ||
                            Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0036")) != null
                        )
                        {
                            suffix = "1";
                        }
                        else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0033")) != null
                        )
                        {
                            suffix = "2";
                        }
                        break;
                    case "qwifi":
                        // A single id decides suffix 1; every other device keeps the plain entry.
                        if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VEN_17CB") && f.HWid.Contains("DEV_1107")) != null
                        )
                        {
                            suffix = "1";
                        }
                        break;
                    case "qbt":
                        if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0489") && f.HWid.Contains("PID_E10D")) != null
                        )
                        {
                            suffix = "1";
                        }
                        break;
                }

                // The element name is obj itself. A key with no element gives chd null, so the
                // method returns false without an exception.
                var chd = doc.Root.Element(obj);
                if (chd != null && chd.Element("name" + suffix) != null && chd.Element("link" + suffix) != null)
                {
                    rel = true;
                    name = chd.Element("name" + suffix).Value.Trim();
                    ver = chd.Element("name" + suffix).Attribute("version").Value.Trim();
                    if (chd.Element("name" + suffix).Attribute("ven") != null)
                    {
                        ven = chd.Element("name" + suffix).Attribute("ven").Value.Trim();
                    }
                    if (chd.Element("name" + suffix).Attribute("dev") != null)
                    {
                        dev = chd.Element("name" + suffix).Attribute("dev").Value.Trim();
                    }
                    link = chd.Element("link" + suffix).Value.Trim();
                    if (chd.Element("link" + suffix).Attribute("size") != null)
                    {
                        size = chd.Element("link" + suffix).Attribute("size").Value.Trim();
                    }
                    over = chd.Element("name" + suffix).Attribute("over").Value != "0";
                    open = chd.Element("name" + suffix).Attribute("open").Value != "0";

                    //If Updater is calling
                    if (trigger == 1)
                    {
                        // With a suffix, the msg name is msg, then the suffix, then Lang, for
                        // example msg1 followed by the language.
                        msg = chd.Element("msg" + suffix + Lang).Value.Trim();
                    }
                    //If ECKit is calling
                    else if (trigger == 0)
                    {
                        reboot = chd.Element("display" + suffix).Attribute("reboot").Value != "0";
                        release = chd.Element("display" + suffix).Attribute("release").Value.Trim();
                        display = chd.Element("display" + suffix).Value.Trim();
                        //Became a msg across all BIOS
                        description = DescriptionQuery(obj);
                    }
                }
            }
            catch
            {
                // Values read before the failure are still copied out.
                rel = false;
            }

            Name = name;
            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }
        #endregion

        /// <summary>
        /// Reads the fixed entry cder, which has two name children and one link, in the same way
        /// Irst reads its entry. Unlike Irst, there is no disk condition.
        /// </summary>
        public static bool Creader(out string Name1, out string Ver1, out string Name2, out string Ver2, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
        {
            bool rel = false;
            string name1, ver1, name2, ver2, link, msg, release, display, description, size;
            bool over, open, reboot;
            name1 = ver1 = name2 = ver2 = link = msg = release = display = description = null;
            over = false;
            open = reboot = false;
            size = "0";

            try
            {
                // A missing cder element gives chd null, and the method returns false with
                // defaults.
                var chd = doc.Root.Element("cder");
                // name1, name2 and link must exist. Missing attributes or display and msg elements
                // throw and are caught.
                if (chd != null && chd.Element("name1") != null && chd.Element("name2") != null && chd.Element("link") != null)
                {
                    rel = true;
                    name1 = chd.Element("name1").Value.Trim();
                    ver1 = chd.Element("name1").Attribute("version").Value.Trim();
                    name2 = chd.Element("name2").Value.Trim();
                    ver2 = chd.Element("name2").Attribute("version").Value.Trim();
                    link = chd.Element("link").Value.Trim();
                    if (chd.Element("link").Attribute("size") != null)
                    {
                        size = chd.Element("link").Attribute("size").Value.Trim();
                    }
                    // over and open come from name1 only.
                    over = chd.Element("name1").Attribute("over").Value != "0";
                    open = chd.Element("name1").Attribute("open").Value != "0";

                    //If Updater is calling
                    if (trigger == 1)
                    {
                        msg = chd.Element("msg" + Lang).Value.Trim();
                    }
                    //If ECKit is calling
                    else if (trigger == 0)
                    {
                        reboot = chd.Element("display").Attribute("reboot").Value != "0";
                        release = chd.Element("display").Attribute("release").Value.Trim();
                        display = chd.Element("display").Value.Trim();
                        //Became a msg across all BIOS
                        description = DescriptionQuery("cder");
                    }
                }
            }
            catch
            {
                // Partly read values still reach the outputs.
                rel = false;
            }

            Name1 = name1;
            Ver1 = ver1;
            Name2 = name2;
            Ver2 = ver2;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            return rel;
        }

        /// <summary>
        /// Reads the fw entry. Every child name is prefixed with Collaboration, so each OEM string
        /// needs its own set of children. The reported date and version depend on bDDR5, then Raid,
        /// then NativeWin11, checked in that order after the lookup.
        /// </summary>
        public static bool ReadFirmware(out string Date, out string Ver, out string Ec, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
        {
            bool rel = false;
            string date, ver, ec, link, msg, release, display, description, size;
            // Holding slots for the bios2 and bios3 values, used only by the Raid and NativeWin11
            // overrides below.
            string date3, ver3, date4, ver4;
            bool over, open, reboot;
            // Defaults match the other readers: null strings, false flags, Size "0".
            date = ver = ec = link = msg = release = display = description = null;
            date3 = ver3 = date4 = ver4 = null;
            over = false;
            open = reboot = false;
            size = "0";

            try
            {
                // Reads the fixed key fw.
                var chd = doc.Root.Element("fw");
                // bios1 to bios3, ec and link must exist under the prefix. The bios4, link4, ec4,
                // msg4 and display4 children used on non-DDR5 machines are not checked here, so
                // their absence shows up only as a caught exception.
                if (chd != null && chd.Element(Collaboration + "bios1") != null && chd.Element(Collaboration + "bios2") != null && chd.Element(Collaboration + "bios3") != null && chd.Element(Collaboration + "ec") != null && chd.Element(Collaboration + "link") != null)
                {
                    rel = true;
                    // date is an attribute of each bios element, and the version is the element's
                    // text.
                    date = chd.Element(Collaboration + "bios1").Attribute("date").Value.Trim();
                    ver = chd.Element(Collaboration + "bios1").Value.Trim();
                    date3 = chd.Element(Collaboration + "bios2").Attribute("date").Value.Trim();
                    ver3 = chd.Element(Collaboration + "bios2").Value.Trim();
                    date4 = chd.Element(Collaboration + "bios3").Attribute("date").Value.Trim();
                    ver4 = chd.Element(Collaboration + "bios3").Value.Trim();
                    // The EC version is the text of the ec element.
                    ec = chd.Element(Collaboration + "ec").Value.Trim();
                    link = chd.Element(Collaboration + "link").Value.Trim();
                    if (chd.Element(Collaboration + "link").Attribute("size") != null)
                    {
                        size = chd.Element(Collaboration + "link").Attribute("size").Value.Trim();
                    }
                    // over and open come from ec, even on the non-DDR5 path, where ec4 supplies
                    // the EC version.
                    over = chd.Element(Collaboration + "ec").Attribute("over").Value != "0";
                    open = chd.Element(Collaboration + "ec").Attribute("open").Value != "0";

                    // bDDR5 is set by CommonInfo only for three model names; for other models its
                    // value comes from elsewhere.
                    if (ComHeader.ComData.bDDR5)
                    {
                        //If Updater is calling
                        if (trigger == 1)
                        {
                            // Example: with prefix X and Lang holding a language code, the element
                            // read is X, then msg, then that code.
                            msg = chd.Element(Collaboration + "msg" + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            reboot = chd.Element(Collaboration + "display").Attribute("reboot").Value != "0";
                            release = chd.Element(Collaboration + "display").Attribute("release").Value.Trim();
                            display = chd.Element(Collaboration + "display").Value.Trim();
                            // The description key is fw for both memory variants.
                            description = DescriptionQuery("fw");
                        }
                    }
                    else if (!ComHeader.ComData.bDDR5)
                    {
                        // The non-DDR5 path replaces date, version, link, size and EC with the
                        // entries numbered 4.
                        date = chd.Element(Collaboration + "bios4").Attribute("date").Value.Trim();
                        ver = chd.Element(Collaboration + "bios4").Value.Trim();
                        // link4 replaces link. If link4 has no size attribute, size keeps the
                        // value read from link.
                        link = chd.Element(Collaboration + "link4").Value.Trim();
                        if (chd.Element(Collaboration + "link4").Attribute("size") != null)
                        {
                            size = chd.Element(Collaboration + "link4").Attribute("size").Value.Trim();
                        }
                        // Only the EC version text changes; the flags read from ec stay.
                        ec = chd.Element(Collaboration + "ec4").Value.Trim();

                        //If Updater is calling
                        if (trigger == 1)
                        {
                            // Reads msg4 followed by Lang, under the prefix.
                            msg = chd.Element(Collaboration + "msg4" + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            // display4 must carry the reboot and release attributes, just as
                            // display does.
                            reboot = chd.Element(Collaboration + "display4").Attribute("reboot").Value != "0";
                            release = chd.Element(Collaboration + "display4").Attribute("release").Value.Trim();
                            display = chd.Element(Collaboration + "display4").Value.Trim();
                            description = DescriptionQuery("fw");
                        }
                    }
                }
            }
            catch
            {
                // The overrides below still run after a failure. If the failure came before the
                // bios2 or bios3 reads, they set date and version to null.
                rel = false;
            }

            //RAID systems report the bios2 version
            if (Raid)
            {
                // Replaces only date and version. Link, EC and size stay from the path above; on a
                // non-DDR5 machine, for example, the bios2 version is paired with link4.
                date = date3;
                ver = ver3;
            }

            //Win11 in-box BIOS reports the bios3 version
            if (NativeWin11 && ComHeader.ComData.bDDR5)
            {
                // Runs after the Raid override, so a RAID machine that came with Windows 11 and
                // has DDR5 reports bios3.
                date = date4;
                ver = ver4;
            }

            Date = date;
            Ver = ver;
            Ec = ec;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            return rel;
        }

        /// <summary>
        /// Reads the kbfw entry for keyboard firmware, picking a variant from the USB-style ids in
        /// Detect.UpdateGroup. Unlike the other readers it has no name output and reports only the
        /// version attribute of the chosen name element.
        /// </summary>
        public static bool ReadKeyboardFirmware(out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            bool rel = false;
            string ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";

            // Unmatched hardware keeps "99", so it reads name99 and link99. When the list has no
            // such children, the method returns false.
            string suffix = "99";
            try
            {
                // Groups are tested in order and the first match wins. The same PID can appear
                // under two VIDs in different groups, so a single HWid must contain both the VID
                // and the PID substrings.
                if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A39")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8000")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8001")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8003")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8004")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8005")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8100")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8101")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8102")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8104")) != null

                )
                {
                    // Null here selects the plain name, link, display and msg children for this
                    // first group.
                    suffix = null;
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3F")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3C")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3A")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3F")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3A")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A41")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A44")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A5A")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A45")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8006")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8008")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8009")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8103")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8105")) != null
                )
                {
                    suffix = "1";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3B")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3D")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A40")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3B")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A40")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8007")) != null
                )
                {
                    suffix = "2";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A38")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3E")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A41")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A38")) != null
                )
                {
                    suffix = "3";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8002")) != null
                )
                {
                    suffix = "4";
                }

                // Reads the fixed key kbfw. A missing element leaves rel false without entering
                // either branch.
                var chd = doc.Root.Element("kbfw");
                if (chd != null)
                {
                    // Both the name and the link of the chosen variant are required.
                    if (chd.Element("name" + suffix) != null && chd.Element("link" + suffix) != null)
                    {
                        rel = true;
                        // The text of name is not read, only its attributes.
                        ver = chd.Element("name" + suffix).Attribute("version").Value.Trim();
                        if (chd.Element("name" + suffix).Attribute("ven") != null)
                        {
                            ven = chd.Element("name" + suffix).Attribute("ven").Value.Trim();
                        }
                        if (chd.Element("name" + suffix).Attribute("dev") != null)
                        {
                            dev = chd.Element("name" + suffix).Attribute("dev").Value.Trim();
                        }
                        link = chd.Element("link" + suffix).Value.Trim();
                        if (chd.Element("link" + suffix).Attribute("size") != null)
                        {
                            size = chd.Element("link" + suffix).Attribute("size").Value.Trim();
                        }
                        over = chd.Element("name" + suffix).Attribute("over").Value != "0";
                        open = chd.Element("name" + suffix).Attribute("open").Value != "0";

                        //If Updater is calling
                        if (trigger == 1)
                        {
                            msg = chd.Element("msg" + suffix + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            reboot = chd.Element("display" + suffix).Attribute("reboot").Value != "0";
                            release = chd.Element("display" + suffix).Attribute("release").Value.Trim();
                            display = chd.Element("display" + suffix).Value.Trim();
                            // The description key is kbfw for every variant.
                            description = DescriptionQuery("kbfw");
                        }
                    }
                    else
                    {
                        // Sets rel false explicitly when the variant is missing, although rel
                        // already starts false.
                        rel = false;
                    }
                }
            }
            catch
            {
                // Values read before the failure are still copied out.
                rel = false;
            }

            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }

        /// <summary>
        /// Reads the lbfw entry in the same way ReadKeyboardFirmware reads kbfw, with its own id
        /// table. Unmatched hardware likewise falls back to the variant numbered 99.
        /// </summary>
        public static bool ReadLbFirmware(out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
        {
            bool rel = false;
            string ver, link, msg, release, display, description, size, ven, dev;
            bool over, open, reboot;
            ver = link = msg = release = display = description = ven = dev = null;
            over = false;
            open = reboot = false;
            size = "0";

            // Unmatched hardware reads name99 and link99.
            string suffix = "99";
            try
            {
                // The first group listed selects the plain entry, and the later groups select 1 to
                // 4, in order of testing.
                if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A42")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A43")) != null ||
                    Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A5B")) != null
                )
                {
                    suffix = null;
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A46")) != null
                )
                {
                    suffix = "1";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8010")) != null
                )
                {
                    suffix = "2";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8011")) != null
                )
                {
                    suffix = "3";
                }
                else if (Detect.UpdateGroup.ToList().Find(f => f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8012")) != null
                )
                {
                    suffix = "4";
                }

                // Reads the fixed key lbfw. A missing element returns false with defaults.
                var chd = doc.Root.Element("lbfw");
                if (chd != null)
                {
                    // Both the name and the link of the chosen variant are required; otherwise the
                    // method returns false.
                    if (chd.Element("name" + suffix) != null && chd.Element("link" + suffix) != null)
                    {
                        rel = true;
                        ver = chd.Element("name" + suffix).Attribute("version").Value.Trim();
                        if (chd.Element("name" + suffix).Attribute("ven") != null)
                        {
                            ven = chd.Element("name" + suffix).Attribute("ven").Value.Trim();
                        }
                        if (chd.Element("name" + suffix).Attribute("dev") != null)
                        {
                            dev = chd.Element("name" + suffix).Attribute("dev").Value.Trim();
                        }
                        link = chd.Element("link" + suffix).Value.Trim();
                        if (chd.Element("link" + suffix).Attribute("size") != null)
                        {
                            size = chd.Element("link" + suffix).Attribute("size").Value.Trim();
                        }
                        over = chd.Element("name" + suffix).Attribute("over").Value != "0";
                        open = chd.Element("name" + suffix).Attribute("open").Value != "0";

                        //If Updater is calling
                        if (trigger == 1)
                        {
                            msg = chd.Element("msg" + suffix + Lang).Value.Trim();
                        }
                        //If ECKit is calling
                        else if (trigger == 0)
                        {
                            reboot = chd.Element("display" + suffix).Attribute("reboot").Value != "0";
                            release = chd.Element("display" + suffix).Attribute("release").Value.Trim();
                            display = chd.Element("display" + suffix).Value.Trim();
                            // The description key is lbfw for every variant.
                            description = DescriptionQuery("lbfw");
                        }
                    }
                    else
                    {
                        rel = false;
                    }
                }
            }
            catch
            {
                // Partly read values still reach the outputs.
                rel = false;
            }

            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            Ven = ven;
            Dev = dev;
            return rel;
        }
        /// <summary>
        /// Reader for plain entries keyed by obj. It has no allowed-key list and no hardware
        /// variants, and unlike Common it has no ven or dev outputs and no DolbyAccess switch. It
        /// needs name, link, the name attributes version, over and open, and the msg or display
        /// element for the current trigger.
        /// </summary>
        public static bool BiosEc(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
        {
            bool rel = false;
            string name, ver, link, msg, release, display, description, size;
            bool over, open, reboot;
            name = ver = link = msg = release = display = description = null;
            over = false;
            open = reboot = false;
            size = "0";

            try
            {
                // A key with no element gives chd null, and the method returns false with default
                // outputs.
                var chd = doc.Root.Element(obj);
                if (chd != null && chd.Element("name") != null && chd.Element("link") != null)
                {
                    rel = true;
                    name = chd.Element("name").Value.Trim();
                    ver = chd.Element("name").Attribute("version").Value.Trim();
                    link = chd.Element("link").Value.Trim();
                    // size is optional and defaults to "0".
                    if(chd.Element("link").Attribute("size") != null)
                    {
                        size = chd.Element("link").Attribute("size").Value.Trim();
                    }
                    // over and open are true for any value other than "0"; a missing attribute
                    // throws and makes the result false.
                    over = chd.Element("name").Attribute("over").Value != "0";
                    open = chd.Element("name").Attribute("open").Value != "0";

                    //If Updater is calling
                    if (trigger == 1)
                    {
                        msg = chd.Element("msg" + Lang).Value.Trim();
                    }
                    //If ECKit is calling
                    else if (trigger == 0)
                    {
                        reboot = chd.Element("display").Attribute("reboot").Value != "0";
                        release = chd.Element("display").Attribute("release").Value.Trim();
                        display = chd.Element("display").Value.Trim();
                        //Became a msg across all BIOS
                        description = DescriptionQuery(obj);
                    }
                }
            }
            catch
            {
                // Values read before the failure, such as name and version, are still copied out.
                rel = false;
            }

            Name = name;
            Ver = ver;
            Link = link;
            Msg = msg;
            Over = over;
            Open = open;
            Reboot = reboot;
            Release = release;
            Display = display;
            Descrip = description;
            Size = size;
            return rel;
        }
    }
}
