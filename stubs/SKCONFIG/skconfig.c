/*
 * Stand-in for the product's native settings library SKCONFIG.DLL (and for the three kernel32
 * functions LoadLibrary / GetProcAddress / FreeLibrary through which 006 UseBzConfig reaches it).
 *
 * UseBzConfig calls LoadLibrary("SKCONFIG.DLL") and then GetProcAddress(handle, "SC_...") for
 * every call. On Mono the calling assembly's .dll.config maps "Kernel32.dll" to this library, so
 * LoadLibrary/GetProcAddress/FreeLibrary below answer those calls with dlopen/dlsym/dlclose, and
 * "SKCONFIG.DLL" resolves to this same library, whose SC_* exports follow.
 *
 * What it keeps: the client settings text (SC_Set/GetClientEnv[_Direct]), the LCM settings text,
 * the event (use information) buffer, the NFW data blocks, the ParmEx flags/counters and strings that UseBzConfig sets and gets. All
 * of it but the NFW data blocks (files under $HOME/.SKCONFIG, kept across restarts) lives in this
 * process's memory only, so a get returns what a set stored earlier in the same process; nothing
 * was stored yet -> the get reports an empty value. No disk protection,
 * driver or boot functions are rebuilt: those exports are absent and UseBzConfig returns -91.
 *
 * Strings are LPWStr (UTF-16 code units) as UseBzConfig marshals them. The path variants
 * (SC_GetClientEnv(path), SC_SetLCMSetting(path), ...) write / read the text as a UTF-8 file, the
 * form the host's INI functions (stubs/ProfileString) use.
 * Built by Directory.Build.targets (NativeStub item of the 006 project) into bin/ beside the assembly:
 *   gcc -shared -fPIC -O2 -o bin/libSKCONFIG.so stubs/SKCONFIG/skconfig.c
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <pthread.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint16_t wchar16;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* ---------------------------------------------------------------- kernel32 stand-ins */

void *LoadLibrary(const char *name)
{
    if (name == NULL) return NULL;
    if (strcasecmp(name, "SKCONFIG.DLL") == 0 || strcasecmp(name, "SKCONFIG") == 0) {
        Dl_info info;
        if (dladdr((void *)&LoadLibrary, &info) == 0 || info.dli_fname == NULL) return NULL;
        return dlopen(info.dli_fname, RTLD_NOW);
    }
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    if (module == NULL || name == NULL) return NULL;
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    if (module == NULL) return 0;
    return dlclose(module) == 0;
}

/* ---------------------------------------------------------------- storage helpers */

typedef struct { wchar16 *s; size_t len; } wstr;      /* len in code units, no NUL */

static size_t wlen(const wchar16 *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }

static void wstore(wstr *dst, const wchar16 *src)
{
    size_t n = wlen(src);
    wchar16 *p = (wchar16 *)malloc((n + 1) * sizeof(wchar16));
    if (p == NULL) return;
    if (n) memcpy(p, src, n * sizeof(wchar16));
    p[n] = 0;
    free(dst->s);
    dst->s = p;
    dst->len = n;
}

/* copies at most size-1 units and a NUL; returns 0, or -1 when the text did not fit */
static int wfetch(const wstr *src, wchar16 *dst, size_t size)
{
    size_t n = src->len;
    int ret = 0;
    if (dst == NULL || size == 0) return -1;
    if (n > size - 1) { n = size - 1; ret = -1; }
    if (n) memcpy(dst, src->s, n * sizeof(wchar16));
    dst[n] = 0;
    return ret;
}

/* file variants: the text goes to / comes from the file as UTF-8, the form the host's INI
 * functions (stubs/ProfileString, used by IniConfigFile) read and write */
static int wpath_to_utf8(const wchar16 *wpath, char *path, size_t cap)
{
    size_t i, n = wlen(wpath);
    if (n == 0 || n >= cap) return -1;
    for (i = 0; i < n; i++) {
        if (wpath[i] > 0x7f) return -1;                    /* paths are plain ASCII here */
        path[i] = (char)(wpath[i] == '\\' ? '/' : wpath[i]);
    }
    path[n] = 0;
    return 0;
}

static int wtofile(const wstr *src, const wchar16 *wpath)
{
    char path[4096];
    size_t i;
    if (wpath_to_utf8(wpath, path, sizeof(path)) != 0) return -1;
    FILE *f = fopen(path, "wb");
    if (f == NULL) return -1;
    for (i = 0; i < src->len; i++) {
        uint32_t c = src->s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < src->len && src->s[i + 1] >= 0xDC00 && src->s[i + 1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (src->s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) fputc((int)c, f);
        else if (c < 0x800) { fputc(0xC0 | (c >> 6), f); fputc(0x80 | (c & 0x3F), f); }
        else if (c < 0x10000) { fputc(0xE0 | (c >> 12), f); fputc(0x80 | ((c >> 6) & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
        else { fputc(0xF0 | (c >> 18), f); fputc(0x80 | ((c >> 12) & 0x3F), f); fputc(0x80 | ((c >> 6) & 0x3F), f); fputc(0x80 | (c & 0x3F), f); }
    }
    fclose(f);
    return 0;
}

static int wfromfile(wstr *dst, const wchar16 *wpath)
{
    char path[4096];
    if (wpath_to_utf8(wpath, path, sizeof(path)) != 0) return -1;
    FILE *f = fopen(path, "rb");
    if (f == NULL) return -1;
    fseek(f, 0, SEEK_END); long sz = ftell(f); fseek(f, 0, SEEK_SET);
    unsigned char *buf = (unsigned char *)malloc(sz + 1);
    wchar16 *w = (wchar16 *)malloc((sz + 1) * sizeof(wchar16));
    if (buf == NULL || w == NULL) { free(buf); free(w); fclose(f); return -1; }
    size_t rd = fread(buf, 1, sz, f), i = 0, k = 0;
    fclose(f);
    if (rd >= 3 && buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF) i = 3;   /* UTF-8 BOM */
    while (i < rd) {
        uint32_t c = buf[i];
        int more = c < 0x80 ? 0 : c < 0xE0 ? 1 : c < 0xF0 ? 2 : 3;
        if (more) c &= (0x3F >> more);
        i++;
        while (more-- > 0 && i < rd) c = (c << 6) | (buf[i++] & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; w[k++] = (wchar16)(0xD800 + (c >> 10)); w[k++] = (wchar16)(0xDC00 + (c & 0x3FF)); }
        else w[k++] = (wchar16)c;
    }
    w[k] = 0;
    wstore(dst, w);
    free(w); free(buf);
    return 0;
}

/* ---------------------------------------------------------------- settings texts */

static wstr clientEnv, lcmSetting, lcmData, lcmBackupDate, prevComputerName, prevPowerEventTime,
            wuInstStartTime, wuLocalPatchSearchDateTime, wuLoggingStartTime, skErrorData;
static wstr lcmUserdoc[8];

#define TEXT_DIRECT(GET, SET, VAR)                                                          \
    int32_t GET(wchar16 *data, uint32_t size)                                               \
    { int r; pthread_mutex_lock(&lock); r = wfetch(&VAR, data, size); pthread_mutex_unlock(&lock); return r; } \
    int32_t SET(const wchar16 *data)                                                        \
    { pthread_mutex_lock(&lock); wstore(&VAR, data); pthread_mutex_unlock(&lock); return 0; }

#define TEXT_FILE(GET, SET, VAR)                                                            \
    int32_t GET(const wchar16 *path)                                                        \
    { int r; pthread_mutex_lock(&lock); r = wtofile(&VAR, path); pthread_mutex_unlock(&lock); return r; } \
    int32_t SET(const wchar16 *path)                                                        \
    { int r; pthread_mutex_lock(&lock); r = wfromfile(&VAR, path); pthread_mutex_unlock(&lock); return r; }

/* getters without a size argument: the caller's StringBuilder holds at least 256 units */
#define TEXT_NOSIZE(GET, SET, VAR)                                                          \
    int32_t GET(wchar16 *data)                                                              \
    { int r; pthread_mutex_lock(&lock); r = wfetch(&VAR, data, 256); pthread_mutex_unlock(&lock); return r; } \
    int32_t SET(const wchar16 *data)                                                        \
    { pthread_mutex_lock(&lock); wstore(&VAR, data); pthread_mutex_unlock(&lock); return 0; }

TEXT_DIRECT(SC_GetClientEnv_Direct, SC_SetClientEnv_Direct, clientEnv)
TEXT_FILE(SC_GetClientEnv, SC_SetClientEnv, clientEnv)
TEXT_DIRECT(SC_GetLCMSetting_Direct, SC_SetLCMSetting_Direct, lcmSetting)
TEXT_FILE(SC_GetLCMSetting, SC_SetLCMSetting, lcmSetting)
TEXT_DIRECT(SC_GetPrevComputerName, SC_SetPrevComputerName, prevComputerName)
TEXT_DIRECT(SC_GetPrevPowerEventTime, SC_SetPrevPowerEventTime, prevPowerEventTime)
TEXT_NOSIZE(SC_GetLCMData, SC_SetLCMData, lcmData)
TEXT_NOSIZE(SC_GetLCMBackupDate, SC_SetLCMBackupDate, lcmBackupDate)
TEXT_NOSIZE(SC_GetWUInstStartTime, SC_SetWUInstStartTime, wuInstStartTime)
TEXT_NOSIZE(SC_GetWULocalPatchSearchDateTime, SC_SetWULocalPatchSearchDateTime, wuLocalPatchSearchDateTime)
TEXT_NOSIZE(SC_GetWULoggingStartTime, SC_SetWULoggingStartTime, wuLoggingStartTime)

int32_t SC_SetLCMUserdocPath(int32_t type, const wchar16 *userdoc)
{
    if (type < 0 || type >= 8) return -1;
    pthread_mutex_lock(&lock); wstore(&lcmUserdoc[type], userdoc); pthread_mutex_unlock(&lock);
    return 0;
}

static uint32_t skErrorStatus;
int32_t SC_SetSkErrorStatus(uint32_t status, const wchar16 *data)
{
    pthread_mutex_lock(&lock); skErrorStatus = status; wstore(&skErrorData, data); pthread_mutex_unlock(&lock);
    return 0;
}
int32_t SC_GetSkErrorStatus(uint32_t *status, wchar16 *data, uint32_t size)
{
    int r;
    pthread_mutex_lock(&lock); *status = skErrorStatus; r = wfetch(&skErrorData, data, size); pthread_mutex_unlock(&lock);
    return r;
}

/* ---------------------------------------------------------------- NFW data blocks */

#define NFW_SLOTS 4096
/* each block lives in a file of its own, $HOME/.SKCONFIG/nfw<pos>, so that (as with the library's
   own store) a block set survives a restart of the program */
static void nfwPath(int32_t pos, char *path, size_t n, int create)
{
    const char *home = getenv("HOME");
    snprintf(path, n, "%s/.SKCONFIG", home ? home : ".");
    if (create) mkdir(path, 0700);
    snprintf(path + strlen(path), n - strlen(path), "/nfw%d", (int)pos);
}

int32_t SC_SetNFWData(int32_t pos, const unsigned char *data, int32_t size)
{
    char path[4096];
    FILE *f;
    int ok;
    if (pos < 0 || pos >= NFW_SLOTS || size < 0 || (size > 0 && data == NULL)) return -1;
    nfwPath(pos, path, sizeof path, 1);
    pthread_mutex_lock(&lock);
    f = fopen(path, "wb");
    ok = f != NULL && fwrite(data, 1, size, f) == (size_t)size;
    if (f != NULL && fclose(f) != 0) ok = 0;
    pthread_mutex_unlock(&lock);
    return ok ? 0 : -1;
}

/* fills the whole buffer: the stored bytes, then zeros */
int32_t SC_GetNFWData(int32_t pos, unsigned char *data, int32_t size)
{
    char path[4096];
    FILE *f;
    size_t n = 0;
    if (pos < 0 || pos >= NFW_SLOTS || size < 0 || (size > 0 && data == NULL)) return -1;
    nfwPath(pos, path, sizeof path, 0);
    pthread_mutex_lock(&lock);
    if ((f = fopen(path, "rb")) != NULL) { n = fread(data, 1, size, f); fclose(f); }
    if ((size_t)size > n) memset(data + n, 0, size - n);
    pthread_mutex_unlock(&lock);
    return 0;
}

/* ---------------------------------------------------------------- ParmEx flags and counters */

#define SCALAR(TYPE, GET, SET)                                                              \
    static TYPE GET##_value;                                                                \
    int32_t GET(TYPE *v) { pthread_mutex_lock(&lock); *v = GET##_value; pthread_mutex_unlock(&lock); return 0; } \
    int32_t SET(TYPE v) { pthread_mutex_lock(&lock); GET##_value = v; pthread_mutex_unlock(&lock); return 0; }

SCALAR(uint8_t, SC_GetJobForceFlg, SC_SetJobForceFlg)
SCALAR(uint8_t, SC_GetJobForceInvisibleFlg, SC_SetJobForceInvisibleFlg)
SCALAR(uint8_t, SC_GetJobForceSchIDFlg, SC_SetJobForceSchIDFlg)
SCALAR(int32_t, SC_GetJobForceSchID, SC_SetJobForceSchID)
SCALAR(uint8_t, SC_GetJobOfflineDrive, SC_SetJobOfflineDrive)   /* char marshalled as one ANSI byte */
SCALAR(uint8_t, SC_GetModeBackupData, SC_SetModeBackupData)
SCALAR(uint8_t, SC_GetPowerPolicyFlg, SC_SetPowerPolicyFlg)
SCALAR(int32_t, SC_GetQupAgentCmdInfo, SC_SetQupAgentCmdInfo)
SCALAR(uint8_t, SC_GetQupBackupRepairModeFlag, SC_SetQupBackupRepairModeFlag)
SCALAR(uint8_t, SC_GetQupBackupRepairMode, SC_SetQupBackupRepairMode)
SCALAR(uint8_t, SC_GetQupErrorStatus, SC_SetQupErrorStatus)
SCALAR(uint8_t, SC_GetQupUpdateProgramApplyFlag, SC_SetQupUpdateProgramApplyFlag)
SCALAR(int32_t, SC_GetRTConnectRetryInterval, SC_SetRTConnectRetryInterval)
SCALAR(uint8_t, SC_GetRTForceApply, SC_SetRTForceApply)
SCALAR(uint8_t, SC_GetRTSettingNotify, SC_SetRTSettingNotify)
SCALAR(int32_t, SC_GetRTTimeInterval, SC_SetRTTimeInterval)
SCALAR(uint8_t, SC_GetResapplySequence, SC_SetResapplySequence)
SCALAR(uint8_t, SC_GetResapplyTestmode, SC_SetResapplyTestmode)
SCALAR(uint8_t, SC_GetUninstallEx, SC_SetUninstallEx)
SCALAR(uint8_t, SC_GetUseinfoExecuteFlg, SC_SetUseinfoExecuteFlg)
SCALAR(uint8_t, SC_GetWUError, SC_SetWUError)
SCALAR(int32_t, SC_GetWUInstalledPatchCount, SC_SetWUInstalledPatchCount)
SCALAR(uint8_t, SC_GetWULocalExec, SC_SetWULocalExec)
SCALAR(uint8_t, SC_GetWULocalPatchFound, SC_SetWULocalPatchFound)
SCALAR(int32_t, SC_GetWUMoveFileExRetryFlg, SC_SetWUMoveFileExRetryFlg)
SCALAR(uint8_t, SC_GetWUOSVersion, SC_SetWUOSVersion)
SCALAR(int32_t, SC_GetWURebootWaitTime, SC_SetWURebootWaitTime)
SCALAR(int32_t, SC_GetWURepairSchedule, SC_SetWURepairSchedule)
SCALAR(int32_t, SC_GetWURepairType, SC_SetWURepairType)
SCALAR(int32_t, SC_GetWURepeatSearchCount, SC_SetWURepeatSearchCount)
SCALAR(uint8_t, SC_GetWUScreenSaver, SC_SetWUScreenSaver)
SCALAR(int32_t, SC_GetWUSearchFindedPatchCount, SC_SetWUSearchFindedPatchCount)
SCALAR(uint8_t, SC_GetWUServerChoice, SC_SetWUServerChoice)
SCALAR(int32_t, SC_GetWUShutdownWaitTime, SC_SetWUShutdownWaitTime)
SCALAR(uint32_t, SC_GetWUThreadID, SC_SetWUThreadID)
SCALAR(uint32_t, SC_GetLCMError, SC_SetLCMError)
SCALAR(uint32_t, SC_GetLCMIndex, SC_SetLCMIndex)
SCALAR(uint32_t, SC_GetLCMMaxno, SC_SetLCMMaxno)
SCALAR(uint32_t, SC_GetLCMState, SC_SetLCMState)

static uint8_t wuSeq, wuSeqEx;
int32_t SC_GetWUSequence(uint8_t *seq, uint8_t *seqEx)
{ pthread_mutex_lock(&lock); *seq = wuSeq; *seqEx = wuSeqEx; pthread_mutex_unlock(&lock); return 0; }
int32_t SC_SetWUSequence(uint8_t seq, uint8_t seqEx)
{ pthread_mutex_lock(&lock); wuSeq = seq; wuSeqEx = seqEx; pthread_mutex_unlock(&lock); return 0; }

/* clears every ParmEx value kept above */
int32_t SC_ParmExAllClear(void)
{
    int i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < NFW_SLOTS; i++) { char path[4096]; nfwPath(i, path, sizeof path, 0); unlink(path); }
    SC_GetJobForceFlg_value = 0; SC_GetJobForceInvisibleFlg_value = 0; SC_GetJobForceSchIDFlg_value = 0;
    SC_GetJobForceSchID_value = 0; SC_GetJobOfflineDrive_value = 0; SC_GetModeBackupData_value = 0;
    SC_GetResapplySequence_value = 0; SC_GetResapplyTestmode_value = 0; SC_GetUseinfoExecuteFlg_value = 0;
    SC_GetUninstallEx_value = 0; SC_GetPowerPolicyFlg_value = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

/* ---------------------------------------------------------------- event (use information) buffer */

#define EVENT_MAX 1024
#define EVENT_TIME_UNITS 14      /* USEINFO.wcTime: 13 units and a NUL */
#define EVENT_TEXT_UNITS 32      /* USEINFO.wcEvent: 31 units and a NUL */

typedef struct { int32_t nFlg; wchar16 wcTime[EVENT_TIME_UNITS]; wchar16 wcEvent[EVENT_TEXT_UNITS]; } USEINFO;

static USEINFO events[EVENT_MAX];
static int32_t eventCount, eventOverflow, eventLocked;

static void wcopyn(wchar16 *dst, const wchar16 *src, size_t units)
{
    size_t n = wlen(src);
    if (n > units - 1) n = units - 1;
    if (n) memcpy(dst, src, n * sizeof(wchar16));
    dst[n] = 0;
}

/* adds one event; when the buffer is full the event is dropped and counted as overflow */
int32_t SC_AddNewEvent(int32_t type, const wchar16 *time, const wchar16 *text)
{
    pthread_mutex_lock(&lock);
    if (eventCount >= EVENT_MAX) {
        eventOverflow++;
        pthread_mutex_unlock(&lock);
        return -1;
    }
    USEINFO *e = &events[eventCount++];
    e->nFlg = type;
    wcopyn(e->wcTime, time, EVENT_TIME_UNITS);
    wcopyn(e->wcEvent, text, EVENT_TEXT_UNITS);
    pthread_mutex_unlock(&lock);
    return 0;
}

int32_t SC_GetEventSize(int32_t *size, int32_t *overflow)
{
    pthread_mutex_lock(&lock);
    *size = eventCount;
    *overflow = eventOverflow;
    pthread_mutex_unlock(&lock);
    return 0;
}

int32_t SC_GetEventAt(int32_t index, USEINFO *info)
{
    int32_t r = 0;
    pthread_mutex_lock(&lock);
    if (index < 0 || index >= eventCount || info == NULL) r = -1;
    else *info = events[index];
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t SC_ClearEvent(void)
{
    pthread_mutex_lock(&lock);
    eventCount = 0;
    eventOverflow = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

/* the buffer's lock for a reader: a second lock before the unlock is refused */
int32_t SC_EventLock(void)
{
    int32_t r;
    pthread_mutex_lock(&lock);
    r = eventLocked ? -1 : 0;
    eventLocked = 1;
    pthread_mutex_unlock(&lock);
    return r;
}

int32_t SC_EventUnlock(void)
{
    pthread_mutex_lock(&lock);
    eventLocked = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

/* ---------------------------------------------------------------- life cycle */

int32_t SC_Initialize(void) { return 0; }
int32_t SC_Terminate(void) { return 0; }
int32_t SC_ParmExAllocate(void) { return 0; }
int32_t SC_ParmExFree(void) { return 0; }
