/* Stand-in for Windows' ole32.dll, for the Excel stand-in (stubs/Excel): CoCreateInstance answers
   with a minimal IUnknown, so that the runtime treats the classes derived from its [ComImport]
   class ObjetoCom as COM objects and Marshal.FinalReleaseComObject releases them. The runtime calls
   ObjetoCom's constructor as an internal call; it is registered here as an empty function. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>

typedef struct Unknown { void **vtbl; uint32_t referencias; } Unknown;

static int32_t QueryInterface(Unknown *u, const void *iid, void **objeto)
{
    *objeto = u;
    u->referencias++;
    return 0;
}

static uint32_t AddRef(Unknown *u)
{
    return ++u->referencias;
}

/* The block is kept when the count reaches 0: the runtime may still release a wrapper it
   finalizes later. */
static uint32_t Release(Unknown *u)
{
    return --u->referencias;
}

static void *tabla[3] = { (void *)QueryInterface, (void *)AddRef, (void *)Release };

int32_t CoCreateInstance(const void *clsid, void *externo, uint32_t contexto, const void *iid, void **objeto)
{
    Unknown *u = malloc(sizeof *u);
    u->vtbl = tabla;
    u->referencias = 1;
    *objeto = u;
    return 0;
}

static void Constructor(void *objeto) {}

__attribute__((constructor)) static void Registrar(void)
{
    void (*agregar)(const char *, const void *) = (void (*)(const char *, const void *))dlsym(RTLD_DEFAULT, "mono_add_internal_call");
    if (agregar)
        agregar("Microsoft.Office.Interop.Excel.ObjetoCom::.ctor", (const void *)Constructor);
}
