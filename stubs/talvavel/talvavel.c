/*
 * Stand-in for talvavel.dll, the suite's native collection add-on, which can't be had. It keeps
 * only what Addon.cs (src/Common/Utilities) relies on: consent, a running state and an id that it
 * makes for this process. Every export is cdecl and returns a negative number on failure.
 *
 *   Windows (MinGW):  x86_64-w64-mingw32-gcc -shared -O2 -o x64/talvavel.dll talvavel.c
 *   Linux (gcc):      gcc -shared -fPIC -O2 -o libtalvavel.so talvavel.c
 */
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#ifdef _WIN32
#define TALVAVEL_EXPORT __declspec(dllexport)
#define TALVAVEL_CALL __cdecl
#else
#define TALVAVEL_EXPORT __attribute__((visibility("default")))
#define TALVAVEL_CALL
#endif

static int consented = 0;
static int running = 0;
static char id[37] = "";

/* Makes an id shaped like a GUID (36 characters) from the clock and a pseudo-random sequence. */
static void make_id(void)
{
    static const char digits[] = "0123456789abcdef";
    size_t i;

    srand((unsigned int)time(NULL) ^ (unsigned int)clock() ^ (unsigned int)(size_t)&i);

    for (i = 0; i < sizeof(id) - 1; ++i)
    {
        id[i] = (i == 8 || i == 13 || i == 18 || i == 23) ? '-' : digits[rand() % 16];
    }

    id[sizeof(id) - 1] = '\0';
}

TALVAVEL_EXPORT int TALVAVEL_CALL talvavel_opt_in(void)
{
    consented = 1;

    return 0;
}

/* Fails without consent or without a key; on success state is 1, the add-on running. */
TALVAVEL_EXPORT int TALVAVEL_CALL talvavel_start(const char *key, int *state)
{
    if (!consented || key == NULL || key[0] == '\0' || state == NULL)
    {
        return -1;
    }

    running = 1;
    *state = running;

    return 0;
}

TALVAVEL_EXPORT int TALVAVEL_CALL talvavel_stop(void)
{
    running = 0;

    return 0;
}

/* With a null buffer, size receives the id's size with its NUL; otherwise the id is copied into a
 * buffer of at least that size and size is set to what was written. */
TALVAVEL_EXPORT int TALVAVEL_CALL talvavel_identify(char *buffer, size_t *size)
{
    size_t needed;

    if (size == NULL)
    {
        return -1;
    }

    if (id[0] == '\0')
    {
        make_id();
    }

    needed = strlen(id) + 1;

    if (buffer == NULL)
    {
        *size = needed;

        return 0;
    }

    if (*size < needed)
    {
        return -2;
    }

    memcpy(buffer, id, needed);
    *size = needed;

    return 0;
}
