/*
 * Declares the native WinINet connection-state query, which GvLoader.Check uses before trying a
 * database download.
 */
using System.Runtime.InteropServices;

namespace GvLoader.CommonUtil
{
    public class InvokeDll
    {
        /// <summary>
        /// WinInet.dll获取Internet连接状态
        /// </summary>
        [DllImport("winInet.dll")]
        public extern static bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
    }
}
