/*
 * Stand-in for the product's native SpSecAntiVirus.dll (Windows), which 008 BzSecAntiVirus calls through
 * UseSpSecAntiVirus:
 *     int InitProcessOnlySecurityCenter(AntiVirusCheck check, out CheckResult result);
 *     int InitProcessAntiVirus(AntiVirusCheck check, [In,Out] AntiVirusInfo[] list, int infoSize,
 *                              out CheckResult result, [In] UserPassword user);
 * Both return 0 on success. Strings of CheckResult are BSTRs in Mono's layout (a 32-bit byte length before
 * UTF-16 text, allocated with malloc); AntiVirusInfo/UserPassword strings (CharSet.Auto) arrive as UTF-8.
 * On Linux there is no Windows Security Center, so its status is 0 (not monitoring). The antivirus answer comes
 * from this machine's ClamAV, when installed: the product is the policy entry whose name or display name
 * contains "ClamAV"; the version from "clamscan -V", the pattern date from the header of the signature database
 * (/var/lib/clamav/daily.cvd|cld, else main.cvd|cld); real-time scan is running when clamd or clamonacc runs.
 * Codes follow AntiVirusCheckResult (008): real-time 1 running / 3 disabled, scan code 2019.
 * Note: Debian's Mono is built without COM interop and cannot marshal struct fields declared
 * [MarshalAs(UnmanagedType.BStr)] ("marshaling conversion 3 not implemented"), so under it the calls whose
 * structs hold BSTRs fail in the caller before reaching this library (the collectors report SEC-1005);
 * they are answered here for a runtime that marshals BSTR fields.
 * Build: gcc -shared -fPIC -O2 -o bin/libSpSecAntiVirus.so stubs/SpSecAntiVirus/SpSecAntiVirus.c
 * (Built by the NativeStub item of the calling project through Directory.Build.targets.)
 * The dllmap in BzSecAntiVirus.dll.config points the DLL name at that library.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

typedef int BOOL;
typedef uint16_t *BSTR;

typedef struct {
    BOOL bEnableVirusPattern, bEnableRealTime, bEnableLastScan;
    int lastScanLimit;
    BOOL bEnableScanObject, bEnableLastSecurityCenter, bAllowManualScan;
    int comparedPercentage;
    BOOL bEnableLogScan;
} AntiVirusCheck;

typedef struct {
    BSTR pszProductName;
    BOOL bInstalled;
    BSTR pszVirusSoftVersion;
    BOOL bUnknownVersion;
    BSTR pszPatternDate;
    int realTimeScanState;
    BSTR pszLastScanDate;
    int scanObjectCode;
    int scanSettingObjectCode;
    BOOL bSymantecLiveUpdateInstalled;
    int securityCenterStatus;
    BOOL bSecurityCenterPattern;
    int scanRate;
} CheckResult;

typedef struct {
    int Publisher;
    const char *pszProductName, *pszDisplayName, *pszPublisherName, *pszDisplayVersion, *pszProductVersion;
    int SupportLimitDate;
    const char *pszVersionUpperLimit, *pszVersionLowerLimit, *pszProductVersionFormat;
} AntiVirusInfo;

typedef struct { const char *szDomainName, *szUserName, *szPassword; } UserPassword;

#define REALTIMESCAN_RUNNING 1
#define REALTIMESCAN_DISABLE 3
#define SCAN_CODE_DEFINE_PATTERN_FILE 2019

/* BSTR from ASCII/UTF-8 text without multibyte characters (all texts here are ASCII). */
static BSTR bstr(const char *s)
{
    size_t n = strlen(s);
    char *raw = malloc(4 + (n + 1) * 2);
    if (!raw) return NULL;
    *(uint32_t *)raw = (uint32_t)(n * 2);
    BSTR w = (BSTR)(raw + 4);
    for (size_t i = 0; i < n; i++) w[i] = (unsigned char)s[i];
    w[n] = 0;
    return w;
}

static int contains_ci(const char *hay, const char *needle)
{
    if (!hay) return 0;
    size_t n = strlen(needle);
    for (; *hay; hay++)
        if (strncasecmp(hay, needle, n) == 0) return 1;
    return 0;
}

static int process_running(const char *name)
{
    DIR *d = opendir("/proc");
    struct dirent *e;
    int found = 0;
    if (!d) return 0;
    while (!found && (e = readdir(d))) {
        char path[300], comm[64];
        if (!isdigit((unsigned char)e->d_name[0])) continue;
        snprintf(path, sizeof path, "/proc/%s/comm", e->d_name);
        FILE *f = fopen(path, "r");
        if (!f) continue;
        if (fgets(comm, sizeof comm, f)) {
            comm[strcspn(comm, "\n")] = 0;
            found = strcmp(comm, name) == 0;
        }
        fclose(f);
    }
    closedir(d);
    return found;
}

/* Header "ClamAV-VDB:14 Mar 2023 07-30 +0000:26845:..." of a .cvd/.cld file. */
static int read_db_header(char *date, size_t dlen)
{
    static const char *files[] = { "/var/lib/clamav/daily.cvd", "/var/lib/clamav/daily.cld",
                                   "/var/lib/clamav/main.cvd", "/var/lib/clamav/main.cld" };
    static const char *months = "JanFebMarAprMayJunJulAugSepOctNovDec";
    for (size_t i = 0; i < sizeof files / sizeof *files; i++) {
        char head[513] = { 0 };
        FILE *f = fopen(files[i], "rb");
        if (!f) continue;
        size_t n = fread(head, 1, 512, f);
        fclose(f);
        head[n] = 0;
        if (strncmp(head, "ClamAV-VDB:", 11) != 0) continue;
        int day, year, hh, mm;
        char mon[4];
        if (sscanf(head + 11, "%d %3s %d %d-%d", &day, mon, &year, &hh, &mm) != 5) continue;
        const char *p = strstr(months, mon);
        if (!p) continue;
        snprintf(date, dlen, "%04d%02d%02d%02d%02d00", year, (int)((p - months) / 3 + 1), day, hh, mm);
        return 1;
    }
    return 0;
}

/* "ClamAV 0.103.8/26845/Tue Mar 14 07:30:00 2023" -> "0.103.8" */
static void read_engine_version(char *version, size_t vlen)
{
    char line[256] = "";
    FILE *p = popen("clamscan -V 2>/dev/null", "r");
    version[0] = 0;
    if (!p) return;
    if (fgets(line, sizeof line, p) && strncmp(line, "ClamAV ", 7) == 0) {
        size_t k = strcspn(line + 7, "/\n");
        if (k >= vlen) k = vlen - 1;
        memcpy(version, line + 7, k);
        version[k] = 0;
    }
    pclose(p);
}

static void clear_result(CheckResult *r)
{
    memset(r, 0, sizeof *r);
}

int InitProcessOnlySecurityCenter(AntiVirusCheck check, CheckResult *result)
{
    (void)check;
    clear_result(result);
    result->securityCenterStatus = 0;
    return 0;
}

int InitProcessAntiVirus(AntiVirusCheck check, AntiVirusInfo *list, int infoSize, CheckResult *result, UserPassword user)
{
    (void)user;
    clear_result(result);

    int clamav = access("/usr/bin/clamscan", X_OK) == 0 || access("/usr/sbin/clamd", X_OK) == 0;
    if (!clamav) return 0;

    const AntiVirusInfo *entry = NULL;
    for (int i = 0; list && i < infoSize; i++)
        if (contains_ci(list[i].pszProductName, "ClamAV") || contains_ci(list[i].pszDisplayName, "ClamAV")) {
            entry = &list[i];
            break;
        }
    if (!entry) return 0;

    char date[32] = "", version[64] = "";
    int haveDb = read_db_header(date, sizeof date);
    read_engine_version(version, sizeof version);

    result->bInstalled = 1;
    result->pszProductName = bstr(entry->pszProductName ? entry->pszProductName : "ClamAV");
    result->pszVirusSoftVersion = bstr(version);
    result->bUnknownVersion = version[0] == 0;
    if (check.bEnableVirusPattern)
        result->pszPatternDate = bstr(haveDb ? date : "");
    if (check.bEnableRealTime)
        result->realTimeScanState = (process_running("clamd") || process_running("clamonacc"))
                                        ? REALTIMESCAN_RUNNING : REALTIMESCAN_DISABLE;
    if (check.bEnableLastScan)
        result->scanObjectCode = SCAN_CODE_DEFINE_PATTERN_FILE;
    if (check.bEnableScanObject)
        result->scanSettingObjectCode = SCAN_CODE_DEFINE_PATTERN_FILE;
    return 0;
}
