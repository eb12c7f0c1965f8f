using System;
using System.IO;

namespace GvLoader
{
    /// <summary>
    /// Appends one dated line per message to GvLoader.log beside the assembly; a failed write is
    /// ignored so logging never breaks a caller.
    /// </summary>
    public static class LogUtil
    {
        private static readonly object LogLock = new object();
        private static readonly string LogPath = Path.Combine(Path.GetDirectoryName(typeof(LogUtil).Assembly.Location), "GvLoader.log");

        public static void Info(string sTag, string sText)
        {
            Write("INFO", sTag, sText);
        }

        public static void Error(string sTag, string sText)
        {
            Write("ERROR", sTag, sText);
        }

        private static void Write(string sLevel, string sTag, string sText)
        {
            try
            {
                lock (LogLock)
                {
                    File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + sLevel + "] " + sTag + ": " + sText + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
