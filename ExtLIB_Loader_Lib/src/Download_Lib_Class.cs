using System.Configuration;

namespace ExtLIB_Loader_Lib
{
    public enum Web_Sync_Function_SEL
    {
        Update_New_Version_Check,
        No_Updates_New_Version,
        Download_LIB_by_Case_ID
    }

    /// <summary>
    /// One line of the server's ver2.ini: a module class and the name of its LIB folder there.
    /// </summary>
    public class Download_Lib_Map_Class
    {
        public string Class_name
        {
            get; set;
        }

        public string LIB
        {
            get; set;
        }
    }

    public static class Download_Lib_Class
    {
        /// <summary>
        /// The download server's base address, ending in '/', from the host program's settings.
        /// </summary>
        public static string Get_DL_Server_Addr()
        {
            return ConfigurationManager.AppSettings["ExtLIB.DownloadServer"] ?? @"https://download.example/ExtLIB/";
        }
    }
}
