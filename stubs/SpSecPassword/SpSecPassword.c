/*
 * Stand-in for the product's native SpSecPassword.dll (Windows), which 022
 * Melvato.BzProduct.Functional.SecurityCheck.Paswd calls through UseSpSecPassword (CharSet.Auto, so strings are
 * UTF-8 under Mono on Linux; BOOL is a 4-byte int):
 *     int GetWindowsPasswordStatus(ref WindowsPasswordStatus { BOOL bSet });
 *     int GetScreenSaverPasswordStatus(ScreenSaverPasswordCondition { BOOL collectGracePeriod, collectStandbyPassword },
 *         ref ScreenSaverPasswordStatus { uint dwActive, dwIsSecure; int lnScreenTimeOut; char szScrnsaveExe[260];
 *                                         uint dwGracePeriodTime, dwStandbyPassword });
 *     int GetBiosPasswordStatus(ref { int nAdminPasswordStatus, nPowerOnPasswordStatus, nChassisTypeSize; int nChassisTypeArray[10] });
 *     int GetHardDiskPasswordStatus(ref { int nAdminPasswordStatus, nChassisTypeSize; int nChassisTypeArray[10] });
 * Each returns 0 on success, 1 when the machine gives no answer (the fields then keep what the caller passed).
 * Answers from this machine:
 *  - Windows password: the logged-on user (SUDO_USER, else the login name, else the process owner) has a
 *    password hash in /etc/shadow (readable by root only).
 *  - Screen saver: the GNOME session settings through gsettings (idle-delay, lock-enabled, lock-delay,
 *    ubuntu-lock-on-suspend); no gsettings means no screen saver.
 *  - BIOS passwords: SMBIOS type 24 "Hardware Security" (/sys/firmware/dmi/entries/24-0/raw) with the
 *    status numbers 0 disabled, 1 enabled, 2 not implemented, 3 unknown; chassis type from
 *    /sys/class/dmi/id/chassis_type.
 *  - Hard disk password: the ATA security state of the first disk from "hdparm -I" (1 enabled, 0 disabled,
 *    2 not supported, 3 unknown when hdparm or the disk gives nothing).
 * Build: gcc -shared -fPIC -O2 -o bin/libSpSecPassword.so stubs/SpSecPassword/SpSecPassword.c
 * (Built by the NativeStub item of the calling project through Directory.Build.targets.)
 * The dllmap in Melvato.BzProduct.Functional.SecurityCheck.Paswd.dll.config points the DLL name at that library.
 */
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;

typedef struct { BOOL bSet; } WindowsPasswordStatus;
typedef struct { BOOL collectGracePeriod, collectStandbyPassword; } ScreenSaverPasswordCondition;
typedef struct {
    uint32_t dwActive, dwIsSecure;
    int32_t lnScreenTimeOut;
    char szScrnsaveExe[260];
    uint32_t dwGracePeriodTime, dwStandbyPassword;
} ScreenSaverPasswordStatus;
typedef struct { int nAdminPasswordStatus, nPowerOnPasswordStatus, nChassisTypeSize; int nChassisTypeArray[10]; } BiosPasswordStatus;
typedef struct { int nAdminPasswordStatus, nChassisTypeSize; int nChassisTypeArray[10]; } HddPasswordStatus;

#define PW_DISABLED 0
#define PW_ENABLED 1
#define PW_NOT_IMPLEMENTED 2
#define PW_UNKNOWN 3

static const char *logon_user(void)
{
    const char *u = getenv("SUDO_USER");
    if (u && *u) return u;
    u = getlogin();
    if (u && *u) return u;
    struct passwd *pw = getpwuid(getuid());
    return pw ? pw->pw_name : NULL;
}

int GetWindowsPasswordStatus(WindowsPasswordStatus *status)
{
    const char *user = logon_user();
    char line[1024];
    FILE *f;
    size_t ulen;
    if (!user || !(f = fopen("/etc/shadow", "r"))) return 1;
    ulen = strlen(user);
    int found = 0;
    while (fgets(line, sizeof line, f)) {
        if (strncmp(line, user, ulen) != 0 || line[ulen] != ':') continue;
        char *hash = line + ulen + 1;
        hash[strcspn(hash, ":\n")] = 0;
        while (*hash == '!') hash++;          /* a locked account keeps its hash after '!' */
        status->bSet = *hash != 0 && strcmp(hash, "*") != 0;
        found = 1;
        break;
    }
    fclose(f);
    return found ? 0 : 1;
}

/* Runs "gsettings get <schema> <key>" and returns its output line (without newline) or NULL. */
static char *gsetting(const char *schema, const char *key, char *buf, size_t len)
{
    char cmd[256];
    snprintf(cmd, sizeof cmd, "gsettings get %s %s 2>/dev/null", schema, key);
    FILE *p = popen(cmd, "r");
    if (!p) return NULL;
    char *r = fgets(buf, (int)len, p);
    int rc = pclose(p);
    if (!r || rc != 0) return NULL;
    buf[strcspn(buf, "\n")] = 0;
    return buf;
}

/* "uint32 300" or "300" -> 300 */
static long gnumber(const char *s)
{
    const char *sp = strrchr(s, ' ');
    return strtol(sp ? sp + 1 : s, NULL, 10);
}

int GetScreenSaverPasswordStatus(ScreenSaverPasswordCondition condition, ScreenSaverPasswordStatus *status)
{
    char v[128];
    memset(status, 0, sizeof *status);
    if (!gsetting("org.gnome.desktop.session", "idle-delay", v, sizeof v)) return 0;
    long idle = gnumber(v);
    status->dwActive = idle > 0;
    status->lnScreenTimeOut = (int32_t)idle;
    if (gsetting("org.gnome.desktop.screensaver", "lock-enabled", v, sizeof v))
        status->dwIsSecure = strcmp(v, "true") == 0;
    snprintf(status->szScrnsaveExe, sizeof status->szScrnsaveExe, "%s", "gnome-screensaver");
    if (condition.collectGracePeriod && gsetting("org.gnome.desktop.screensaver", "lock-delay", v, sizeof v))
        status->dwGracePeriodTime = (uint32_t)gnumber(v);
    if (condition.collectStandbyPassword && gsetting("org.gnome.desktop.screensaver", "ubuntu-lock-on-suspend", v, sizeof v))
        status->dwStandbyPassword = strcmp(v, "true") == 0;
    return 0;
}

static int read_chassis(int *array, int max)
{
    FILE *f = fopen("/sys/class/dmi/id/chassis_type", "r");
    int n = 0, t;
    if (!f) return 0;
    if (max > 0 && fscanf(f, "%d", &t) == 1) array[n++] = t;
    fclose(f);
    return n;
}

int GetBiosPasswordStatus(BiosPasswordStatus *status)
{
    unsigned char raw[8];
    FILE *f = fopen("/sys/firmware/dmi/entries/24-0/raw", "rb");
    status->nAdminPasswordStatus = PW_UNKNOWN;
    status->nPowerOnPasswordStatus = PW_UNKNOWN;
    if (f) {
        /* header: type, length, handle(2); byte 4: bits 7-6 power-on, 5-4 keyboard, 3-2 administrator, 1-0 front panel */
        if (fread(raw, 1, 5, f) == 5 && raw[0] == 24 && raw[1] >= 5) {
            status->nPowerOnPasswordStatus = (raw[4] >> 6) & 3;
            status->nAdminPasswordStatus = (raw[4] >> 2) & 3;
        }
        fclose(f);
    } else if (access("/sys/firmware/dmi/tables", F_OK) == 0 && access("/sys/firmware/dmi/entries/24-0", F_OK) != 0) {
        /* SMBIOS is there but has no hardware-security structure */
        status->nAdminPasswordStatus = PW_NOT_IMPLEMENTED;
        status->nPowerOnPasswordStatus = PW_NOT_IMPLEMENTED;
    }
    memset(status->nChassisTypeArray, 0, sizeof status->nChassisTypeArray);
    status->nChassisTypeSize = read_chassis(status->nChassisTypeArray, 10);
    return 0;
}

/* ATA security state of the first sd/hd disk from hdparm -I. */
static int ata_password_status(void)
{
    static const char *disks[] = { "/dev/sda", "/dev/hda", "/dev/vda" };
    for (size_t i = 0; i < sizeof disks / sizeof *disks; i++) {
        char cmd[128], line[256];
        if (access(disks[i], F_OK) != 0) continue;
        snprintf(cmd, sizeof cmd, "hdparm -I %s 2>/dev/null", disks[i]);
        FILE *p = popen(cmd, "r");
        if (!p) return PW_UNKNOWN;
        int inSecurity = 0, status = PW_UNKNOWN, supported = 0;
        while (fgets(line, sizeof line, p)) {
            if (strncmp(line, "Security:", 9) == 0) { inSecurity = 1; continue; }
            if (!inSecurity) continue;
            if (line[0] != '\t' && line[0] != ' ') break;
            if (strstr(line, "supported") && !strstr(line, "not") && !strstr(line, "enhanced")) supported = 1;
            if (strstr(line, "enabled") && !strstr(line, "enhanced"))
                status = strstr(line, "not") ? PW_DISABLED : PW_ENABLED;
        }
        pclose(p);
        if (inSecurity && !supported && status == PW_UNKNOWN) return PW_NOT_IMPLEMENTED;
        return status;
    }
    return PW_UNKNOWN;
}

int GetHardDiskPasswordStatus(HddPasswordStatus *status)
{
    status->nAdminPasswordStatus = ata_password_status();
    memset(status->nChassisTypeArray, 0, sizeof status->nChassisTypeArray);
    status->nChassisTypeSize = read_chassis(status->nChassisTypeArray, 10);
    return 0;
}
