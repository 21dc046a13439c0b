/*
 * Stand-in for the product's native SpSecOsSetting.dll (Windows), which 021
 * Melvato.BzProduct.Functional.SecurityCheck.OsInfo calls through UseSpSecOsSetting (CharSet.Unicode):
 *     int InitProcessGuestAccount(out CheckGuestAccountResult { BOOL bGuestAccount; BSTR pszAccountName });
 *     int InitProcessShareFolder(out ChaeckShareFolderResult { BOOL bShareFolder; nint shareFolderSettings; int index });
 *     int CheckUserGroup([In] wchar16 *domainUser, out int result);
 * Answers from this machine's accounts (/etc/passwd, /etc/shadow, /etc/group):
 *  - guest account: an account named "guest" exists; bGuestAccount is TRUE when it can log on (a login shell and,
 *    where /etc/shadow is readable, a password field that is empty or a hash, not "*" or "!").
 *  - share folders: Samba's usershares under /var/lib/samba/usershares; bShareFolder is TRUE when any exists
 *    (the settings list is not returned: shareFolderSettings 0, index = number of shares).
 *  - CheckUserGroup: result 1 when the user ("DOMAIN\user" or "user") belongs to a group named guests or guest.
 * Returns 0, or 1 when a file cannot be read.
 * Note: Debian's Mono is built without COM interop and cannot marshal struct fields declared
 * [MarshalAs(UnmanagedType.BStr)] ("marshaling conversion 3 not implemented"), so under it the calls whose
 * structs hold BSTRs fail in the caller before reaching this library (the collectors report SEC-1005);
 * they are answered here for a runtime that marshals BSTR fields.
 * Build: gcc -shared -fPIC -O2 -o bin/libSpSecOsSetting.so stubs/SpSecOsSetting/SpSecOsSetting.c
 * (Built by the NativeStub item of the calling project through Directory.Build.targets.)
 * The dllmap in BzSecOsInfo.DLL.config points the DLL name there.
 */
#include <dirent.h>
#include <grp.h>
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int BOOL;
typedef uint16_t *BSTR;

typedef struct { BOOL bGuestAccount; BSTR pszAccountName; } CheckGuestAccountResult;
typedef struct { BOOL bShareFolder; intptr_t shareFolderSettings; int index; } ChaeckShareFolderResult;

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

int InitProcessGuestAccount(CheckGuestAccountResult *result)
{
    memset(result, 0, sizeof *result);
    struct passwd *pw = getpwnam("guest");
    if (!pw) return 0;
    result->pszAccountName = bstr(pw->pw_name);
    const char *shell = pw->pw_shell ? pw->pw_shell : "";
    int canLogon = *shell && !strstr(shell, "nologin") && !strstr(shell, "/false");
    FILE *f = fopen("/etc/shadow", "r");
    if (f) {
        char line[1024];
        while (fgets(line, sizeof line, f)) {
            if (strncmp(line, "guest:", 6) != 0) continue;
            char *hash = line + 6;
            hash[strcspn(hash, ":\n")] = 0;
            if (hash[0] == '*' || hash[0] == '!') canLogon = 0;
            break;
        }
        fclose(f);
    }
    result->bGuestAccount = canLogon;
    return 0;
}

int InitProcessShareFolder(ChaeckShareFolderResult *result)
{
    memset(result, 0, sizeof *result);
    DIR *d = opendir("/var/lib/samba/usershares");
    struct dirent *e;
    if (!d) return 0;
    while ((e = readdir(d)))
        if (e->d_name[0] != '.') result->index++;
    closedir(d);
    result->bShareFolder = result->index > 0;
    return 0;
}

int CheckUserGroup(const uint16_t *domainUser, int *result)
{
    char user[256];
    size_t n = 0;
    *result = 0;
    if (!domainUser) return 1;
    for (const uint16_t *p = domainUser; *p && n < sizeof user - 1; p++) {
        if (*p == '\\') { n = 0; continue; }   /* keep the part after DOMAIN\ */
        user[n++] = *p < 128 ? (char)*p : '?';
    }
    user[n] = 0;
    struct passwd *pw = getpwnam(user);
    if (!pw) return 0;
    gid_t groups[256];
    int count = 256;
    if (getgrouplist(user, pw->pw_gid, groups, &count) < 0) return 1;
    for (int i = 0; i < count; i++) {
        struct group *g = getgrgid(groups[i]);
        if (g && (strcasecmp(g->gr_name, "guests") == 0 || strcasecmp(g->gr_name, "guest") == 0)) {
            *result = 1;
            break;
        }
    }
    return 0;
}
