/*
 * Decides whether an update should be offered by comparing a local version, date or revision
 * string with one from another source. When open is false the methods return false. Common,
 * DateCode, BiosEc and Common1 check for a null local value first, so a null local value gives
 * true even when open is false. Most parsing uses Convert.ToInt32 with base 16, and empty catches
 * turn parse errors into false. IsFirmwareNewer has no outer catch, so its malformed inputs throw
 * to the caller. The methods share no state.
 */
using System;
using System.Linq;
namespace CoreFrame {
	public class Compare {
		/// <summary>
		/// Compares dot-separated versions segment by segment as hex numbers. A larger obj segment
		/// gives true, a larger local segment gives over, and matching every obj segment gives
		/// false. For example, obj "1.0A" against local "1.9" compares 1 with 1, then 10 with 9,
		/// and returns true. A segment that fails to parse ends the method with false.
		/// </summary>
		public static bool Common(string local, string obj, bool over, bool open) {
			bool result = false;
			try {
				if (local != null) {
					if (open) {
						string[] seg_o = obj.Split('.');
						string[] seg_l = local.Split('.');
						// The loop runs over the segments of obj. A segment that local lacks
						// counts as 0. Extra segments in local are ignored.
						for (int i = 0; i < seg_o.Length; i++) {
							int int_o = Convert.ToInt32(seg_o[i], 16);
							int int_l = i < seg_l.Length ? Convert.ToInt32(seg_l[i], 16) : 0;
							if (int_o > int_l) {
								result = true;
								break;
							}
							else if (int_o < int_l) {
								result = over;
								break;
							}
							else if (i == seg_o.Length - 1 && int_o == int_l) {
								result = false;
								break;
							}
						}
					}
					else if (!open) {
						result = false;
					}
				}
				else if (local == null) {
					result = true;
				}
			}
			catch { }
			return result;
		}


		/// <summary>
		/// Release dates decide biosOK first, and the BIOS version strings are consulted only when
		/// the dates are equal. The EC pair is compared separately whenever ec_ver_Local is not
		/// null.
		/// </summary>
		public static bool IsFirmwareNewer(string date_Local, string date_Net, string bios_ver_Local, string bios_ver_Net, string ec_ver_Local, string ec_ver_Net, bool over, bool open) {
			bool result = false;
			bool biosOK = false;
			bool ecOK = false;
			if (open) {
				string[] date_Local_collection = date_Local.Split('/');
				string[] date_Net_collection = date_Net.Split('/');
				string date_Local_change = null;
				string date_Net_change = null;
				// Dates are month/day/year. The fields are joined year first, then month and day, and
				// read as one decimal number, so "01/02/03" becomes 30102. This only orders correctly
				// when both strings use the same width. Results above Int32.MaxValue throw.
				for (int i = 0; i < date_Local_collection.Length; i++) {
					// For three fields, i = 0, 1, 2 picks indices 2, 0, 1. The net date must have
					// at least as many fields as the local date, or the indexing throws.
					int field = (i + date_Local_collection.Length - 1) % date_Local_collection.Length;
					date_Local_change += date_Local_collection[field];
					date_Net_change += date_Net_collection[field];
				}
				if (Convert.ToInt32(date_Local_change) > Convert.ToInt32(date_Net_change)) {
					biosOK = over;
				}
				else if (Convert.ToInt32(date_Local_change) < Convert.ToInt32(date_Net_change)) {
					biosOK = true;
				}
				else if (Convert.ToInt32(date_Local_change) == Convert.ToInt32(date_Net_change)) {
					//Revision 
					if (bios_ver_Local.Substring(0, 1) == "R" && bios_ver_Net.Substring(0, 1) == "R") {
						if (bios_ver_Local.Contains("T") && bios_ver_Net.Contains("T")) {
							int o_Local = bios_ver_Local.IndexOf("T");
							int o_Net = bios_ver_Net.IndexOf("T");
							if (Convert.ToInt32(bios_ver_Local.Substring(1, o_Local - 1), 16) == Convert.ToInt32(bios_ver_Net.Substring(1, o_Net - 1), 16)) {
								if (Convert.ToInt32(bios_ver_Local.Substring(o_Local + 1, (bios_ver_Local.Length - 1) - o_Local), 16) == Convert.ToInt32(bios_ver_Net.Substring(o_Net + 1, (bios_ver_Net.Length - 1) - o_Net), 16)) {
									biosOK = false;
								}
								else {
									biosOK = true;
								}
							}
							else {
								biosOK = true;
							}
						}
						else if (!bios_ver_Local.Contains("T") && !bios_ver_Net.Contains("T")) {
							if (Convert.ToInt32(bios_ver_Local.Substring(1, bios_ver_Local.Length - 1), 16) == Convert.ToInt32(bios_ver_Net.Substring(1, bios_ver_Net.Length - 1), 16)) {
								biosOK = false;
							}
							else {
								biosOK = true;
							}
						}
						else {
							biosOK = true;
						}
					}
					else if (bios_ver_Local.Substring(0, 1) != "R" && bios_ver_Net.Substring(0, 1) != "R") {
						// Otherwise only the text after the last dot is used, with everything from
						// the last T and a leading R removed. So 1.07.0105 leaves 0105 and
						// 1.2.R03T1 leaves 03.
						string bios_last_ver_Local = bios_ver_Local.Substring(bios_ver_Local.LastIndexOf(".") + 1, bios_ver_Local.Length - bios_ver_Local.LastIndexOf(".") - 1);
						string bios_last_ver_Net = bios_ver_Net.Substring(bios_ver_Net.LastIndexOf(".") + 1, bios_ver_Net.Length - bios_ver_Net.LastIndexOf(".") - 1);
						if (bios_last_ver_Local.Contains("T")) {
							bios_last_ver_Local = bios_last_ver_Local.Substring(0, bios_last_ver_Local.LastIndexOf("T"));
						} 
						if (bios_last_ver_Net.Contains("T")) {
							bios_last_ver_Net = bios_last_ver_Net.Substring(0, bios_last_ver_Net.LastIndexOf("T"));
						}
						if (bios_last_ver_Local.Substring(0, 1) == "R") {
							bios_last_ver_Local = bios_last_ver_Local.Substring(1, bios_last_ver_Local.Length - 1);
						}
						if (bios_last_ver_Net.Substring(0, 1) == "R") {
							bios_last_ver_Net = bios_last_ver_Net.Substring(1, bios_last_ver_Net.Length - 1);
						}
						// A trailing R left on either side keeps biosOK false.
						if (bios_last_ver_Local.Substring(bios_last_ver_Local.Length - 1, 1) == "R" || bios_last_ver_Net.Substring(bios_last_ver_Net.Length - 1, 1) == "R") {
							biosOK = false;
						}
						else {
							try {
								// Four or more characters keep the third and fourth, and shorter
								// values keep only the second, so 0105 yields 05 and 03 yields 3.
								// A higher local value leaves biosOK false. A one-character value
								// throws here and the empty catch also leaves false.
								if (bios_last_ver_Local.Length >= 4) {
									bios_last_ver_Local = bios_last_ver_Local.Substring(2, 2);
								}
								else {
									bios_last_ver_Local = bios_last_ver_Local.Substring(1, 1);
								}
								if (bios_last_ver_Net.Length >= 4) {
									bios_last_ver_Net = bios_last_ver_Net.Substring(2, 2);
								}
								else {
									bios_last_ver_Net = bios_last_ver_Net.Substring(1, 1);
								}

								if (Convert.ToInt32(bios_last_ver_Local, 16) == Convert.ToInt32(bios_last_ver_Net, 16)) {
									biosOK = false;
								}
								else if (Convert.ToInt32(bios_last_ver_Local, 16) < Convert.ToInt32(bios_last_ver_Net, 16)) {
									biosOK = true;
								}
							}
							catch { }
						}
					}
					else {
						biosOK = true;
					}
				}

				if (ec_ver_Local != null) {
					// EC compare.
					if (ec_ver_Local.Substring(0, 1) == "R" && ec_ver_Net.Substring(0, 1) == "R") {
						if (ec_ver_Local.Contains("T") && ec_ver_Net.Contains("T")) {
							int o_Net = ec_ver_Net.IndexOf("T");
							int o_Local = ec_ver_Local.IndexOf("T");
							if (Convert.ToInt32(ec_ver_Net.Substring(1, o_Net - 1), 16) == Convert.ToInt32(ec_ver_Local.Substring(1, o_Local - 1), 16)) {
								if (Convert.ToInt32(ec_ver_Net.Substring(o_Net + 1, (ec_ver_Net.Length - 1) - o_Net), 16) == Convert.ToInt32(ec_ver_Local.Substring(o_Local + 1, (ec_ver_Local.Length - 1) - o_Local), 16)) {
									ecOK = false;
								}
								else {
									ecOK = true;
								}
							}
							else {
								ecOK = true;
							}
						}
						else if (!ec_ver_Local.Contains("T") && !ec_ver_Net.Contains("T")) {
							if (Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16) == Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16)) {
								ecOK = false;
							}
							else {
								ecOK = true;
							}
						}
						else {
							ecOK = true;
						}
					}
					else if (ec_ver_Local.Substring(0, 1) != "R" && ec_ver_Net.Substring(0, 1) != "R") {
						// Without an R prefix, the first character is still skipped before hex
						// parsing. With T on both sides only equality matters, and T on one side
						// only sets ecOK. With no T, E10 against net E12 reads 16 and 18, so ecOK
						// becomes true, while a lower net value gives over.
						if (ec_ver_Local.Contains("T") && ec_ver_Net.Contains("T")) {
							int o_Local = ec_ver_Local.IndexOf("T");
							int o_Net = ec_ver_Net.IndexOf("T");
							if (Convert.ToInt32(ec_ver_Local.Substring(1, o_Local - 1), 16) == Convert.ToInt32(ec_ver_Net.Substring(1, o_Net - 1), 16)) {
								if (Convert.ToInt32(ec_ver_Local.Substring(o_Local + 1, (ec_ver_Local.Length - (o_Local + 1))), 16) == Convert.ToInt32(ec_ver_Net.Substring(o_Net + 1, (ec_ver_Net.Length - (o_Net + 1))), 16)) {
									ecOK = false;
								}
								else {
									ecOK = true;
								}
							}
							else {
								ecOK = true;
							}
						}
						else if (ec_ver_Net.Contains("T")) {
							ecOK = true;
						}
						else if (ec_ver_Local.Contains("T")) {
							ecOK = true;
						}
						else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16) == Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)) {
							ecOK = false;
						}
						else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16) < Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)) {
							if (over) {
								ecOK = true;
							}
							else if (!over) {
								ecOK = false;
							}
						}
						else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16) > Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)) {
							ecOK = true;
						}
					}
					else {
						ecOK = true;
					}
				}
				// A true result needs both local BIOS and EC versions to be non-null. Otherwise
				// the result stays false even if biosOK was set.
				if (bios_ver_Local != null && ec_ver_Local != null) {

					if (!biosOK && !ecOK) {
						result = false;
					}
					else {
						result = true;
					}

				}
			}
			else if (!open) {
				result = false;
			}
			return result;
		}





		/// <summary>
		/// Reads each whole string as one hex number. Local larger gives over, obj larger gives
		/// true, and equal gives false. Base-16 parsing reads eight-digit values from 80000000 up
		/// as negative, so FFFFFFFF orders below 1. Longer strings overflow and return false
		/// through the catch.
		/// </summary>
		public static bool DateCode(string local, string obj, bool over, bool open) {
			bool result = false;
			try {
				if (local != null) {
					if (open) {
						if (Convert.ToInt32(local, 16) > Convert.ToInt32(obj, 16)) {
							result = over;
						}
						else if (Convert.ToInt32(local, 16) < Convert.ToInt32(obj, 16)) {
							result = true;
						}
						else if (Convert.ToInt32(local, 16) == Convert.ToInt32(obj, 16)) {
							result = false;
						}
					}
					else if (!open) {
						result = false;
					}
				}
				else if (local == null) {
					result = true;
				}
			}
			catch { }
			return result;
		}

		/// <summary>
		/// obj selects the rule, and any value other than "bios" or "ec" leaves the result false.
		/// </summary>
		public static bool BiosEc(string obj, string ver_new, string ver_local, bool over, bool open) {
			bool result = false;
			try {
				if (ver_local != null) {
					if (open) {
						if (obj == "bios") {
							// Slashes are stripped from the local value only, so local 01/02/2020
							// is read as 0x01022020 and ver_new must already be in slash-free
							// form.
							if (ver_local.Contains("/")) {
								ver_local = ver_local.Replace("/", "");
							}
							if (Convert.ToInt32(ver_local, 16) > Convert.ToInt32(ver_new, 16)) {
								result = over;
							}
							else if (Convert.ToInt32(ver_local, 16) < Convert.ToInt32(ver_new, 16)) {
								result = true;
							}
							else if (Convert.ToInt32(ver_local, 16) == Convert.ToInt32(ver_new, 16)) {
								result = false;
							}
						}
						else if (obj == "ec") {
							// Leading uppercase F characters are trimmed from both values before
							// parsing, so F1A and 1A both read as 0x1A, which is 26.
							if (Convert.ToInt32(ver_local.TrimStart('F'), 16) > Convert.ToInt32(ver_new.TrimStart('F'), 16)) {
								result = over;
							}
							else if (Convert.ToInt32(ver_local.TrimStart('F'), 16) < Convert.ToInt32(ver_new.TrimStart('F'), 16)) {
								result = true;
							}
							else if (Convert.ToInt32(ver_local.TrimStart('F'), 16) == Convert.ToInt32(ver_new.TrimStart('F'), 16)) {
								result = false;
							}
						}
					}
					else if (!open) {
						result = false;
					}
				}
				else if (ver_local == null) {
					result = true;
				}
			}
			catch { }
			return result;
		}

		/// <summary>
		/// Same segment walk as Common, except that a newer local value returns over only when the
		/// two device names are equal. With different names it returns true.
		/// </summary>
		public static bool Common1(string local, string obj, string dev_name_net, string dev_name_local, bool over, bool open) {
			bool result = false;
			try {
				if (local != null) {
					if (open) {
						string[] seg_o = obj.Split('.');
						string[] seg_l = local.Split('.');
						for (int i = 0; i < seg_o.Length; i++) {
							int int_o = Convert.ToInt32(seg_o[i], 16);
							int int_l = i < seg_l.Length ? Convert.ToInt32(seg_l[i], 16) : 0;
							if (int_o > int_l) {
								result = true;
								break;
							}
							else if (int_o < int_l) {
								if (dev_name_net == dev_name_local) {
									result = over;
									break;
								}
								else {
									result = true;
									break;
								}
							}
							else if (i == seg_o.Length - 1 && int_o == int_l) {
								result = false;
								break;
							}
						}
					}
					else if (!open) {
						result = false;
					}
				}
				else if (local == null) {
					result = true;
				}
			}
			catch { }
			return result;
		}
		/// <summary>
		/// Returns false only for the exact lowercase string "false"; null, "False" or any other
		/// text gives true.
		/// </summary>
		public static bool Pantone(string active) {
			if (active != "false") {
				return true;
			}
			else {
				return false;
			}
		}
	}
}
