/*
 * Loads one per-model XML update catalog into the shared static doc and answers per-component
 * questions against it. CommonInfo must run first. It fetches the model code, then either picks an
 * address (online) or an embedded resource (offline), loads doc, fills the description table and
 * sets the disk, DDR5 and Gen2 flags. Each query method then finds one element under the root.
 * Some of them pick a numbered variant by matching the detected hardware ids in
 * Detect.UpdateGroup. Each copies the element's values to out parameters and returns whether the
 * entry is usable. The static trigger chooses the extra fields: 0 reads reboot, release, display
 * and description, and 1 reads a language message. All state lives in static fields, so each
 * CommonInfo call replaces what every later query sees.
 */
using ComHeader;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Cache;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CoreFrame
{
	public class Component
	{
		/// <summary>
		/// Mode switch read by CommonInfo and every query method. 0 selects the update-center
		/// addresses and the display fields. 1 selects the GNS addresses and the message field.
		/// With any other value, CommonInfo assigns no new Address and queries fill neither group.
		/// </summary>
		public static int trigger = 0;
		/// <summary>
		/// Language suffix for message elements in trigger 1 queries. This class only reads it.
		/// While it is null, "msg" + Lang is the plain "msg"; with Lang "X" the element read is
		/// "msgX".
		/// </summary>
		public static string Lang = null;
		/// <summary>
		/// Set to true only in CommonInfo, for three model codes. Nothing in this class resets it
		/// or reads it.
		/// </summary>
		public static bool XriteGen2 = false;
		/// <summary>
		/// Read only by Common, after the lookup. True hides the "dts" entry and false hides the
		/// "dolbyFunc" entry, so at most one of the two is reported available.
		/// </summary>
		public static bool DolbyFunction = false;
		/// <summary>
		/// Refreshed from Helper.WinVer on every CommonInfo call, in both overloads. This class
		/// does not read it.
		/// </summary>
		public static int OsVer = 0;
		/// <summary>
		/// Read only by the full FW overload. True, together with ComData.bDDR5, makes FW report
		/// the bios3 entry.
		/// </summary>
		private static bool NativeWin11 = false;
		/// <summary>
		/// Model code from ModelProcess.M_Code. It is passed by ref to the address helpers, so it
		/// may change there before it picks the embedded resource and the DDR5 and Gen2 branches.
		/// Inside query methods that have an out parameter called Name, that parameter hides this
		/// field.
		/// </summary>
		public static string Name = null;
		/// <summary>
		/// Location handed to XDocument.Load. It is assigned only on paths that call an address
		/// helper. Otherwise it keeps the value from an earlier call.
		/// </summary>
		public static string Address = null;
		/// <summary>
		/// Written by Helper.DiskInfo only when CommonInfo(false) runs. When true, the full FW
		/// overload reports bios2 in place of bios1.
		/// </summary>
		public static bool Raid = false;
		/// <summary>
		/// Written together with Raid by Helper.DiskInfo. Irst reads its entry only while this is
		/// 0, which is also the starting value, so before any disk scan Irst is not blocked.
		/// </summary>
		private static int Nvme = 0;
		/// <summary>
		/// Catalog shared by all query methods. It stays null until a load succeeds. Until then,
		/// queries throw when they reach doc.Root, and their catch returns false. An offline call
		/// that finds no matching resource leaves the previous catalog in place.
		/// </summary>
		public static XDocument doc = null;
		/// <summary>
		/// Built from the directory of the running executable, so it does not depend on the current
		/// working directory. CommonInfo(bool) may assign the same path again, and it always
		/// creates the directory.
		/// </summary>
		public static string Folder = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\IXTELIO_Notebook\\update";
		/// <summary>
		/// Prefix from Helper.OemStr, placed before every element name FW reads. For example,
		/// prefix "X" makes FW look for "Xbios1", "Xec" and "Xlink" under "fw".
		/// </summary>
		private static string Collaboration = null;
		/// <summary>
		/// Parallel to ItemValue: index i here is the key whose text sits at index i there.
		/// DescriptionProcess replaces both lists together.
		/// </summary>
		private static ArrayList ItemName = null;
		private static ArrayList ItemValue = null;
		/// <summary>
		/// In CommonInfo(bool), chooses between loading Address and loading the embedded resource.
		/// Queries read it too: only while it is false do they accept an entry that has a name and
		/// a display but no link.
		/// </summary>
		public static bool IsOnline = false;
		/// <summary>
		/// Written only by KbFlag, and only when its special keyboard match is found. True means
		/// tag "1" came from the revision check. With no match, it keeps its earlier value.
		/// </summary>
		public static bool vH_kbhwid_issue = false;

		/// <summary>
		/// Must run before any query. Passing false also runs the disk scan. Passing true skips it,
		/// so Raid and Nvme keep their values from an earlier call, or their defaults.
		/// </summary>
		public static void CommonInfo(bool value)
		{
			// The no-cache policy is set process-wide before any load, so every later WebRequest,
			// including XDocument.Load over HTTP, bypasses the cache.
			System.Net.WebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
			// Refreshed even when the model code later turns out null, so callers see the current
			// value after every call.
			OsVer = Helper.WinVer();
			// The model name is fetched once and kept in ComData. Later calls reuse it unless it
			// is reset to empty.
			if (ComData.sBiosModelName == string.Empty)
			{
				ComData.sBiosModelName = ModelProcess.GetModel();
			}
			// A null code skips all loading. The folder handling at the end still runs.
			Name = ModelProcess.M_Code("Update", ComData.sBiosModelName);
			// NativeWin11 and Collaboration are also refreshed before the null check, so FW reads
			// current values even when no catalog loads.
			NativeWin11 = Helper.NativeWin11Bios();
			Collaboration = Helper.OemStr();
			// When the code is null, nothing below loads. doc, Address and the description lists
			// keep whatever an earlier call left.
			if (Name != null)
			{
				//UpdateCenter-BIOS and EC
				if (trigger == 0)
				{
					// Older UI generations use the V2 address whether or not the machine is
					// online. V3 only sets an address when online.
					if (ComData.UiGeneration < UiGenEnum.UiGeneration_3)
					{
						//Web=V2
						Address = Helper.GetAddress(ref Name);
						// The V2 description link is processed even when offline. A failed load is
						// swallowed inside DescriptionProcess and leaves empty lists, so every
						// description comes back null.
						DescriptionProcess(Helper.GetDescriptionLink());
					}
					else if (IsOnline == true)
					{
						//Web=V3
						Address = Helper.GetCdnAddress(ref Name);
						// Offline V3 skips both this call and the Address assignment. The
						// description lists then stay as an earlier call left them, or null on the
						// first call.
						DescriptionProcess(Helper.GetCdnDescriptionLink());
					}
				}
				//GNS
				else if (trigger == 1)
				{
					// GNS mode never calls DescriptionProcess. Queries call DescriptionQuery only
					// when trigger is 0, so they do not read the lists in this mode.
					if (ComData.UiGeneration < UiGenEnum.UiGeneration_3)
					{
						// Both GNS helpers take Name by ref, so the code may be rewritten before
						// it builds the resource name further down.
						Address = Helper.GetGNSAddress(ref Name);
					}
					else
					{
						//Web=V3 => Gennetec
						Address = Helper.GetCdnGNSAddress(ref Name);
					}
				}
				//Online-Public
				if (IsOnline == true)
				{
					// For trigger 0 or 1 online, Address was assigned just above. For other
					// trigger values it is the address from an earlier call, or null the first
					// time, and then nothing loads.
					if (Address != null)
					{
						// Address is a URL or path for XDocument.Load. A failure here is not
						// caught in this method, so it propagates to the caller.
						doc = XDocument.Load(Address);
						// Helper.OutputData decides whether a copy of the catalog is written
						// beside the executable. The main load has already succeeded by the time
						// this runs.
						if (doc != null && Helper.OutputData() == true)
						{
							try
							{
								// The saved copy is named after the mode: Data.xml for trigger 0,
								// GNS.xml for trigger 1.
								string xmlName = (trigger == 0) ? "Data" : "GNS";
								// For example, trigger 1 writes GNS.xml into the Lib subfolder
								// under the executable's directory. XDocument.Save replaces any
								// earlier file of that name.
								string target = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\IXTELIO_Notebook\\" + xmlName + ".xml";
								// This loads the address a second time and saves that fresh copy,
								// not the doc already in memory.
								XDocument.Load(Address).Save(target);
							}
							catch (System.Exception e)
							{
								// A save failure is only logged. doc is already loaded, and the
								// method goes on to the disk scan and the model flags.
								Helper.Save_to_Log("[NB]UpdateCenter", "File output error => " + e.ToString());
							}
						}
					}
				}
				//Offline-OEM-UpdateCenter or EC Only
				else if (IsOnline == false)
				{
					// Any failure in the offline load is logged, and doc keeps its previous value.
					try
					{
						// Resource names are case-sensitive. For example, code "ABC" needs the
						// resource "CoreFrame.update.ABC.xml".
						if (Assembly.GetExecutingAssembly().GetManifestResourceNames().Contains("CoreFrame.update." + Name + ".xml") == true)
						{
							// Same executing assembly as in the name check above, so the stream is
							// requested for a resource already listed in the manifest.
							var asm = Assembly.GetExecutingAssembly();
							var res = asm.GetManifestResourceStream("CoreFrame.update." + Name + ".xml");
							// Checked before a reader is built, so a null stream leaves doc
							// unchanged rather than throwing.
							if (res != null)
							{
								// StreamReader reads UTF-8 unless a byte order mark says
								// otherwise, and XDocument.Load(TextReader) uses that decoding.
								var f_Reader = new StreamReader(res);
								if (f_Reader != null)
								{
									doc = XDocument.Load(f_Reader);
									// Closing the reader also closes the resource stream. The
									// document is fully parsed by then, so nothing reads from the
									// stream afterwards.
									f_Reader.Close();
								}
							}
						}
					}
					catch (System.Exception e)
					{
						Helper.Save_to_Log("[NB] Local DB", "File error => " + e.ToString());
					}
				}
				//Get Disk Type
				if (value == false)
				{
					// Runs on both the online and the offline path, after the load, and only when
					// the caller passed false.
					Helper.DiskInfo(out Raid, out Nvme);
				}
				//DDR5 & Gen2
				if (Name == "P86VE" || Name == "X7PVE" || Name == "X5PVE")
				{
					// The last character of the BIOS model name picks the memory type. For
					// example, a name ending in "4" gives bDDR5 = false (DDR4); any other last
					// character gives true.
					ComData.bDDR5 = ComData.sBiosModelName.Substring(ComData.sBiosModelName.Length - 1, 1) != "4";
				}
				else if (Name == "P4EBVF" || Name == "P4E9VF" || Name == "P6PBVF")
				{
					// XriteGen2 is only ever set to true here. Once set, it stays on for later
					// calls.
					XriteGen2 = true;
				}
			}
			//Folder
			if (Helper.Gen1() == false && 0 == trigger)
			{
				// Applies only when Helper.Gen1 returns false and trigger is 0. The path is the
				// same one the field initializer builds.
				Folder = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\IXTELIO_Notebook\\update";
			}
			// The folder exists after this call in every path, including when Name was null.
			if (!Directory.Exists(Folder))
			{
				// Directory.CreateDirectory also creates any missing parent folders, so the Lib
				// chain under the executable need not exist beforehand.
				Directory.CreateDirectory(Folder);
			}
		}

		/// <summary>
		/// Force-update variant: always uses the CDN address and loads online, with no IsOnline
		/// check. It does not refresh the disk info or the DDR5 and Gen2 flags.
		/// </summary>
		public static void CommonInfo()//FU-force update
		{
			//Intital Value
			System.Net.WebRequest.DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
			// Same refresh as in the other overload, done before the null check on the code.
			OsVer = Helper.WinVer();
			// The force-update code does not use the BIOS model name. An empty model string is
			// passed instead.
			Name = ModelProcess.M_Code("FU", "");
			NativeWin11 = Helper.NativeWin11Bios();
			Collaboration = Helper.OemStr();
			// A null code loads nothing. doc, Address and the description lists keep their
			// previous values.
			if (Name != null)
			{
				//Get XMl
				Address = Helper.GetCdnAddress(ref Name);
				// Descriptions always come from the CDN link here, whatever IsOnline or
				// UiGeneration hold.
				DescriptionProcess(Helper.GetCdnDescriptionLink());
				// Address is null only when the CDN helper returns null. In that case doc keeps
				// its previous value.
				if (Address != null)
				{
					// A load failure here propagates to the caller. Only the file save below is
					// guarded.
					doc = XDocument.Load(Address);
					// Same OutputData gate as in the other overload, but the copy is always named
					// fu.xml, whatever trigger holds.
					if (doc != null && Helper.OutputData() == true)
					{
						try
						{
							string target = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\Lib\\IXTELIO_Notebook\\fu.xml";
							// Like the other path, this reloads the address rather than saving
							// doc.
							XDocument.Load(Address).Save(target);
						}
						catch (System.Exception e)
						{
							// Logged under a tag of its own. The loaded doc stays in use.
							Helper.Save_to_Log("[NB]ForceUpdate", "File output error => " + e.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both lists on every call. A load or parse error is swallowed and leaves
		/// whatever was added before it, so lookups may find nothing.
		/// </summary>
		private static void DescriptionProcess(string link)
		{
			// The bare catch takes every exception, including a bad link, a network failure and
			// malformed XML.
			try
			{
				// The lists are created before the load. After a failure they are empty rather
				// than null, and DescriptionQuery returns null for every key.
				ItemName = new ArrayList();
				ItemValue = new ArrayList();
				// This local shadows the static Lang field. It affects only description lookups;
				// message lookups use the static field.
				string Lang = Helper.Get_System_Lang();
				// This local doc hides the static catalog field, so loading descriptions never
				// replaces the update catalog.
				XDocument doc = XDocument.Load(link);
				// Each child of the root "Item" element names one component key. Its child named
				// after the system language holds the text; a key without one is left out.
				foreach (XElement element in doc.XPathSelectElements("/Item").Elements())
				{
					// Each child's name is looked up again on the root. If the root has several
					// children with the same name, Element returns the first one each time, so
					// every duplicate adds the first one's text again.
					XName xName = element.Name;
					XElement xElement = doc.Root.Element(xName);
					// A key without a child for the current language is skipped as a whole. The
					// two lists therefore grow together and stay aligned index for index.
					if (xElement != null && xElement.Element(Lang) != null)
					{
						// For example, a root Item with a child igpu that holds an element X with
						// text " Text ", on a system whose language is X, gives key "igpu" and
						// value "Text".
						ItemName.Add(element.Name.ToString());
						ItemValue.Add(xElement.Element(Lang).Value.Trim());
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns null when the key is absent or no descriptions were loaded. Every caller invokes
		/// this inside its own try block.
		/// </summary>
		private static string DescriptionQuery(string val)
		{
			// Starts as null and stays null unless the key is found in a non-empty table.
			string Msg = null;
			// ItemName is null until DescriptionProcess has run (CommonInfo runs it only on the V2
			// or online V3 paths and the force-update path), and then there is no description.
			if (ItemName != null && ItemName.Count != 0)
			{
				// IndexOf uses string equality, so keys are case-sensitive and the first of any
				// duplicate keys wins.
				int Index = ItemName.IndexOf(val);
				if (Index != -1)
				{
					// The same index is used in ItemValue, which DescriptionProcess fills in step
					// with ItemName.
					Msg = ItemValue[Index].ToString();
				}
			}
			return Msg;
		}

		/// <summary>
		/// True only when a loaded document has a "switch" element whose trimmed text is not "0".
		/// With no document or no element, updates are reported off.
		/// </summary>
		public static bool MasterTrigger()
		{
			// Defaults to false, so a missing catalog or switch element reports updates off.
			bool Info = false;
			if (doc != null)
			{
				// A loaded XDocument always has a root, so only the switch element can be missing
				// here.
				XElement xElement = doc.Root.Element("switch");
				if (xElement != null)
				{
					// For example, " 0 " trims to "0" and gives false, while "1" or "2" gives
					// true.
					Info = xElement.Value.Trim() != "0";
				}
			}
			return Info;
		}

		////////////////////////////////////////////////////Gen2 Part////////////////////////////////////////////////////
		public static bool Common(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			// Stays false unless a listed element with the required children is found.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			// The size defaults to "0" when the link has no "size" attribute.
			string Size2 = "0";
			// Matching is exact and case-sensitive. "Creader" needs its capital C, and "igpu",
			// "ngpu", "irst" and the combo-card names are not accepted here; they go through their
			// own methods.
			string[] xTag = {"chipset","mei","sio","isst","audio","nahimic","dts","lan","tpad","fprint","gcc","xpan","dragon","wimfile","ucNb","gccv2","intelipf","tbolt","Creader","intelhid","xca","pdfw1","pdfw2","dolbyFunc","camfw","boostDB","diffusion","intelpmt","inteldtt","SdModel","intelgna","intelnpu","chip_sw","Sd_Web","aGpio","aI2c","aInterface","aMpep","aPmf","aPpm","aPsp","aSfh","aUmdf","aDrtm","aGpu","aNpu","lanfw","intelppm"};
			string Ven2 = null, Dev2 = null;
			try
			{
				// Only objects in this list are looked up. Any other obj returns false with every
				// output at its default.
				if (xTag.Contains(obj))
				{
					//Update-XML
					XElement xElement = doc.Root.Element(obj);
					// If doc is null, the line above has already thrown and the catch returns
					// false.
					if (xElement != null)
					{
						// A full entry needs both name and link. An entry with only name and
						// display may still be accepted by the offline branch below.
						if (xElement.Element("name") != null && xElement.Element("link") != null)
						{
							Info = true;
							Name2 = xElement.Element("name").Value.Trim();
							// The version attribute is required. Without it the read throws, and
							// the catch returns false.
							Ver2 = xElement.Element("name").Attribute("version").Value.Trim();
							if (xElement.Element("name").Attribute("ven") != null)
                            {
								// ven and dev are optional and stay null when absent.
								Ven2 = xElement.Element("name").Attribute("ven").Value.Trim();
							}
							if (xElement.Element("name").Attribute("dev") != null)
                            {
								Dev2 = xElement.Element("name").Attribute("dev").Value.Trim();
							}
							// The link text is trimmed. The size, when present, is kept as text
							// and not parsed.
							Link2 = xElement.Element("link").Value.Trim();
							if (xElement.Element("link").Attribute("size") != null)
							{
								Size2 = xElement.Element("link").Attribute("size").Value.Trim();
							}
							// "over" and "open" must be present. A missing attribute throws, and
							// the catch reports the entry as unavailable, even though Info was
							// already set true above.
							Over2 = xElement.Element("name").Attribute("over").Value != "0";
							Open2 = xElement.Element("name").Attribute("open").Value != "0";
							// trigger 1 fills only the message, taken from the "msg" + Lang
							// element. trigger 0 fills only reboot, release, display and
							// description. Any other trigger value leaves all of them at their
							// defaults.
							if (trigger == 1)
							{
								// The static Lang field supplies the suffix. If it is null, the
								// plain "msg" element is read.
								Msg2 = xElement.Element("msg" + Lang).Value.Trim();
							}
							else if (trigger == 0)
							{
								// In trigger 0, the display element and its reboot and release
								// attributes are required. A missing one throws, and the entry is
								// reported unavailable.
								Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
								Release2 = xElement.Element("display").Attribute("release").Value.Trim();
								Display2 = xElement.Element("display").Value.Trim();
								// DescriptionQuery is keyed by obj, so the description file must
								// use the same element name as the catalog.
								Descrip2 = DescriptionQuery(obj);
							}
						}
						else if (IsOnline == false && xElement.Element("name") != null && xElement.Element("display") != null)
						{
							//OEM-Update
							Name2 = xElement.Element("name").Value.Trim();
							if (xElement.Element("name").Attribute("ven") != null)
							{
								Ven2 = xElement.Element("name").Attribute("ven").Value.Trim();
							}
							if (xElement.Element("name").Attribute("dev") != null)
							{
								Dev2 = xElement.Element("name").Attribute("dev").Value.Trim();
							}
							Display2 = xElement.Element("display").Value.Trim();
							// This offline entry fills only the name, ven, dev and display.
							// Version and link stay null, size stays "0", and both flags stay
							// false.
							Info = true;
						}
					}
				}
			}
			catch
			{
				// Only Info is reset. Locals read before the throw are still copied to the outputs
				// below, so a false result can come with a name or link already filled in.
				Info = false;
			}
			//For DTS and Dolby
			if (obj == "dts")
			{
				// These filters run after the catch, so they also apply to entries that were read
				// without error.
				if (DolbyFunction == true)
				{
					Info = false;
				}
			}
			else if (obj == "dolbyFunc")
			{
				if (DolbyFunction == false)
				{
					Info = false;
				}
			}
			//For Creator Hub
			else if (obj == "wimfile")
			{
				// The wimfile entry counts only when the helper reports an image. Otherwise it is
				// dropped even if the XML has it.
				if (Helper.IsImg() == false)
				{
					Info = false;
				}
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		////////////////////////////////////////////////////Intel Part///////////////////
		public static bool Irst(out string Name1, out string Ver1, out string Name2, out string Ver2, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless the irst entry passes the Nvme gate and has all required
			// children.
			bool Info = false;
			string Name_1 = null;
			string Ver_1 = null;
			string Name_2 = null;
			string Ver_2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				// The entry is read only when the disk scan found Nvme == 0. That value is set
				// only by CommonInfo(false), so otherwise it keeps its last value.
				if (Nvme == 0)
				{
					//Update-XML
					XElement xElement = doc.Root.Element("irst");
					// Both the name1 and name2 entries are required. The install flags are taken
					// from name1 only.
					if (xElement != null && xElement.Element("name1") != null && xElement.Element("name2") != null && xElement.Element("link") != null)
					{
						// Set before the required attributes are read. A missing version, over or
						// open attribute throws, and the catch clears it.
						Info = true;
						Name_1 = xElement.Element("name1").Value.Trim();
						Ver_1 = xElement.Element("name1").Attribute("version").Value.Trim();
						// name2 supplies only a second name and version. Nothing else is read from
						// it.
						Name_2 = xElement.Element("name2").Value.Trim();
						Ver_2 = xElement.Element("name2").Attribute("version").Value.Trim();
						// One shared link and size serve both named parts.
						Link2 = xElement.Element("link").Value.Trim();
						if (xElement.Element("link").Attribute("size") != null)
						{
							Size2 = xElement.Element("link").Attribute("size").Value.Trim();
						}
						Over2 = xElement.Element("name1").Attribute("over").Value != "0";
						Open2 = xElement.Element("name1").Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// Message elements are not tagged here. With Lang "X", the element
							// read under irst is "msgX".
							Msg2 = xElement.Element("msg" + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display").Attribute("release").Value.Trim();
							Display2 = xElement.Element("display").Value.Trim();
							// The key "irst" is used regardless of which name element supplied the
							// values.
							Descrip2 = DescriptionQuery("irst");
						}
					}
				}
			}
			catch
			{
				// Irst has no offline display-only branch, so an offline entry without a link is
				// unavailable.
				Info = false;
			}
			//Out
			Name1 = Name_1;
			Ver1 = Ver_1;
			Name2 = Name_2;
			Ver2 = Ver_2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			return Info;
		}

		public static bool Igpu(out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			// Stays false unless a tagged or untagged igpu variant is found.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			string Name_Tag = null;
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// Each check rescans the detected device list. An id matches when its hardware id
				// contains both the vendor and device substrings.
				bool result0 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_4626"); }) != null;
				bool result1 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_9A60"); }) != null;
				bool result2 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_9BC4"); }) != null;
				bool result3 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_4688"); }) != null;
				bool result40 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A720"); }) != null;
				bool result41 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7D55"); }) != null;
				bool result42 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7D67"); }) != null;
				bool result43 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7D51"); }) != null;
				bool result50 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_46A6"); }) != null;
				bool result51 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A7A0"); }) != null;
				bool result60 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A788"); }) != null;
				bool result61 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_46A3"); }) != null;
				bool result70 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A78B"); }) != null;
				bool result71 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_A7A8"); }) != null;
				// The groups are tested in order and the first hit wins. A machine matching ids
				// from two groups gets the earlier group's tag.
				if (result0 || result1 || result2 || result3 || result40 || result41 || result42 || result43)//RPL-MeteorLake
				{
					// For example, an id containing both substrings of result1 gives tag "1". The
					// entry is then read from name1, link1, display1, and msg1 plus the language.
					Name_Tag = "1";
				}
				else if (result50 || result51)//ADL
				{
					Name_Tag = "2";
				}
				else if (result60 || result61)//TGL
				{
					Name_Tag = "3";
				}
				else if (result70 || result71)//ACL
				{
					Name_Tag = "4";
				}
				//Update-XML
				XElement xElement = doc.Root.Element("igpu");
				// With no igpu element under the root, the method returns false with every output
				// at its default.
				if (xElement != null)
				{
					// Name_Tag may be null when no id matched. "name" + null is "name", so the
					// untagged entries act as the default for unlisted hardware.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						// Set before the required attributes are read. A later throw clears it in
						// the catch.
						Info = true;
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						// ven and dev on the tagged name element are optional and stay null when
						// absent.
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						if (xElement.Element("link" + Name_Tag).Attribute("size") != null)
						{
							Size2 = xElement.Element("link" + Name_Tag).Attribute("size").Value.Trim();
						}
						// The install flags are taken from the tagged name element and are
						// required there.
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// The tagged message element is "msg" + tag + language. For example,
							// tag "2" with Lang "X" reads "msg2X".
							Msg2 = xElement.Element("msg" + Name_Tag + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							// The display element carries the same tag as the name and link
							// entries.
							Reboot2 = xElement.Element("display" + Name_Tag).Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display" + Name_Tag).Attribute("release").Value.Trim();
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// The description key is "igpu" for every tag, so all variants share
							// one description.
							Descrip2 = DescriptionQuery("igpu");
						}
					}
					else if (IsOnline == false && xElement.Element("name" + Name_Tag) != null && xElement.Element("display" + Name_Tag) != null)
					{
						//OEM-Update
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						// The offline fallback uses the tagged name and display elements. Version
						// and link stay null, and size stays "0".
						Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
						Info = true;
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		//For nVidia
		public static bool Ngpu(out string Name, out string Hid, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			// Stays false unless a tagged or untagged ngpu variant is found.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Hid2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			string Name_Tag = null;
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// Same matching rule as in Igpu: an id matches when it contains both substrings
				// anywhere.
				bool result10 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_249C"); }) != null;
				bool result11 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1E93"); }) != null;
				bool result12 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2757"); }) != null;
				bool result13 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2C18"); }) != null;
				bool result14 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2D98"); }) != null;
				bool result20 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_249D"); }) != null;
				bool result21 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1E91"); }) != null;
				bool result22 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_27E0"); }) != null;
				bool result23 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_27A0"); }) != null;
				bool result24 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2C58"); }) != null;
				bool result25 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2DD8"); }) != null;
				bool result35 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2520"); }) != null;
				bool result30 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1F14"); }) != null;
				bool result31 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2820"); }) != null;
				bool result32 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2860"); }) != null;
				bool result33 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2C19"); }) != null;
				bool result40 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_1F15"); }) != null;
				bool result41 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28A0"); }) != null;
				bool result42 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28E0"); }) != null;
				bool result43 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2C59"); }) != null;
				bool result50 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2191"); }) != null;
				bool result51 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_28A1"); }) != null;
				bool result52 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2F18"); }) != null;
				bool result60 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_24DD"); }) != null;
				bool result61 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25AC"); }) != null;
				bool result62 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2F58"); }) != null;
				bool result70 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2420"); }) != null;
				bool result71 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2D18"); }) != null;
				bool result80 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_24A0"); }) != null;
				bool result81 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2D58"); }) != null;
				bool result90 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25A0"); }) != null;
				bool result91 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2D19"); }) != null;
				bool result100 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_25A2"); }) != null;
				bool result101 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10DE") && f.HWid.Contains("DEV_2D59"); }) != null;
				// Checked top to bottom, and the first matching group sets the tag. Note that
				// group "3" also includes result35.
				if (result10 || result11 || result12 || result13 || result14)//AD107
				{
					Name_Tag = "1";
				}
				else if (result20 || result21 || result22 || result23 || result24 || result25)//AD107M
				{
					Name_Tag = "2";
				}
				else if (result30 || result31 || result32 || result33 || result35)//AD106
				{
					Name_Tag = "3";
				}
				else if (result40 || result41 || result42 || result43)//AD106M
				{
					Name_Tag = "4";
				}
				else if (result50 || result51 || result52)//AD104
				{
					Name_Tag = "5";
				}
				else if (result60 || result61 || result62)//AD103
				{
					Name_Tag = "6";
				}
				else if (result70 || result71)//AD102
				{
					Name_Tag = "7";
				}
				else if (result80 || result81)//AD102M
				{
					Name_Tag = "8";
				}
				else if (result90 || result91)//AD104M
				{
					Name_Tag = "9";
				}
				else if (result100 || result101)//AD103S
				{
					// Tag "10" reads name10, link10 and display10, and msg10 plus the language.
					Name_Tag = "10";
				}
				//Update-XML
				XElement xElement = doc.Root.Element("ngpu");
				if (xElement != null)
				{
					// Both the tagged name and the tagged link must exist for the full entry.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("hid") != null)
						{
							// hid is optional and is reported only by this method. It stays null
							// when absent.
							Hid2 = xElement.Element("name" + Name_Tag).Attribute("hid").Value.Trim();
						}
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						if (xElement.Element("link" + Name_Tag).Attribute("size") != null)
						{
							Size2 = xElement.Element("link" + Name_Tag).Attribute("size").Value.Trim();
						}
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// The message element combines the tag and the language. For example,
							// tag "5" with Lang "X" reads "msg5X".
							Msg2 = xElement.Element("msg" + Name_Tag + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							Reboot2 = xElement.Element("display" + Name_Tag).Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display" + Name_Tag).Attribute("release").Value.Trim();
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// Every tag shares the single "ngpu" description.
							Descrip2 = DescriptionQuery("ngpu");
						}
					}
					else if (IsOnline == false && xElement.Element("name" + Name_Tag) != null && xElement.Element("display" + Name_Tag) != null)
					{
						//OEM-Update
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						// This offline fallback does not read hid, so Hid stays null offline.
						Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
						Info = true;
					}
				}
			}
			catch
			{
				// Only Info is reset. Partially read values still reach the outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Hid = Hid2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		//Combo Card
		public static bool ComboCard(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			// Stays false unless the element named by obj has a usable variant.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			string Name_Tag = null;
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// Each obj value uses its own id table. Unknown obj values keep a null tag and
				// read the untagged entries of that element.
				if (obj == "iwifi")
				{
					// Only devices relevant to obj are checked. For example, "iwifi" never looks
					// at the ids used by "ibt".
					bool result0 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_2725"); }) != null;
					bool result1 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7E40"); }) != null;
					bool result2 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_272B"); }) != null;
					bool result30 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_51F0"); }) != null;
					bool result31 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7AF1"); }) != null;
					bool result32 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_51F1"); }) != null;
					bool result33 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_8086") && f.HWid.Contains("DEV_7A70"); }) != null;
					if (result0 || result1 || result2)
					{
						// The first group wins when ids from both groups are present.
						Name_Tag = "1";
					}
					else if (result30 || result31 || result32 || result33)
					{
						Name_Tag = "2";
					}
				}
				else if (obj == "ibt")
				{
					bool result10 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0032"); }) != null;
					bool result11 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0036"); }) != null;
					bool result20 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_8087") && f.HWid.Contains("PID_0033"); }) != null;
					if (result10 || result11)
					{
						// The ids here carry VID_ and PID_ prefixes, not VEN_ and DEV_.
						Name_Tag = "1";
					}
					else if (result20)
					{
						Name_Tag = "2";
					}
				}
				else if (obj == "qwifi")
				{
					bool result40 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_17CB") && f.HWid.Contains("DEV_1107"); }) != null;
					if (result40)
					{
						Name_Tag = "1";
					}
				}
				else if (obj == "qbt")
				{
					bool result50 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0489") && f.HWid.Contains("PID_E10D"); }) != null;
					if (result50)
					{
						Name_Tag = "1";
					}
				}
				else if (obj == "rwifi")
				{
					bool result60 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VEN_10EC") && f.HWid.Contains("DEV_C852"); }) != null;
					if (result60)
					{
						// The tag was already null, so a match and no match both read the untagged
						// entries.
						Name_Tag = null;
					}
				}
				else if (obj == "rbt")
				{
					bool result70 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0BDA") && f.HWid.Contains("PID_0852"); }) != null;
					if (result70)
					{
						// As with rwifi, a match leaves the tag null, and the untagged entries are
						// read either way.
						Name_Tag = null;
					}
				}
				//Update-XML
				XElement xElement = doc.Root.Element(obj);
				// An obj with no element under the root gives false with every output at its
				// default.
				if (xElement != null)
				{
					// With a null tag these are the plain name and link elements.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						if (xElement.Element("link" + Name_Tag).Attribute("size") != null)
						{
							Size2 = xElement.Element("link" + Name_Tag).Attribute("size").Value.Trim();
						}
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
						if (trigger == 1)
						{
							Msg2 = xElement.Element("msg" + Name_Tag + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							Reboot2 = xElement.Element("display" + Name_Tag).Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display" + Name_Tag).Attribute("release").Value.Trim();
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// The description key is obj, not the tag, so every variant of one
							// card shares a description.
							Descrip2 = DescriptionQuery(obj);
						}
					}
					else if (IsOnline == false && xElement.Element("name" + Name_Tag) != null && xElement.Element("display" + Name_Tag) != null)
					{
						//OEM-Update
						Name2 = xElement.Element("name" + Name_Tag).Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
						// The offline fallback fills name, ven, dev and display only.
						Info = true;
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		////////////////////////////////////////////////////Berlin Part/////////////////////////
		public static bool Creader(out string Name1, out string Ver1, out string Name2, out string Ver2, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless the cder element has all the required children.
			bool Info = false;
			string Name_1 = null;
			string Ver_1 = null;
			string Name_2 = null;
			string Ver_2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element("cder");
				// All four children must exist before anything is read. The catalog element is
				// "cder", not "Creader".
				if (xElement != null && xElement.Element("name1") != null && xElement.Element("name2") != null && xElement.Element("link") != null)
				{
					Info = true;
					Name_1 = xElement.Element("name1").Value.Trim();
					Ver_1 = xElement.Element("name1").Attribute("version").Value.Trim();
					Name_2 = xElement.Element("name2").Value.Trim();
					Ver_2 = xElement.Element("name2").Attribute("version").Value.Trim();
					Link2 = xElement.Element("link").Value.Trim();
					if (xElement.Element("link").Attribute("size") != null)
					{
						Size2 = xElement.Element("link").Attribute("size").Value.Trim();
					}
					// The install flags come from name1 only and are required there.
					Over2 = xElement.Element("name1").Attribute("over").Value != "0";
					Open2 = xElement.Element("name1").Attribute("open").Value != "0";
					if (trigger == 1)
					{
						// Message elements are untagged: with Lang "X", the element read is
						// "msgX".
						Msg2 = xElement.Element("msg" + Lang).Value.Trim();
					}
					else if (trigger == 0)
					{
						Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
						Release2 = xElement.Element("display").Attribute("release").Value.Trim();
						Display2 = xElement.Element("display").Value.Trim();
						// The description key is "cder", matching the element name.
						Descrip2 = DescriptionQuery("cder");
					}
				}
			}
			catch
			{
				// There is no offline display-only branch, so an entry without a link is
				// unavailable.
				Info = false;
			}
			//Out
			Name1 = Name_1;
			Ver1 = Ver_1;
			Name2 = Name_2;
			Ver2 = Ver_2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			return Info;
		}

		////////////////////////////////////////////////////Gen3 Part////////////////////////////
		public static bool FW(out string Date, out string Ver, out string Ec, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless all five prefixed elements exist, or the offline display fallback
			// applies.
			bool Info = false;
			string Date2 = null;
			string Ver2 = null;
			string Date3 = null;
			string Ver3 = null;
			// Date3/Ver3 hold bios2 and Date4/Ver4 hold bios3. They are used only by the RAID and
			// native Win11 substitutions after the try.
			string Date4 = null;
			string Ver4 = null;
			string Ec2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element("fw");
				if (xElement != null)
				{
					// All five prefixed elements must exist before anything is read. With a null
					// prefix, the names are the plain "bios1", "ec" and so on.
					if (xElement.Element(Collaboration + "bios1") != null && xElement.Element(Collaboration + "bios2") != null && xElement.Element(Collaboration + "bios3") != null && xElement.Element(Collaboration + "ec") != null && xElement.Element(Collaboration + "link") != null)
					{
						// Set before the required attributes are read. A missing date, over or
						// open attribute throws and clears it.
						Info = true;
						// Each BIOS element carries its version as text and its date as a required
						// attribute.
						Date2 = xElement.Element(Collaboration + "bios1").Attribute("date").Value.Trim();
						Ver2 = xElement.Element(Collaboration + "bios1").Value.Trim();
						Date3 = xElement.Element(Collaboration + "bios2").Attribute("date").Value.Trim();
						Ver3 = xElement.Element(Collaboration + "bios2").Value.Trim();
						Date4 = xElement.Element(Collaboration + "bios3").Attribute("date").Value.Trim();
						Ver4 = xElement.Element(Collaboration + "bios3").Value.Trim();
						// The EC version is the trimmed text of the prefixed ec element.
						Ec2 = xElement.Element(Collaboration + "ec").Value.Trim();
						Link2 = xElement.Element(Collaboration + "link").Value.Trim();
						if (xElement.Element(Collaboration + "link").Attribute("size") != null)
						{
							Size2 = xElement.Element(Collaboration + "link").Attribute("size").Value.Trim();
						}
						// The install flags come from the EC element, not from a BIOS element.
						Over2 = xElement.Element(Collaboration + "ec").Attribute("over").Value != "0";
						Open2 = xElement.Element(Collaboration + "ec").Attribute("open").Value != "0";
						//DDR5
						if (ComData.bDDR5)
						{
							// ComData.bDDR5 is set by CommonInfo only for three model codes. For
							// other codes this class leaves it as it was.
							if (trigger == 1)
							{
								Msg2 = xElement.Element(Collaboration + "msg" + Lang).Value.Trim();
							}
							else if (trigger == 0)
							{
								Reboot2 = xElement.Element(Collaboration + "display").Attribute("reboot").Value != "0";
								Release2 = xElement.Element(Collaboration + "display").Attribute("release").Value.Trim();
								Display2 = xElement.Element(Collaboration + "display").Value.Trim();
								// DDR5 uses the unnumbered display and message elements. DDR4 uses
								// the "4" variants below.
								Descrip2 = DescriptionQuery("fw");
							}
						}
						else if (!ComData.bDDR5)
						{
							//DDR4
							Date2 = xElement.Element(Collaboration + "bios4").Attribute("date").Value.Trim();
							// The DDR4 branch replaces the bios1 values with bios4, and it also
							// needs link4 and ec4. These are not part of the presence test above,
							// so a missing one throws and the entry is reported unavailable.
							Ver2 = xElement.Element(Collaboration + "bios4").Value.Trim();
							// The download link switches to link4 for DDR4.
							Link2 = xElement.Element(Collaboration + "link4").Value.Trim();
							if (xElement.Element(Collaboration + "link4").Attribute("size") != null)
							{
								// If link4 has no size attribute, Size keeps the value read from
								// the plain link element.
								Size2 = xElement.Element(Collaboration + "link4").Attribute("size").Value.Trim();
							}
							// The EC version comes from ec4, but over and open were already read
							// from the plain ec element.
							Ec2 = xElement.Element(Collaboration + "ec4").Value.Trim();
							if (trigger == 1)
							{
								// For example, a null prefix with Lang "X" reads "msg4X".
								Msg2 = xElement.Element(Collaboration + "msg4" + Lang).Value.Trim();
							}
							else if (trigger == 0)
							{
								Reboot2 = xElement.Element(Collaboration + "display4").Attribute("reboot").Value != "0";
								Release2 = xElement.Element(Collaboration + "display4").Attribute("release").Value.Trim();
								Display2 = xElement.Element(Collaboration + "display4").Value.Trim();
								// DDR4 shares the "fw" description key with DDR5.
								Descrip2 = DescriptionQuery("fw");
							}
						}
					}
					else if (IsOnline == false && xElement.Element(Collaboration + "display") != null)
					{
						//OEM-Update
						Display2 = xElement.Element(Collaboration + "display").Value.Trim();
						// This fallback needs only the prefixed display element. Date, version, EC
						// and link stay null.
						Info = true;
					}
				}
			}
			catch
			{
				// Only Info is reset. The substitutions below still run on whatever was read.
				Info = false;
			}
			//RAID
			if (Raid)
			{
				// The RAID swap runs before the next block. When both RAID and native Win11 with
				// DDR5 hold, bios3 ends up as the reported BIOS, not bios2. Both swaps also run
				// when Info is false, in which case they copy nulls.
				Date2 = Date3;
				Ver2 = Ver3;
			}
			//Unplugged
			if (NativeWin11 && ComData.bDDR5)
			{
				// Later assignment wins: native Win11 with DDR5 takes precedence over the RAID
				// choice above.
				Date2 = Date4;
				Ver2 = Ver4;
			}
			//Out
			Date = Date2;
			// For example: RAID true, native Win11 false, DDR4 reports bios2, not bios4, because
			// the RAID swap runs after the DDR4 branch. RAID false, native Win11 true, DDR5
			// reports bios3.
			Ver = Ver2;
			Ec = Ec2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			// Every out parameter is assigned on every path, including after an exception.
			return Info;
		}

		/// <summary>
		/// Short form that reads only bios1, the EC and the link. It applies no DDR4, RAID or
		/// native Win11 substitution and reads no size, so it can differ from the full overload on
		/// the same machine.
		/// </summary>
		public static bool FW(out string Date, out string Ver, out string Ec, out string Link, out bool Over, out bool Open)
		{
			// Stays false unless all five prefixed elements exist.
			bool Info = false;
			string Date2 = null;
			string Ver2 = null;
			string Ec2 = null;
			string Link2 = null;
			bool Over2 = false;
			bool Open2 = false;
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element("fw");
				// Same presence test as the full overload, so both agree on availability unless
				// the full one later throws on display or DDR4 elements.
				if (xElement != null && xElement.Element(Collaboration + "bios1") != null && xElement.Element(Collaboration + "bios2") != null && xElement.Element(Collaboration + "bios3") != null && xElement.Element(Collaboration + "ec") != null && xElement.Element(Collaboration + "link") != null)
				{
					Info = true;
					// Always reports bios1, whatever Raid, NativeWin11 or ComData.bDDR5 hold.
					Date2 = xElement.Element(Collaboration + "bios1").Attribute("date").Value.Trim();
					Ver2 = xElement.Element(Collaboration + "bios1").Value.Trim();
					Ec2 = xElement.Element(Collaboration + "ec").Value.Trim();
					// The link is read, but its size attribute is not.
					Link2 = xElement.Element(Collaboration + "link").Value.Trim();
					// As in the full overload, the install flags come from the prefixed ec
					// element.
					Over2 = xElement.Element(Collaboration + "ec").Attribute("over").Value != "0";
					Open2 = xElement.Element(Collaboration + "ec").Attribute("open").Value != "0";
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Date = Date2;
			Ver = Ver2;
			Ec = Ec2;
			Link = Link2;
			Over = Over2;
			Open = Open2;
			return Info;
		}

		//KB FW
		public static bool Kbfw(out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			bool Info = false;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			// The starting value is never used, because KbFlag replaces it before any lookup.
			string Name_Tag = "99";
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// The starting value "99" is always replaced here. The flag may be null, which
				// selects the untagged elements.
				Name_Tag = KbFlag();//Get Flag
				// Keyboard entries live under "kbfw". For example, tag "2" reads name2, link2,
				// display2 and msg2 plus the language suffix.
				XElement xElement = doc.Root.Element("kbfw");
				if (xElement != null)
				{
					// With a null tag these are the plain name and link elements under kbfw.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						// Only the version is taken from the name element. This method has no name
						// output.
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						if (xElement.Element("link" + Name_Tag).Attribute("size") != null)
						{
							Size2 = xElement.Element("link" + Name_Tag).Attribute("size").Value.Trim();
						}
						// The install flags are required on the tagged name element.
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// The message element combines tag and language. For example, tag "3"
							// with Lang "X" reads "msg3X".
							Msg2 = xElement.Element("msg" + Name_Tag + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							// In trigger 0, the tagged display element and both of its attributes
							// are required.
							Reboot2 = xElement.Element("display" + Name_Tag).Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display" + Name_Tag).Attribute("release").Value.Trim();
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// Every keyboard variant shares the "kbfw" description.
							Descrip2 = DescriptionQuery("kbfw");
						}
					}
					else if (IsOnline == false)
					{
						//OEM-Update
						if (xElement.Element("name" + Name_Tag) != null && xElement.Element("display" + Name_Tag) != null)
						{
							// Offline, an entry with a tagged name and display is accepted without
							// a version or link.
							if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
							{
								Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
							}
							if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
							{
								Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
							}
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							Info = true;
						}
					}
					else
					{
						// Online and without a tagged name and link, the entry is reported
						// unavailable.
						Info = false;//For Public
					}
				}
			}
			catch
			{
				// Covers exceptions from KbFlag too, since the flag is computed inside this try
				// block.
				Info = false;
			}
			//Out
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		/// <summary>
		/// Reads only version, link, flags, ven and dev. There is no display, message, size or
		/// offline display-only branch.
		/// </summary>
		public static bool Kbfw(out string Ver, out string Link, out bool Over, out bool Open, out string Ven, out string Dev)
		{
			bool Info = false;
			string Ver2 = null;
			string Link2 = null;
			bool Over2 = false;
			bool Open2 = false;
			string Name_Tag = "99";
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// Computed inside the try, so a failure in KbFlag gives false.
				Name_Tag = KbFlag();//Get Flag
				XElement xElement = doc.Root.Element("kbfw");
				if (xElement != null)
				{
					// Same tagged name and link requirement as the full overload.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
					}
					else
					{
						// This runs whether online or offline, so an entry without a link is
						// always unavailable here.
						Info = false;//For Public
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Ver = Ver2;
			Link = Link2;
			Over = Over2;
			Open = Open2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		/// <summary>
		/// Scans the detected ids and returns the tag suffix for the kbfw elements. The first group
		/// and no match both give null; the later groups give "1" to "4". The special revision
		/// check at the end can override the result.
		/// </summary>
		private static string KbFlag()
		{
			string Name_Tag = null;
			//0414
			bool result0 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A39"); }) != null;
			// Each result is true when any detected id contains both the vendor substring and the
			// product substring.
			bool result1 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8000"); }) != null;
			bool result2 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8001"); }) != null;
			bool result3 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8003"); }) != null;
			bool result4 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8004"); }) != null;
			bool result5 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8005"); }) != null;
			bool result6 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8100"); }) != null;
			bool result7 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8101"); }) != null;
			bool result8 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8102"); }) != null;
			bool result9 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8104"); }) != null;
			bool result10 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8106"); }) != null;
			//1044
			bool result11 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3F"); }) != null;
			bool result12 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3C"); }) != null;
			bool result13 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3A"); }) != null;
			bool result14 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3F"); }) != null;
			bool result15 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3A"); }) != null;
			bool result16 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A41"); }) != null;
			bool result17 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A44"); }) != null;
			bool result18 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A5A"); }) != null;
			bool result19 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A45"); }) != null;
			bool result20 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8006"); }) != null;
			bool result21 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8008"); }) != null;
			bool result22 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8009"); }) != null;
			bool result23 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8103"); }) != null;
			bool result24 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8105"); }) != null;
			bool result25 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8107"); }) != null;
			bool result26 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3B"); }) != null;
			bool result27 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3D"); }) != null;
			bool result28 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A40"); }) != null;
			bool result29 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A3B"); }) != null;
			bool result30 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A40"); }) != null;
			bool result31 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8007"); }) != null;
			bool result32 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A38"); }) != null;
			bool result33 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A3E"); }) != null;
			bool result34 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_1044") && f.HWid.Contains("PID_7A41"); }) != null;
			bool result35 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A38"); }) != null;
			bool result36 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8002"); }) != null;
			//Class judgment
			if (result0 || result1 || result2 || result3 || result4 || result5 || result6 || result7 || result8 || result9 || result10)
			{
				// The groups are tested in order, so a machine matching ids from two groups gets
				// the earlier group's tag.
				Name_Tag = null;
			}
			else if (result11 || result12 || result13 || result14 || result15 || result16 || result17 || result18 || result19 || result20 || result21 || result22 || result23 || result24 || result25)
			{
				// Tag "1" reads name1, link1, display1 and msg1 under kbfw.
				Name_Tag = "1";
			}
			else if (result26 || result27 || result28 || result29 || result30 || result31)
			{
				Name_Tag = "2";
			}
			else if (result32 || result33 || result34 || result35)
			{
				Name_Tag = "3";
			}
			else if (result36)
			{
				// Tag "4" is chosen only when no earlier group matched.
				Name_Tag = "4";
			}
			//For Neptune&Valkyrie issue
			UpdateObject eResult = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("0414") && (f.HWid.Contains("8102") || f.HWid.Contains("8104")); });
			// This match is looser than the groups above. An id only needs to contain "0414", and
			// "8102" or "8104", anywhere, without the VID_ or PID_ prefix.
			if (eResult != null)
			{
				// The revision's first character decides the tag. "1" maps to null, which selects
				// the untagged "name"/"link" entries. Anything else maps to "1". This overrides
				// whatever the class judgment above picked, and the flag records when tag "1" came
				// from this path.
				Name_Tag = Detect.FwHwidRev(eResult.HWid).Substring(0, 1) == "1" ? null : "1";
				vH_kbhwid_issue = Name_Tag == "1";
			}
			// Without the special match, the group tag is returned unchanged and vH_kbhwid_issue
			// is not touched.
			return Name_Tag;
		}
		
		////////////////////////////////////////////////////2Mixer Part/////////////////////////
		public static bool Lbfw(out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size, out string Ven, out string Dev)
		{
			bool Info = false;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			// The starting value is never used, because LbFlag replaces it before any lookup.
			string Name_Tag = "99";
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// The starting value "99" is always replaced by the flag. A null flag means the
				// untagged elements are used.
				Name_Tag = LbFlag();//Get Flag
				// Light bar entries live under "lbfw", with the same tag scheme as the keyboard.
				XElement xElement = doc.Root.Element("lbfw");
				if (xElement != null)
				{
					// With a null tag these are the plain name and link elements under lbfw.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						// Only the version is taken from the name element. This method has no name
						// output.
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						if (xElement.Element("link" + Name_Tag).Attribute("size") != null)
						{
							Size2 = xElement.Element("link" + Name_Tag).Attribute("size").Value.Trim();
						}
						// The install flags are required on the tagged name element.
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// For example, tag "2" with Lang "X" reads "msg2X".
							Msg2 = xElement.Element("msg" + Name_Tag + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							Reboot2 = xElement.Element("display" + Name_Tag).Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display" + Name_Tag).Attribute("release").Value.Trim();
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// Every light-bar variant shares the "lbfw" description.
							Descrip2 = DescriptionQuery("lbfw");
						}
					}
					else if (IsOnline == false)
					{
						//OEM-Update
						if (xElement.Element("name" + Name_Tag) != null && xElement.Element("display" + Name_Tag) != null)
						{
							if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
							{
								Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
							}
							if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
							{
								Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
							}
							Display2 = xElement.Element("display" + Name_Tag).Value.Trim();
							// Offline, an entry with a tagged name and display is accepted without
							// a version or link.
							Info = true;
						}
					}
					else
					{
						// Online and without a tagged name and link, the entry is reported
						// unavailable.
						Info = false;//For Public
					}
				}
			}
			catch
			{
				// Covers exceptions from LbFlag too, since the flag is computed inside the try
				// block.
				Info = false;
			}
			//Out
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		/// <summary>
		/// Reads only version, link, flags, ven and dev. There is no display, message, size or
		/// offline display-only branch.
		/// </summary>
		public static bool Lbfw(out string Ver, out string Link, out bool Over, out bool Open, out string Ven, out string Dev)
		{
			bool Info = false;
			string Ver2 = null;
			string Link2 = null;
			bool Over2 = false;
			bool Open2 = false;
			string Name_Tag = "99";
			string Ven2 = null;
			string Dev2 = null;
			try
			{
				// Computed inside the try, so a failure in LbFlag gives false.
				Name_Tag = LbFlag();//Get Flag
				XElement xElement = doc.Root.Element("lbfw");
				if (xElement != null)
				{
					// Same tagged name and link requirement as the full overload.
					if (xElement.Element("name" + Name_Tag) != null && xElement.Element("link" + Name_Tag) != null)
					{
						Info = true;
						Ver2 = xElement.Element("name" + Name_Tag).Attribute("version").Value.Trim();
						if (xElement.Element("name" + Name_Tag).Attribute("ven") != null)
						{
							Ven2 = xElement.Element("name" + Name_Tag).Attribute("ven").Value.Trim();
						}
						if (xElement.Element("name" + Name_Tag).Attribute("dev") != null)
						{
							Dev2 = xElement.Element("name" + Name_Tag).Attribute("dev").Value.Trim();
						}
						Link2 = xElement.Element("link" + Name_Tag).Value.Trim();
						Over2 = xElement.Element("name" + Name_Tag).Attribute("over").Value != "0";
						Open2 = xElement.Element("name" + Name_Tag).Attribute("open").Value != "0";
					}
					else
					{
						// This runs whether online or offline, so an entry without a link is
						// always unavailable here.
						Info = false;//For Public
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Ver = Ver2;
			Link = Link2;
			Over = Over2;
			Open = Open2;
			Ven = Ven2;
			Dev = Dev2;
			return Info;
		}

		//2Mixer Flag
		private static string LbFlag()
		{
			// The default null means an unmatched machine reads the untagged lbfw entries, the
			// same ones as the first group.
			string Name_Tag = null;
			//0414
			bool result0 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A42"); }) != null;
			// Every id here uses the VID_0414 prefix, with a different product substring.
			bool result1 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A43"); }) != null;
			bool result2 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A5B"); }) != null;
			bool result3 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8300"); }) != null;
			bool result4 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8301"); }) != null;
			bool result5 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8302"); }) != null;
			bool result60 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_7A46"); }) != null;
			bool result61 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8010"); }) != null;
			bool result62 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8011"); }) != null;
			bool result63 = Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains("VID_0414") && f.HWid.Contains("PID_8012"); }) != null;
			// The first group maps to the untagged "name"/"link" entries. Each later id has its
			// own numbered entry.
			if (result0 || result1 || result2 || result3 || result4 || result5)
			{
				Name_Tag = null;
			}
			else if (result60)
			{
				// For example, a match on result60 alone gives tag "1", so lbfw name1 and link1
				// are read.
				Name_Tag = "1";
			}
			else if (result61)
			{
				Name_Tag = "2";
			}
			else if (result62)
			{
				Name_Tag = "3";
			}
			else if (result63)
			{
				Name_Tag = "4";
			}
			// There is no revision override here, unlike KbFlag.
			return Name_Tag;
		}
		
		////////////////////////////////////////////////////Gen4 Part////////////////////////////
		public static bool BiosEc(string obj, out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless the element named by obj has both name and link.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element(obj);
				// obj names the element directly and is not checked against any list. A missing
				// element just yields false.
				if (xElement != null && xElement.Element("name") != null && xElement.Element("link") != null)
				{
					// Set before the required attributes are read. A missing version, over or open
					// attribute throws and clears it.
					Info = true;
					Name2 = xElement.Element("name").Value.Trim();
					// The version attribute is required on the name element.
					Ver2 = xElement.Element("name").Attribute("version").Value.Trim();
					Link2 = xElement.Element("link").Value.Trim();
					if (xElement.Element("link").Attribute("size") != null)
					{
						Size2 = xElement.Element("link").Attribute("size").Value.Trim();
					}
					// The install flags are read from the name element.
					Over2 = xElement.Element("name").Attribute("over").Value != "0";
					Open2 = xElement.Element("name").Attribute("open").Value != "0";
					// BiosEc has no offline display-only fallback. Entries without a name and a
					// link are unavailable.
					if (trigger == 1)
					{
						// Message elements are untagged. With Lang "X", the element read under obj
						// is "msgX".
						Msg2 = xElement.Element("msg" + Lang).Value.Trim();
					}
					else if (trigger == 0)
					{
						Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
						Release2 = xElement.Element("display").Attribute("release").Value.Trim();
						Display2 = xElement.Element("display").Value.Trim();
						// The description key is obj, so the description file must use the
						// catalog's element name.
						Descrip2 = DescriptionQuery(obj);
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			return Info;
		}

		////////////////////////////////////////////////////Albatross Part////////////////////////////
		//For SSD
		public static bool Ssdfw(out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless a detected NVMe disk matches the name from the ssdfw entry.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element("ssdfw");
				// Without an ssdfw element holding both name and link, nothing is read, and the
				// disk check below ends in the catch.
				if (xElement != null && xElement.Element("name") != null && xElement.Element("link") != null)
				{
					// Info is not set from the XML in this method. Only the disk match below can
					// make it true.
					Name2 = xElement.Element("name").Value.Trim();
					// The version attribute is required. Without it the read throws, and the catch
					// returns false.
					Ver2 = xElement.Element("name").Attribute("version").Value.Trim();
					Link2 = xElement.Element("link").Value.Trim();
					if (xElement.Element("link").Attribute("size") != null)
					{
						Size2 = xElement.Element("link").Attribute("size").Value.Trim();
					}
					// The install flags are read from the name element and are required.
					Over2 = xElement.Element("name").Attribute("over").Value != "0";
					Open2 = xElement.Element("name").Attribute("open").Value != "0";
					if (trigger == 1)
					{
						// The message element is untagged: Lang "X" reads "msgX".
						Msg2 = xElement.Element("msg" + Lang).Value.Trim();
					}
					else if (trigger == 0)
					{
						Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
						Release2 = xElement.Element("display").Attribute("release").Value.Trim();
						Display2 = xElement.Element("display").Value.Trim();
						// The description key is "ssdfw".
						Descrip2 = DescriptionQuery("ssdfw");
					}
				}
				// Info here depends only on an NVMe disk whose hardware id contains the XML name.
				// If no "ssdfw" entry was read, Name2 is null, Contains(null) throws, and the
				// catch returns false.
				if (Detect.UpdateGroup.ToList().Find(delegate (UpdateObject f) { return f.HWid.Contains(@"SCSI\DiskNVMe") && f.HWid.Contains(Name2); }) != null)
				{
					Info = true;
				}
			}
			catch
			{
				// Only Info is reset. The XML values read before the throw still reach the
				// outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			return Info;
		}

		////////////////////////////////////////////////////DCA Part////////////////////////////
		//For NVMe
		public static bool Dpfw(out string Name, out string Ver, out string Link, out string Msg, out bool Over, out bool Open, out bool Reboot, out string Release, out string Display, out string Descrip, out string Size)
		{
			// Stays false unless the dpfw element has a name and a link, or it qualifies for the
			// offline fallback.
			bool Info = false;
			string Name2 = null;
			string Ver2 = null;
			string Link2 = null;
			string Msg2 = null;
			bool Over2 = false;
			bool Open2 = false;
			bool Reboot2 = false;
			string Release2 = null;
			string Display2 = null;
			string Descrip2 = null;
			string Size2 = "0";
			try
			{
				//Update-XML
				XElement xElement = doc.Root.Element("dpfw");
				if (xElement != null)
				{
					// Both the name and the link elements must exist for the full entry.
					if (xElement.Element("name") != null && xElement.Element("link") != null)
					{
						// Set before the required attributes are read. A later throw clears it in
						// the catch.
						Info = true;
						Name2 = xElement.Element("name").Value.Trim();
						Ver2 = xElement.Element("name").Attribute("version").Value.Trim();
						Link2 = xElement.Element("link").Value.Trim();
						if (xElement.Element("link").Attribute("size") != null)
						{
							Size2 = xElement.Element("link").Attribute("size").Value.Trim();
						}
						Over2 = xElement.Element("name").Attribute("over").Value != "0";
						Open2 = xElement.Element("name").Attribute("open").Value != "0";
						if (trigger == 1)
						{
							// The message element is untagged: Lang "X" reads "msgX".
							Msg2 = xElement.Element("msg" + Lang).Value.Trim();
						}
						else if (trigger == 0)
						{
							Reboot2 = xElement.Element("display").Attribute("reboot").Value != "0";
							Release2 = xElement.Element("display").Attribute("release").Value.Trim();
							Display2 = xElement.Element("display").Value.Trim();
							// The description key is "dpfw".
							Descrip2 = DescriptionQuery("dpfw");
						}
					}
					else if (IsOnline == false && xElement.Element("name") != null && xElement.Element("display") != null)
					{
						//OEM-Update
						Name2 = xElement.Element("name").Value.Trim();
						// Unlike the other fallbacks, this one reads no ven or dev, and this
						// method has no outputs for them.
						Display2 = xElement.Element("display").Value.Trim();
						// Version and link stay null, size stays "0", and both flags stay false
						// for this offline entry.
						Info = true;
					}
				}
			}
			catch
			{
				// Only Info is reset. Values read before the throw still reach the outputs.
				Info = false;
			}
			//Out
			Name = Name2;
			Ver = Ver2;
			Link = Link2;
			Msg = Msg2;
			Over = Over2;
			Open = Open2;
			Reboot = Reboot2;
			Release = Release2;
			Display = Display2;
			Descrip = Descrip2;
			Size = Size2;
			return Info;
		}
	}
}
