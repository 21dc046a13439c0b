/*
 * Stand-in for the product's native helper library NcLibc.dll that 002 BzAgentLib (AgentManager)
 * loads at agent start (LoadNcLibCLibrary) and calls through GetProcAddress:
 *   BZNL_Initialize, BZNL_Terminate, BZNL_CreateProcessAtActiveSessionW,
 *   BZNL_CreateProcessAtActiveSessionWaitParentW, BZNL_GetUntilShutdownTime, BZNL_IsScreenSaver,
 *   BZNL_GetDateTime2Event, BZNL_IsAdminUser.
 * It also answers the kernel32 functions BzAgentLib declares (LoadLibrary, GetProcAddress,
 * FreeLibrary, OpenFileMappingW, CloseHandle, GetLastError): BzAgentLib.dll.config maps
 * "kernel32.dll" and "NcLibc.dll" to this library on Mono.
 *
 * What it does on this host: "NcLibc.dll" loads this library itself, another "X.dll" loads
 * libX.so from the same directory (missing -> NULL, as LoadLibrary). Processes are started with
 * posix_spawn (a .exe through mono) in the agent's own session, since there is no separate
 * interactive session here; a missing program fails with ERROR_FILE_NOT_FOUND (2). The shutdown
 * time is read from systemd's scheduled-shutdown file when there is one; no screen saver runs;
 * the "admin user" is root; OpenFileMappingW finds no named mapping (no SK credential provider).
 * Strings are UTF-16 (CharSet.Unicode / LPWStr) as BzAgentLib marshals them.
 *
 * Build: gcc -shared -fPIC -O2 -o libNcLibc.so nclibc.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t wchar16;
typedef int BOOL;
#define TRUE 1
#define FALSE 0
#define ERROR_FILE_NOT_FOUND 2

extern char **environ;
static __thread int last_error = 0;
static int initialized = 0;

/* ------------------------------------------------------------------ helpers */

static char *utf16_to_utf8(const wchar16 *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (s == NULL) return strdup("");
    while (s[n]) n++;
    out = malloc(n * 4 + 1);
    if (out == NULL) return NULL;
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

static wchar16 *ascii_to_utf16(const char *s)
{
    size_t n = strlen(s), i;
    wchar16 *out = malloc((n + 1) * sizeof(wchar16));
    if (out == NULL) return NULL;
    for (i = 0; i < n; i++) out[i] = (unsigned char)s[i];
    out[n] = 0;
    return out;
}

/* backslash paths of the product -> slash paths of this host */
static void to_host_path(char *p)
{
    for (; *p; p++) if (*p == '\\') *p = '/';
}

static const char *self_path(void)
{
    static Dl_info info;
    if (dladdr((void *)&self_path, &info) == 0) return NULL;
    return info.dli_fname;
}

/* Starts target with its command line param. Returns the pid, or -1 with last_error set. */
static pid_t spawn_program(const wchar16 *target, const wchar16 *param)
{
    char *t = utf16_to_utf8(target), *p = utf16_to_utf8(param), *cmd;
    size_t len;
    pid_t pid = -1;
    int is_exe;
    if (t == NULL || p == NULL) { free(t); free(p); last_error = ENOMEM; return -1; }
    to_host_path(t);
    if (access(t, F_OK) != 0) {
        last_error = ERROR_FILE_NOT_FOUND;
        free(t); free(p);
        return -1;
    }
    len = strlen(t);
    is_exe = len > 4 && strcasecmp(t + len - 4, ".exe") == 0;
    cmd = malloc(strlen(t) + strlen(p) + 16);
    if (cmd == NULL) { free(t); free(p); last_error = ENOMEM; return -1; }
    sprintf(cmd, "%s'%s' %s", is_exe ? "exec mono " : "exec ", t, p);
    {
        char *argv[] = { "/bin/sh", "-c", cmd, NULL };
        int rc = posix_spawn(&pid, "/bin/sh", NULL, NULL, argv, environ);
        if (rc != 0) { last_error = rc; pid = -1; }
    }
    free(cmd); free(t); free(p);
    return pid;
}

/* ------------------------------------------------------------------ NcLibc exports */

int BZNL_Initialize(void)
{
    initialized = 1;
    return 0;
}

int BZNL_Terminate(void)
{
    initialized = 0;
    return 0;
}

/* Starts target; with isWait, waits and returns its exit code in ret. */
BOOL BZNL_CreateProcessAtActiveSessionW(const wchar16 *target, const wchar16 *param, BOOL isWait, int *ret)
{
    int status = 0;
    pid_t pid = spawn_program(target, param);
    if (pid < 0) {
        if (ret) *ret = last_error;
        return FALSE;
    }
    if (!isWait) {
        if (ret) *ret = 0;
        return TRUE;
    }
    if (waitpid(pid, &status, 0) < 0) {
        if (ret) *ret = errno;
        return FALSE;
    }
    if (ret) *ret = WIFEXITED(status) ? WEXITSTATUS(status) : -1;
    return TRUE;
}

/* Starts target and hands back its process id as the handle; the caller waits on it. */
BOOL BZNL_CreateProcessAtActiveSessionWaitParentW(const wchar16 *target, const wchar16 *param, intptr_t *processHandle)
{
    pid_t pid = spawn_program(target, param);
    if (processHandle) *processHandle = pid < 0 ? 0 : (intptr_t)pid;
    return pid < 0 ? FALSE : TRUE;
}

/* Milliseconds until a scheduled shutdown (systemd's /run/systemd/shutdown/scheduled). */
BOOL BZNL_GetUntilShutdownTime(uint64_t *time_ms)
{
    FILE *f = fopen("/run/systemd/shutdown/scheduled", "r");
    char line[256];
    unsigned long long usec = 0;
    struct timespec now;
    if (time_ms) *time_ms = 0;
    if (f == NULL) return FALSE;
    while (fgets(line, sizeof line, f)) {
        if (strncmp(line, "USEC=", 5) == 0) usec = strtoull(line + 5, NULL, 10);
    }
    fclose(f);
    if (usec == 0) return FALSE;
    clock_gettime(CLOCK_REALTIME, &now);
    {
        unsigned long long nowus = (unsigned long long)now.tv_sec * 1000000ULL + now.tv_nsec / 1000;
        if (time_ms) *time_ms = usec > nowus ? (usec - nowus) / 1000 : 0;
    }
    return TRUE;
}

BOOL BZNL_IsScreenSaver(void)
{
    return FALSE;
}

/* Current local time in the event-buffer form yyyyMMddHHmmss. */
BOOL BZNL_GetDateTime2Event(wchar16 **formatTime)
{
    char buf[32];
    time_t t = time(NULL);
    struct tm tmv;
    if (formatTime == NULL) return FALSE;
    localtime_r(&t, &tmv);
    strftime(buf, sizeof buf, "%Y%m%d%H%M%S", &tmv);
    *formatTime = ascii_to_utf16(buf);
    return *formatTime != NULL;
}

BOOL BZNL_IsAdminUser(void)
{
    return geteuid() == 0;
}

/* ------------------------------------------------------------------ kernel32 stand-ins */

void *LoadLibrary(const char *name)
{
    const char *base, *self = self_path();
    char path[4096];
    size_t n;
    if (name == NULL) return NULL;
    base = strrchr(name, '\\');
    if (base == NULL) base = strrchr(name, '/');
    base = base ? base + 1 : name;
    if (strcasecmp(base, "NcLibc.dll") == 0 || strcasecmp(base, "NcLibc") == 0) {
        return self ? dlopen(self, RTLD_NOW) : NULL;
    }
    /* X.dll -> libX.so beside this library */
    n = strlen(base);
    if (self == NULL || n < 5 || strcasecmp(base + n - 4, ".dll") != 0) { last_error = ERROR_FILE_NOT_FOUND; return NULL; }
    {
        const char *slash = strrchr(self, '/');
        int dirlen = slash ? (int)(slash - self) : 1;
        snprintf(path, sizeof path, "%.*s/lib%.*s.so", dirlen, slash ? self : ".", (int)(n - 4), base);
    }
    {
        void *h = dlopen(path, RTLD_NOW);
        if (h == NULL) last_error = ERROR_FILE_NOT_FOUND;
        return h;
    }
}

void *GetProcAddress(void *module, const char *name)
{
    if (module == NULL || name == NULL) return NULL;
    return dlsym(module, name);
}

BOOL FreeLibrary(void *module)
{
    if (module == NULL) return FALSE;
    return dlclose(module) == 0 ? TRUE : FALSE;
}

/* No named file mappings exist on this host (no SK credential provider). */
void *OpenFileMappingW(unsigned int access_mode, BOOL inherit, const wchar16 *name)
{
    (void)access_mode; (void)inherit; (void)name;
    last_error = ERROR_FILE_NOT_FOUND;
    return NULL;
}

BOOL CloseHandle(void *handle)
{
    return handle != NULL ? TRUE : FALSE;
}

unsigned int GetLastError(void)
{
    return (unsigned int)last_error;
}
