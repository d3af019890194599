/* Stand-in for Windows' print spooler, winspool.drv: only SetDefaultPrinter, which each document
   job of ObroTor calls first. A printer is a device that is not here, so the name is only kept as
   the default printer. */
#include <string.h>

static char impresora[256];

int SetDefaultPrinter(const char *nombre)
{
    strncpy(impresora, nombre ? nombre : "", sizeof impresora - 1);
    return 1;
}
