using GCC_Main_COMM_Fun;
using System;
using System.IO;
using System.Net;

namespace HTTP_LIB
{
    public static class HTTP_DL_LIB
    {
        /// <summary>
        /// Downloads Url to Local_Path, creating its folder; returns the bytes written, 0 on
        /// failure.
        /// </summary>
        public static int Get_File_By_HTTP_Request_2(string Url, string Local_Path)
        {
            int Result = 0;

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Local_Path));
                using (WebClient Client = new WebClient())
                {
                    Client.DownloadFile(Url, Local_Path);
                }
                Result = (int)new FileInfo(Local_Path).Length;
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("Get_File_By_HTTP_Request_2", E.Message + ":" + Url);
                Result = 0;
            }

            return Result;
        }

        /// <summary>
        /// Asks for the headers only: File_Size is the content length and File_Info the header
        /// text, 0 and "" when the request fails. An error status is still the server's answer.
        /// </summary>
        public static void Get_File_Header_VIA_HTTP(string Url, out int File_Size, out string File_Info)
        {
            File_Size = 0;
            File_Info = "";

            try
            {
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(Url);
                Request.Method = "HEAD";
                WebResponse Answer;
                try
                {
                    Answer = Request.GetResponse();
                }
                catch (WebException E) when (E.Response != null)
                {
                    Answer = E.Response;
                }
                using (WebResponse Response = Answer)
                {
                    File_Size = (int)Response.ContentLength;
                    File_Info = Response.Headers.ToString();
                }
            }
            catch (Exception E)
            {
                Log_Fun.Save_to_Log("Get_File_Header_VIA_HTTP", E.Message + ":" + Url);
            }
        }
    }
}
