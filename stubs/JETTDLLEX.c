/* Stand-in for the JETT.XL/eye device's native JETTDLLEX.dll, which can't be had here.
 * IsJETTCE() returns the device kind that the environment variable JETT_DEVICE names
 * (2 is a JETT.XL/eye), and 0 when it is unset. It is read on each call. */
#include <stdlib.h>

int IsJETTCE(void)
{
    const char *kind = getenv("JETT_DEVICE");
    return kind ? atoi(kind) : 0;
}
