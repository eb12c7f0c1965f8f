/* Stand-in for the Windows API winInet (libwinInet.so), for running under Mono on Linux.
   Only InternetGetConnectedState, which GvLoader.Check calls: it reports the machine's own state,
   connected (INTERNET_CONNECTION_LAN) when /proc/net/route holds a route that is up (RTF_UP)
   through an interface other than loopback, else not connected. */

#include <stdio.h>
#include <string.h>

int InternetGetConnectedState(int *dwFlag, int dwReserved)
{
    char line[256], iface[64];
    unsigned int flags;
    int connected = 0;
    FILE *f = fopen("/proc/net/route", "r");
    (void)dwReserved;
    if (f)
    {
        fgets(line, sizeof line, f); /* header */
        while (!connected && fgets(line, sizeof line, f))
            if (sscanf(line, "%63s %*s %*s %x", iface, &flags) == 2 && strcmp(iface, "lo") != 0 && (flags & 0x0001))
                connected = 1;
        fclose(f);
    }
    if (dwFlag)
        *dwFlag = connected ? 0x02 : 0; /* INTERNET_CONNECTION_LAN */
    return connected;
}
