/* Stand-in for the user32.dll functions that ObroTor's form helpers call. There is no window
   manager here: ReleaseCapture and SendMessage do nothing. Each window gets a system menu with
   Windows' standard seven items (Restore, Move, Size, Minimize, Maximize, separator, Close), kept
   as its count of items. */
#include <stdlib.h>

#define MF_BYPOSITION 0x400

typedef struct Menu { void *ventana; int items; struct Menu *siguiente; } Menu;

static Menu *menus;

void ReleaseCapture(void) {}

void SendMessage(void *ventana, int mensaje, int wparam, int lparam) {}

void *GetSystemMenu(void *ventana, int revertir)
{
    Menu *m;
    for (m = menus; m; m = m->siguiente)
        if (m->ventana == ventana)
            return m;
    m = malloc(sizeof *m);
    m->ventana = ventana;
    m->items = 7;
    m->siguiente = menus;
    menus = m;
    return m;
}

int GetMenuItemCount(Menu *menu)
{
    return menu ? menu->items : -1;
}

/* Removes by position (MF_BYPOSITION); 0 when the position is past the end. */
int RemoveMenu(Menu *menu, int posicion, int banderas)
{
    if (!menu || !(banderas & MF_BYPOSITION) || posicion < 0 || posicion >= menu->items)
        return 0;
    menu->items--;
    return 1;
}

int DrawMenuBar(void *ventana)
{
    return 1;
}
