/*
 * Decides whether an update should be offered by comparing a locally reported version string with
 * one from a cloud source, returning true when the cloud version should be installed. Each
 * comparer except Pantone takes an open switch and an over flag. With a non-null local version, a
 * closed switch gives false. In most paths a newer local version yields the over flag, an older
 * one yields true, and equal ones give false. Versions are parsed as hexadecimal: as a whole, per
 * dot-separated segment, or from the trailing hex digits. Most methods wrap their work in
 * try/catch so that malformed input collapses to false, but Fw lets most parse errors reach the
 * caller.
 */
using System;
using System.Text.RegularExpressions;

namespace CoreFrame
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state and can be made in any
    /// order.
    /// </summary>
    public class Compare
    {
        /// <summary>
        /// 进行比较的公共方法
        /// </summary>
        /// <param name="local">本机版本</param>
        /// <param name="obj">云端版本</param>
        /// <param name="over">成功</param>
        /// <param name="open">比较开关</param>
        /// <returns></returns>
        public static bool Common(string local, string obj, bool over, bool open)
        {
            // Any exception below, such as a non-hex segment, is swallowed, so the method then
            // returns whatever result held, normally false.
            bool result = false;
            try
            {
                // A null local version means nothing is reported locally. With open set the result
                // is true, and with open cleared it stays false.
                if (local != null)
                {
                    if (open)
                    {

                        // The online string (obj) sets the number of segments walked, and the
                        // local string is indexed in step with it. A segment that the local
                        // version lacks counts as 0.
                        string[] ObjectNameVersion = obj.Split('.');
                        string[] LocalNameVersion = local.Split('.');
                        for (int i = 0; i < ObjectNameVersion.Length; i++)
                        {
                            // Segments are read as hexadecimal, so "0A" is 10 and "10" is 16. For
                            // cloud "1.0A" against local "1.9", the second segment gives 10 > 9
                            // and the result is true.
                            int NetVer = Convert.ToInt32(ObjectNameVersion[i], 16);
                            int LocalVer = i < LocalNameVersion.Length ? Convert.ToInt32(LocalNameVersion[i], 16) : 0;
                            if (NetVer > LocalVer)
                            {
                                result = true;
                                break;
                            }
                            else if (NetVer < LocalVer)
                            {
                                // The local version is newer than the cloud one, so the result is
                                // simply the caller's over flag.
                                result = over;
                                break;
                            }
                            else
                            {
                                // This is reached only when every cloud segment matched. Local
                                // segments beyond the cloud's count are never read, so local
                                // "1.2.3" against cloud "1.2" gives false.
                                if (i == ObjectNameVersion.Length - 1 && NetVer == LocalVer)
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                    else if (!open)
                    {
                        result = false;
                    }


                }
                else if (null == local)
                {
                    if (open)
                    {
                       
                        result = true;
                    }
                }



            }
            catch
            {
            }

            // The result is false when open is cleared, when an exception was swallowed, or when
            // all cloud segments matched.
            return result;
        }

        /// <summary>
        /// BIOS/EC比对方法
        /// </summary>
        /// <param name="date_Local">本地BIOS Date</param>
        /// <param name="date_Net">网络BIOS Date</param>
        /// <param name="bios_ver_Local">本地BIOS版本</param>
        /// <param name="bios_ver_Net">网络BIOS版本</param>
        /// <param name="ec_ver_Local">本地EC版本</param>
        /// <param name="ec_ver_Net">网络EC版本</param>
        /// <param name="open">开关</param>
        /// <returns></returns>
        public static bool Fw(string date_Local, string date_Net,string bios_ver_Local,string bios_ver_Net,string ec_ver_Local,string ec_ver_Net,bool over, bool open)
        {

            // bios_result and ec_result are computed separately and are only combined at the end,
            // when both local versions are non-null.
            bool result = false, bios_result = false, ec_result = false;
            // Apart from one inner block, nothing here is wrapped in try/catch. A null date, a
            // date that does not parse as decimal, or a non-hex version segment on a path that
            // reads it throws to the caller.
            if (open)
            {
                // The dates are month/day/year. The parts are joined year first, then month and
                // day, and read as a decimal number. For example "05/14/2021" becomes 20210514.
                // Both dates must have the same number of parts.
                string[] date_versionLocal = date_Local.Split('/');
                string[] date_versionNet = date_Net.Split('/');

                // Both strings start as null. String concatenation treats null as empty, so the
                // first += yields just the first picked part.
                string date_ver_Local = null, date_ver_Net = null;
                for (int i = 0; i < date_versionLocal.Length; i++)
                {
                    // field rotates the index back by one. With three parts, i = 0, 1, 2 picks
                    // parts 2, 0, 1 in turn.
                    int field = (i + date_versionLocal.Length - 1) % date_versionLocal.Length;
                    date_ver_Local += date_versionLocal[field];
                    date_ver_Net += date_versionNet[field];
                }
                //日期转成数值进行比对
                if (Convert.ToInt32(date_ver_Local) > Convert.ToInt32(date_ver_Net))
                {
                    // The local BIOS date is later than the cloud date, so the over flag decides.
                    bios_result = over;
                }
                else if (Convert.ToInt32(date_ver_Local) < Convert.ToInt32(date_ver_Net))
                {
                    bios_result = true;
                }
                else if(Convert.ToInt32(date_ver_Local) == Convert.ToInt32(date_ver_Net))
                {

                    // The dates are the same, so the BIOS version strings decide. Both starting
                    // with R is one format and both without R another, and a mixed pair counts as
                    // needing an update. Inside the R format any difference gives true whatever
                    // its direction; only the non-R format checks which side is lower.
                    if (bios_ver_Local.Substring(0, 1) == "R" && bios_ver_Net.Substring(0, 1) == "R")
                    {
                        if (bios_ver_Local.Contains("T") && bios_ver_Net.Contains("T"))
                        {
                            // In the R format the text between the leading R and the first T is
                            // one hex number, and the text after that T is another. For example
                            // "R1AT03" splits into 0x1A and 0x03.
                            int site_Net = bios_ver_Net.IndexOf("T");
                            int site_Local = bios_ver_Local.IndexOf("T");

                            if (
                                Convert.ToInt32(bios_ver_Local.Substring(1, site_Local - 1), 16) ==
                                Convert.ToInt32(bios_ver_Net.Substring(1, site_Net - 1), 16)
                                )
                            {
                                if (
                                    Convert.ToInt32(
                                        bios_ver_Local.Substring(site_Local + 1, bios_ver_Local.Length - 1 - site_Local)
                                        , 16
                                    ) ==
                                    Convert.ToInt32(
                                        bios_ver_Net.Substring(site_Net + 1, bios_ver_Net.Length - 1 - site_Net)
                                        , 16
                                    )
                                  )
                                {
                                    bios_result = false;
                                }
                                else
                                {
                                    bios_result = true;
                                }
                            }
                            else
                            {
                                bios_result = true;
                            }
                        }
                        else if (bios_ver_Local.Contains("T") == false && bios_ver_Net.Contains("T") == false)
                        {
                            if (
                                Convert.ToInt32(bios_ver_Local.Substring(1, bios_ver_Local.Length - 1), 16) ==
                                Convert.ToInt32(bios_ver_Net.Substring(1, bios_ver_Net.Length - 1), 16)
                                )
                            {
                                bios_result = false;
                            }
                            else
                            {
                                bios_result = true;
                            }
                        }
                        else
                        {
                            bios_result = true;
                        }
                    }
                    else if (bios_ver_Local.Substring(0, 1) != "R" && bios_ver_Net.Substring(0, 1) != "R")
                    {
                        // LastIndexOf returns -1 when there is no dot, so the whole string is
                        // kept; otherwise only the part after the last dot is used.
                        string _bios_Local = bios_ver_Local.Substring(bios_ver_Local.LastIndexOf(".") + 1, bios_ver_Local.Length - bios_ver_Local.LastIndexOf(".") - 1);
                        string _bios_Net = bios_ver_Net.Substring(bios_ver_Net.LastIndexOf(".") + 1, bios_ver_Net.Length - bios_ver_Net.LastIndexOf(".") - 1);

                        // Everything from the last T onward is dropped, and then one leading R is
                        // stripped.
                        if (_bios_Local.Contains("T"))
                        {
                            _bios_Local = _bios_Local.Substring(0, _bios_Local.LastIndexOf("T"));
                        }
                        if (_bios_Net.Contains("T"))
                        {
                            _bios_Net = _bios_Net.Substring(0, _bios_Net.LastIndexOf("T"));
                        }
                        if (_bios_Local.Substring(0, 1) == "R")
                        {
                            _bios_Local = _bios_Local.Substring(1, _bios_Local.Length - 1);
                        }
                        if (_bios_Net.Substring(0, 1) == "R")
                        {
                            _bios_Net = _bios_Net.Substring(1, _bios_Net.Length - 1);
                        }
                        // If the remaining part ends in R on either side, the result is false (no
                        // update) and no numbers are compared.
                        if (_bios_Local.Substring(_bios_Local.Length - 1, 1) == "R" || _bios_Net.Substring(_bios_Net.Length - 1, 1) == "R")
                        {
                            bios_result = false;
                        }
                        else
                        {
                            try
                            {
                                // Only a slice is compared: with four or more characters the third
                                // and fourth, otherwise only the second. For "0A1B" that is "1B",
                                // and for "A12" it is "1".
                                if (_bios_Local.Length >= 4)
                                    _bios_Local = _bios_Local.Substring(2, 2);
                                else
                                    _bios_Local = _bios_Local.Substring(1, 1);

                                if (_bios_Net.Length >= 4)
                                    _bios_Net = _bios_Net.Substring(2, 2);
                                else
                                    _bios_Net = _bios_Net.Substring(1, 1);
                                // A local value above the cloud's leaves bios_result false here
                                // rather than using over. A parse failure is swallowed by the
                                // catch below with the same effect.
                                if (Convert.ToInt32(_bios_Local, 16) == Convert.ToInt32(_bios_Net, 16))
                                {
                                    bios_result = false;
                                }
                                else if (Convert.ToInt32(_bios_Local, 16) < Convert.ToInt32(_bios_Net, 16))
                                {
                                    bios_result = true;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // One version has the R prefix and the other does not, which is treated as
                        // needing an update.
                        bios_result = true;
                    }
                }

                // The EC comparison and the final combination both sit inside this block, so a
                // null local EC version makes the method return false even when the BIOS differs.
                if(ec_ver_Local != null)
                {
                    // EC strings with a leading R follow the same T-split rule as the BIOS ones:
                    // any difference in either part gives true.
                    if (ec_ver_Local.Substring(0, 1) == "R" && ec_ver_Net.Substring(0, 1) == "R")
                    {
                        if (ec_ver_Local.Contains("T") && ec_ver_Net.Contains("T"))
                        {
                            int site_Net = ec_ver_Net.IndexOf("T");
                            int site_Local = ec_ver_Local.IndexOf("T");

                            if (
                                Convert.ToInt32(ec_ver_Net.Substring(1, site_Net - 1), 16) ==
                                Convert.ToInt32(ec_ver_Local.Substring(1, site_Local - 1), 16)
                                )
                            {
                                if (
                                    Convert.ToInt32(ec_ver_Net.Substring(site_Net + 1,
                                        ec_ver_Net.Length - 1 - site_Net), 16) ==
                                    Convert.ToInt32(
                                        ec_ver_Local.Substring(site_Local + 1, ec_ver_Local.Length - 1 - site_Local), 16)
                                  ) ec_result = false;
                                else
                                    ec_result = true;
                            }
                            else
                            {
                                ec_result = true;
                            }
                        }
                        else if ((ec_ver_Local.Contains("T") == false) && (ec_ver_Net.Contains("T") == false))
                        {
                            if (
                                Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16) ==
                                Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16)
                                ) ec_result = false;
                            else
                                ec_result = true;
                        }
                        else
                        {
                            ec_result = true;
                        }
                    }
                    else if (ec_ver_Local.Substring(0, 1) != "R" && ec_ver_Net.Substring(0, 1) != "R")
                    {
                        if (ec_ver_Local.Contains("T") && ec_ver_Net.Contains("T"))
                        {
                            // site_Net is the T position in ec_ver_Local and site_Local the one in
                            // ec_ver_Net, and each offset is used with that same string. The first
                            // character is skipped in both parts, as the R is in the R format.
                            int site_Net = ec_ver_Local.IndexOf("T");
                            int site_Local = ec_ver_Net.IndexOf("T");

                            if (
                                Convert.ToInt32(ec_ver_Local.Substring(1, site_Net - 1), 16) ==
                                Convert.ToInt32(ec_ver_Net.Substring(1, site_Local - 1), 16)
                                )
                            {
                                if (
                                    Convert.ToInt32(ec_ver_Local.Substring(site_Net + 1, (ec_ver_Local.Length - (site_Net + 1))), 16) ==
                                    Convert.ToInt32(ec_ver_Net.Substring(site_Local + 1, (ec_ver_Net.Length - (site_Local + 1))), 16)
                                  ) ec_result = false;
                                else
                                    ec_result = true;
                            }
                            else
                            {
                                ec_result = true;
                            }
                        }
                        else if (ec_ver_Net.Contains("T"))
                        {
                            // A T on only one side counts as a difference.
                            ec_result = true;
                        }
                        else if (ec_ver_Local.Contains("T"))
                        {
                            ec_result = true;
                        }
                        else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16) ==
                                Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)
                                ) ec_result = false;
                        else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16)
                                < Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)
                            )
                        {
                            if (over)
                                ec_result = true;
                            else if (!over)
                                ec_result = false;
                        }
                        else if (Convert.ToInt32(ec_ver_Net.Substring(1, ec_ver_Net.Length - 1), 16)
                               > Convert.ToInt32(ec_ver_Local.Substring(1, ec_ver_Local.Length - 1), 16)
                           ) ec_result = true;
                    }
                    else
                    {
                        ec_result = true;
                    }

                    // ec_ver_Local is already known to be non-null here, so this in effect checks
                    // only the BIOS version. The method then answers true when either the BIOS or
                    // the EC needs an update.
                    if (bios_ver_Local != null && ec_ver_Local != null)
                    {
                        if (bios_result || ec_result)
                        {
                            result = true;

                        }
                        else
                        {
                            result = false;


                        }
                    }
                }
            }
            else if (!open)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 日期码比对方法
        /// </summary>
        /// <param name="local"></param>
        /// <param name="obj"></param>
        /// <param name="over"></param>
        /// <returns></returns>
        public static bool DateCode(string local, string obj, bool over, bool open)
        {
            bool result = false;
            try
            {
                // Unlike Common, a null local date code returns true whether or not open is set.
                if (local != null)
                {
                    if (open)
                    {
                        // Both codes are parsed as whole hex numbers. For example, local "1F" (31)
                        // against cloud "20" (32) gives true. A non-hex code throws and is caught,
                        // leaving false.
                        if (Convert.ToInt32(local, 16) > Convert.ToInt32(obj, 16))
                        {
                            result = over;
                        }
                        else if (Convert.ToInt32(local, 16) < Convert.ToInt32(obj, 16))
                        {
                            result = true;
                        }
                        else if (Convert.ToInt32(local, 16) == Convert.ToInt32(obj, 16))
                        {
                            result = false;
                        }
                    }
                    else if (!open)
                    {
                        result = false;
                    }
                }
                else if (local == null)
                {
                    result = true;
                }

            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// obj selects the parsing rule, "bios" or "ec". Any other value leaves the result false
        /// when the local version is non-null. A null local version returns true whatever open is.
        /// </summary>
        public static bool BiosEc(string obj, string ver_new, string ver_local, bool over, bool open)
        {
            bool result = false;


            try
            {
                if (ver_local != null)
                {
                    if (open)
                    {
                        if (obj == "bios")
                        {
                            // Slashes are removed only from the local string. A local "05/14/2021"
                            // becomes "05142021", is read as hex, and is compared with ver_new as
                            // given. A cloud value that still contains a slash fails to parse,
                            // giving false.
                            if (ver_local.Contains("/"))
                            {
                                ver_local = ver_local.Replace("/", "");
                            }

                            if (Convert.ToInt32(ver_local, 16) > Convert.ToInt32(ver_new, 16))
                            {
                                result = over;
                            }
                            else if (Convert.ToInt32(ver_local, 16) < Convert.ToInt32(ver_new, 16))
                            {
                                result = true;
                            }
                            else if (Convert.ToInt32(ver_local, 16) == Convert.ToInt32(ver_new, 16))
                            {
                                result = false;
                            }
                        }
                        else if (obj == "ec")
                        {
                            // Leading uppercase F characters are trimmed from both values before
                            // the hex parse, so "FF1A" and "1A" compare equal. The trim is done
                            // afresh in every comparison.
                            if (Convert.ToInt32(ver_local.TrimStart('F'), 16) > Convert.ToInt32(ver_new.TrimStart('F'), 16))
                            {
                                result = over;
                            }
                            else if (Convert.ToInt32(ver_local.TrimStart('F'), 16) < Convert.ToInt32(ver_new.TrimStart('F'), 16))
                            {
                                result = true;
                            }
                            else if (Convert.ToInt32(ver_local.TrimStart('F'), 16) == Convert.ToInt32(ver_new.TrimStart('F'), 16))
                            {
                                result = false;
                            }
                        }

                    }
                    else if (!open)
                    {
                        result = false;
                    }
                }
                else if (null == ver_local)
                {
                    result = true;
                }
            }
            catch
            {
            }


            return result;
        }

        /// <summary>
        /// 进行比较的公共方法
        /// </summary>
        /// <param name="local"></param>
        /// <param name="obj"></param>
        /// <param name="dev_name_net">网络云端设备DevId</param>
        /// <param name="dev_name_local">本地设备DevId</param>
        /// <param name="over">成功</param>
        /// <param name="open">比较开关</param>
        /// <returns></returns>
        public static bool Common1(string local, string obj, string dev_name_net, string dev_name_local, bool over, bool open)
        {
            bool result = false;
            try
            {
                if (local != null)
                {
                    if (open)
                    {

                        // This is the same segment walk as Common, except when the local version
                        // is newer than the cloud one. The over flag is used only when both DevIds
                        // match; for different devices the result is true. A null local version
                        // returns true even with open cleared.
                        string[] ObjectNameVersion = obj.Split('.');
                        string[] LocalNameVersion = local.Split('.');
                        for (int i = 0; i < ObjectNameVersion.Length; i++)
                        {
                            int NetVer = Convert.ToInt32(ObjectNameVersion[i], 16);
                            // Missing local segments count as 0, so cloud "1.2.1" against local
                            // "1.2" gives true at the third segment.
                            int LocalVer = i < LocalNameVersion.Length ? Convert.ToInt32(LocalNameVersion[i], 16) : 0;
                            if (NetVer > LocalVer)
                            {
                                result = true;
                                break;
                            }
                            else if (NetVer < LocalVer)
                            {
                                if (dev_name_net == dev_name_local)
                                {
                                    // 如果两个DevId相等
                                    result = over;
                                    break;
                                }
                                else
                                {
                                    // 如果两个DevId不相等
                                    result = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (i == ObjectNameVersion.Length - 1 && NetVer == LocalVer)
                                {
                                    result = false;
                                    break;
                                }
                            }
                        }
                    }
                    else if (!open)
                    {
                        result = false;
                    }


                }
                else if (null == local)
                {
                    result = true;

                }

            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// SSD
        /// </summary>
        /// <param name="local"></param>
        /// <param name="obj"></param>
        /// <param name="over"></param>
        /// <returns></returns>
        public static bool Ssd(string local, string obj, bool over, bool open)
        {
            bool result = false;
            try
            {
                if (local != null)
                {
                    if (open)
                    {
                        // The hex digits that end each SSD firmware string are compared as one
                        // number. For "…09" against "…10", 0x09 < 0x10 gives true. A non-hex
                        // last character throws, and the method returns false.
                        int LocalNameVersion = Convert.ToInt32(Regex.Match(local, "[0-9A-Fa-f]+$").Value, 16);
                        // The match is the longest run of hex characters that ends the string, so
                        // hex letters right before the digits are included: in "XE0102" the run is
                        // "E0102". A run longer than eight hex digits does not fit in an int and
                        // throws, giving false.
                        int ObjectNameVersion = Convert.ToInt32(Regex.Match(obj, "[0-9A-Fa-f]+$").Value, 16);

                        if (LocalNameVersion > ObjectNameVersion)
                        {
                            result = over;
                        }
                        else if (LocalNameVersion < ObjectNameVersion)
                        {
                            result = true;
                        }
                        else if (LocalNameVersion == ObjectNameVersion)
                        {
                            result = false;
                        }
                    }
                    else if (!open)
                    {
                        result = false;
                    }
                }
                else if (null == local)
                {
                    // A null local firmware version returns true whatever open is.
                    result = true;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// 是否开启PANTONE (picasso)
        /// </summary>
        /// <param name="active"></param>
        /// <returns></returns>
        public static bool Pantone(string active)
        {
            // Only the exact lowercase text "false" disables it. Null, "False" or any other value
            // returns true.
            return active != "false";
        }
    }
}
