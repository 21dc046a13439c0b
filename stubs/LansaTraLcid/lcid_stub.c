/*
 * Stand-in for the Windows kernel32.dll function GetUserDefaultLCID, which LansaTra.exe (016, the
 * LansaTra program's culture field) calls before it opens the offline menu. Mono maps only a few
 * kernel32 functions, so LansaTra.exe.config points this one entry at this library.
 *
 * Like the Windows call it returns the locale identifier of the user's locale: here the user's
 * locale is the POSIX one (LC_ALL, LC_MESSAGES, LANG, in that order), and its language_TERRITORY
 * is looked up among the locales the product ships texts for. An unknown or "C"/"POSIX" locale
 * gives LOCALE_USER_DEFAULT's usual fallback, en-US (0x0409).
 *
 * Build (beside LansaTra.exe in bin/):
 *   gcc -shared -fPIC -O2 -o bin/libLansaTraLcid.so stubs/LansaTraLcid/lcid_stub.c
 */
#include <stdlib.h>
#include <string.h>

static const struct { const char *name; int lcid; } locales[] = {
    { "ja_JP", 0x0411 }, { "ja", 0x0411 },
    { "en_US", 0x0409 }, { "en_GB", 0x0809 }, { "en", 0x0409 },
    { "zh_CN", 0x0804 }, { "zh_SG", 0x1004 }, { "zh_TW", 0x0404 }, { "zh_HK", 0x0C04 }, { "zh", 0x0804 },
    { "ko_KR", 0x0412 }, { "de_DE", 0x0407 }, { "fr_FR", 0x040C },
};

int GetUserDefaultLCID(void)
{
    const char *vars[] = { "LC_ALL", "LC_MESSAGES", "LANG" };
    const char *value = NULL;
    for (unsigned i = 0; i < sizeof vars / sizeof vars[0] && value == NULL; i++) {
        const char *v = getenv(vars[i]);
        if (v != NULL && *v != '\0') {
            value = v;
        }
    }
    if (value == NULL) {
        return 0x0409;
    }
    /* "ja_JP.UTF-8@euro" -> "ja_JP" */
    char name[32];
    size_t n = strcspn(value, ".@");
    if (n >= sizeof name) {
        n = sizeof name - 1;
    }
    memcpy(name, value, n);
    name[n] = '\0';
    for (unsigned i = 0; i < sizeof locales / sizeof locales[0]; i++) {
        if (strcmp(name, locales[i].name) == 0) {
            return locales[i].lcid;
        }
    }
    /* language only: "ja_XX" -> "ja" */
    name[strcspn(name, "_")] = '\0';
    for (unsigned i = 0; i < sizeof locales / sizeof locales[0]; i++) {
        if (strcmp(name, locales[i].name) == 0) {
            return locales[i].lcid;
        }
    }
    return 0x0409;
}
