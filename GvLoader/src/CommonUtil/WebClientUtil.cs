using System;
using System.Net;

namespace GvLoader.CommonUtil
{
    /// <summary>
    /// A WebClient whose requests give up after the timeout given in milliseconds.
    /// </summary>
    public class WebClientUtil : WebClient
    {
        private readonly int _iTimeout;

        public WebClientUtil(int iTimeout)
        {
            _iTimeout = iTimeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest oRequest = base.GetWebRequest(address);
            oRequest.Timeout = _iTimeout;
            if (oRequest is HttpWebRequest oHttpRequest)
            {
                oHttpRequest.ReadWriteTimeout = _iTimeout;
            }
            return oRequest;
        }
    }
}
