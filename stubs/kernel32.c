/* Stand-in for Windows' kernel32. */
#include <unistd.h>

int GetPhysicallyInstalledSystemMemory(long *kilobytes)
{
    *kilobytes = sysconf(_SC_PHYS_PAGES) * sysconf(_SC_PAGESIZE) / 1024;
    return 1;
}
