/* Stand-in for the Windows API winInet (libwinInet.so), for running under Mono on Linux.
   Only InternetGetConnectedState, which GvLoader.Check calls: it always reports a connection
   (INTERNET_CONNECTION_LAN), so whether a download works is left to the download itself. */

int InternetGetConnectedState(int *dwFlag, int dwReserved)
{
    (void)dwReserved;
    if (dwFlag)
        *dwFlag = 0x02; /* INTERNET_CONNECTION_LAN */
    return 1;
}
