/*
 * Reads and writes typed values in a Windows INI file through the kernel32 profile-string
 * functions, addressed by section and key. Every typed Read goes through the string Read and
 * converts the text with Convert. Every typed Write formats the value with ToString and passes it
 * to the string Write. Typed reads return false on a conversion failure and record the message in
 * _sLastError. The path given to the constructor is used for every call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GvLoader
{
    public class IniUtil
    {
        /// <summary>
        /// Neither import sets a CharSet, so both bind to the ANSI entry points, and text outside
        /// the system code page may not survive a write and a later read.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string sSection, string sKey, string sValue, string sPath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string sSection, string sKey, string sDefault, StringBuilder sReturn, int nSize, string sPath);

        /// <summary>
        /// Set once by the constructor and passed unchanged to every kernel32 call made by Read and
        /// Write.
        /// </summary>
        private string _sIniPath = "";

        /// <summary>
        /// Holds the message from the most recent failed typed Read; a later successful Read does
        /// not clear it, so check the bool result before looking here.
        /// </summary>
        public string _sLastError = "";

        public IniUtil(string sIniPath)
        {
            _sIniPath = sIniPath;
        }

        public string Read(string sSection, string sKey)
        {
            // The 1024-character buffer caps what can be read, so a longer value comes back
            // truncated to fit. A missing section or key yields the empty default string.
            StringBuilder sReturn = new StringBuilder(1024);
            GetPrivateProfileString(sSection, sKey, "", sReturn, 1024, _sIniPath);
            return sReturn.ToString();
        }

        /// <summary>
        /// Always returns true, since a plain string read has no conversion step that can fail.
        /// </summary>
        public bool Read(string sSection, string sKey, ref string sValue)
        {
            sValue = Read(sSection, sKey);
            return true;
        }

        public bool Read(string sSection, string sKey, ref bool bValue)
        {
            try
            {
                // Reset before converting, so a failed read leaves false rather than the caller's
                // old value. An empty or missing entry fails, because only "True" or "False" (in
                // any letter case) convert.
                bValue = false;
                bValue = Convert.ToBoolean(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉bool錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref Int16 nValue)
        {
            try
            {
                nValue = 0;
                // Example: "42" gives 42 and returns true. "abc" throws a FormatException and
                // "40000" throws an OverflowException; both are caught below, leaving 0 and
                // returning false.
                nValue = Convert.ToInt16(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉Int16錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref Int32 nValue)
        {
            try
            {
                nValue = 0;
                nValue = Convert.ToInt32(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉Int32錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref Int64 nValue)
        {
            try
            {
                nValue = 0;
                nValue = Convert.ToInt64(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉Int64錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref float fValue)
        {
            try
            {
                fValue = 0;
                // Convert.ToSingle parses with the current culture, as Write's ToString formats
                // with it, so a file written under one decimal separator may not read back as
                // written under another.
                fValue = Convert.ToSingle(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉float錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref double fValue)
        {
            try
            {
                fValue = 0.0f;
                fValue = Convert.ToDouble(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉double錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref UInt16 nValue)
        {
            try
            {
                nValue = 0;
                // Negative text such as "-1" throws an OverflowException here and is reported as a
                // failed read, with the value left at 0.
                nValue = Convert.ToUInt16(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉UInt16錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref UInt32 nValue)
        {
            try
            {
                nValue = 0;
                nValue = Convert.ToUInt32(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉UInt32錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref UInt64 nValue)
        {
            try
            {
                nValue = 0;
                nValue = Convert.ToUInt64(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉UInt64錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        public bool Read(string sSection, string sKey, ref DateTime dtValue)
        {
            try
            {
                // Unlike the numeric overloads, there is no reset first, so on failure dtValue
                // keeps whatever the caller passed in.
                dtValue = Convert.ToDateTime(Read(sSection, sKey));
            }
            catch (Exception ex)
            {
                _sLastError = "字符串轉DateTime錯誤, " + ex.Message;
                LogUtil.Error("IniUtil", "Read fail:" + _sLastError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result of the kernel32 call is discarded, so a failed write is not reported to the
        /// caller.
        /// </summary>
        public void Write(string sSection, string sKey, string sValue)
        {
            WritePrivateProfileString(sSection, sKey, sValue, _sIniPath);
        }

        public void Write(string sSection, string sKey, bool bValue)
        {
            // bool.ToString gives "True" or "False", which the bool Read converts back.
            Write(sSection, sKey, bValue.ToString());
        }

        public void Write(string sSection, string sKey, Int16 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, Int32 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, Int64 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, UInt16 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, UInt32 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, UInt64 nValue)
        {
            Write(sSection, sKey, nValue.ToString());
        }

        public void Write(string sSection, string sKey, float fValue)
        {
            Write(sSection, sKey, fValue.ToString());
        }

        public void Write(string sSection, string sKey, double fValue)
        {
            Write(sSection, sKey, fValue.ToString());
        }

        public void Write(string sSection, string sKey, DateTime dtValue)
        {
            // DateTime.ToString uses the current culture's general format, which the DateTime Read
            // parses back under the same culture.
            Write(sSection, sKey, dtValue.ToString());
        }
    }
}
