/* Stand-in for the Windows user32.dll and shell32.dll calls that the installer P/Invokes on
 * the jobs' paths (mapped by Mono <dllmap>, see dllmap.config.txt):
 *  - SetForegroundWindow(HWND): called by the install steps after starting a setup; there is
 *    no window to raise here, so it returns TRUE.
 *  - SHGetSpecialFolderPath(hwnd, buf, csidl, create): writes the matching folder under $HOME
 *    (Desktop, or the start-menu programs folder) into buf (260 chars) and returns TRUE.
 *  - InternetGetConnectedState(flags, reserved) (wininet.dll): TRUE, with the LAN flag, when a
 *    network interface other than loopback is up with an address, as Windows reports it.
 * Built by build.sh: cc -shared -fPIC -o libuser32stub.so user32stub.c */
#include <stdio.h>
#include <stdlib.h>
#include <ifaddrs.h>
#include <net/if.h>

int SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return 1;
}

int SHGetSpecialFolderPath(void *hwnd, char *path, int csidl, int create)
{
    const char *home = getenv("HOME");
    const char *sub = (csidl == 0x02 || csidl == 0x17)
        ? ".local/share/applications" : "Desktop"; /* CSIDL_(COMMON_)PROGRAMS, else desktop */
    (void)hwnd; (void)create;
    if (path == NULL)
        return 0;
    snprintf(path, 260, "%s/%s", home ? home : "/tmp", sub);
    return 1;
}

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *i;
    int up = 0;
    (void)reserved;
    if (getifaddrs(&list) != 0)
        return 0;
    for (i = list; i != NULL && !up; i = i->ifa_next)
        up = i->ifa_addr != NULL && (i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING) && !(i->ifa_flags & IFF_LOOPBACK);
    freeifaddrs(list);
    if (flags != NULL)
        *flags = up ? 0x02 : 0; /* INTERNET_CONNECTION_LAN */
    return up;
}
