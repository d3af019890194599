/* Stand-in for Windows' INI file functions of kernel32.dll, GetPrivateProfileString and
   WritePrivateProfileString, as ClsINI calls them: [section] lines and key=value lines, names
   compared without case. Reading gives the default for a missing file, section or key; writing
   creates the file and the section when missing, replaces the key's value, and a NULL value
   deletes the key. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINEAS 4096

static char *lineas[MAX_LINEAS];
static int nlineas;

static void leer(const char *archivo)
{
    char buf[4096];
    FILE *f = fopen(archivo, "r");
    nlineas = 0;
    if (!f)
        return;
    while (nlineas < MAX_LINEAS && fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        lineas[nlineas++] = strdup(buf);
    }
    fclose(f);
}

static void liberar(void)
{
    while (nlineas > 0)
        free(lineas[--nlineas]);
}

static char *saltar(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    return s;
}

/* Is line i the header of section? */
static int es_seccion(int i, const char *seccion)
{
    char *s = saltar(lineas[i]), *fin = strchr(s, ']');
    return *s == '[' && fin && (size_t)(fin - s - 1) == strlen(seccion) && !strncasecmp(s + 1, seccion, fin - s - 1);
}

/* The line of key inside section, or -1; *final is the line after the section's last. */
static int buscar(const char *seccion, const char *clave, int *inicio, int *final)
{
    int i, dentro = 0;
    *inicio = *final = -1;
    for (i = 0; i < nlineas; i++) {
        char *s = saltar(lineas[i]), *igual = strchr(s, '=');
        if (*s == '[') {
            if (dentro)
                break;
            dentro = es_seccion(i, seccion);
            if (dentro)
                *inicio = i;
            continue;
        }
        if (!dentro)
            continue;
        *final = i + 1;
        if (igual) {
            char *e = igual;
            while (e > s && isspace((unsigned char)e[-1]))
                e--;
            if ((size_t)(e - s) == strlen(clave) && !strncasecmp(s, clave, e - s))
                return i;
        }
    }
    if (*inicio >= 0 && *final < 0)
        *final = *inicio + 1;
    return -1;
}

int GetPrivateProfileString(const char *seccion, const char *clave, const char *defecto,
                            char *salida, int tamano, const char *archivo)
{
    int inicio, final, i, n;
    const char *valor = defecto ? defecto : "";
    char *copia = NULL;
    leer(archivo);
    i = buscar(seccion, clave, &inicio, &final);
    if (i >= 0) {
        char *v = saltar(strchr(lineas[i], '=') + 1), *e = v + strlen(v);
        while (e > v && isspace((unsigned char)e[-1]))
            e--;
        copia = strndup(v, e - v);
        valor = copia;
    }
    n = (int)strlen(valor);
    if (tamano <= 0)
        n = 0;
    else if (n > tamano - 1)
        n = tamano - 1;
    if (tamano > 0) {
        memcpy(salida, valor, n);
        salida[n] = 0;
    }
    free(copia);
    liberar();
    return n;
}

int64_t WritePrivateProfileString(const char *seccion, const char *clave, const char *valor, const char *archivo)
{
    int inicio, final, i, j;
    char *nueva = NULL;
    FILE *f;
    leer(archivo);
    i = buscar(seccion, clave, &inicio, &final);
    if (valor) {
        nueva = malloc(strlen(clave) + strlen(valor) + 2);
        sprintf(nueva, "%s=%s", clave, valor);
    }
    if (i >= 0) {
        free(lineas[i]);
        if (nueva)
            lineas[i] = nueva;
        else {
            for (j = i; j < nlineas - 1; j++)
                lineas[j] = lineas[j + 1];
            nlineas--;
        }
    } else if (nueva && nlineas + 2 <= MAX_LINEAS) {
        if (inicio < 0) {
            char *cabecera = malloc(strlen(seccion) + 3);
            sprintf(cabecera, "[%s]", seccion);
            lineas[nlineas++] = cabecera;
            final = nlineas;
        }
        for (j = nlineas; j > final; j--)
            lineas[j] = lineas[j - 1];
        lineas[final] = nueva;
        nlineas++;
    }
    f = fopen(archivo, "w");
    if (f) {
        for (j = 0; j < nlineas; j++)
            fprintf(f, "%s\r\n", lineas[j]);
        fclose(f);
    }
    liberar();
    return f != NULL;
}
