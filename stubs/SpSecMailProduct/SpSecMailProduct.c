/*
 * Stand-in for the product's native SpSecMailProduct.dll (Windows), which 015
 * Melvato.BzProduct.Functional.SecurityCheck.MailSetting calls through UseSpSecMailProduct (CharSet.Unicode):
 *     int InitProcessOE(MailCheck check, out CheckResult result);
 *     int InitProcessWinMail(MailCheck check, out CheckResult result);
 *     int InitProcessWinLiveMail(MailCheck check, out CheckResult result);
 *     int InitProcessOutlook(MailCheck check, out CheckResult result);
 * MailCheck: nine BOOLs then three BSTRs (Office release ids 2016/2019/365); CheckResult: BSTR pszMailVersion,
 * BOOL bInstalled, bAccountSetting, BSTR pszUserName, nine BOOL settings, BSTR pszProductReleaseIds.
 * These are the Windows mail programs (Outlook Express, Windows Mail, Windows Live Mail, Outlook); each call
 * looks for the program's executable on this machine (under a Wine prefix's "Program Files", the only place
 * they can be on Linux: $WINEPREFIX or ~/.wine) and reports bInstalled with all settings off when it is found,
 * bInstalled FALSE otherwise. Returns 0.
 * Note: Debian's Mono is built without COM interop and cannot marshal struct fields declared
 * [MarshalAs(UnmanagedType.BStr)] ("marshaling conversion 3 not implemented"), so under it the calls whose
 * structs hold BSTRs fail in the caller before reaching this library (the collectors report SEC-1005);
 * they are answered here for a runtime that marshals BSTR fields.
 * Build: gcc -shared -fPIC -O2 -o bin/libSpSecMailProduct.so stubs/SpSecMailProduct/SpSecMailProduct.c
 * (Built by the NativeStub item of the calling project through Directory.Build.targets.)
 * The dllmap in Melvato.BzProduct.Functional.SecurityCheck.MailSetting.dll.config points the DLL name there.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef uint16_t *BSTR;

typedef struct {
    BOOL bEnablePreview, bEnableSendHTML, bEnableReadHTML, bReplyToOriginalFormat, bBlockExtContent,
         bMacroLevel, bObjectModelGuard, bAutoComplete, bReadSignedAsPlain;
    BSTR pszProductReleaseIds2016, pszProductReleaseIds2019, pszProductReleaseIds365;
} MailCheck;

typedef struct {
    BSTR pszMailVersion;
    BOOL bInstalled, bAccountSetting;
    BSTR pszUserName;
    BOOL bMailSettingPreview, bMailSettingSendHTML, bMailSettingReadHTML, bMailSettingReplyToOriginal,
         bMailSettingBlockExtContent, bMailSettingMacroLevel, bMailSettingObjectModelGuard,
         bMailSettingAutoComplete, bMailSettingReadSignedAsPlain;
    BSTR pszProductReleaseIds;
} CheckResult;

/* Looks for relative (e.g. "Outlook Express/msimn.exe") under the Program Files folders of the Wine prefix. */
static int find_program(const char *relative)
{
    static const char *pf[] = { "drive_c/Program Files", "drive_c/Program Files (x86)" };
    char prefix[512], path[1024];
    const char *wp = getenv("WINEPREFIX"), *home = getenv("HOME");
    if (wp && *wp) snprintf(prefix, sizeof prefix, "%s", wp);
    else if (home) snprintf(prefix, sizeof prefix, "%s/.wine", home);
    else return 0;
    for (size_t i = 0; i < sizeof pf / sizeof *pf; i++) {
        snprintf(path, sizeof path, "%s/%s/%s", prefix, pf[i], relative);
        if (access(path, F_OK) == 0) return 1;
    }
    return 0;
}

static int report(const char *relative, CheckResult *result)
{
    memset(result, 0, sizeof *result);
    result->bInstalled = find_program(relative);
    return 0;
}

int InitProcessOE(MailCheck check, CheckResult *result)
{
    (void)check;
    return report("Outlook Express/msimn.exe", result);
}

int InitProcessWinMail(MailCheck check, CheckResult *result)
{
    (void)check;
    return report("Windows Mail/WinMail.exe", result);
}

int InitProcessWinLiveMail(MailCheck check, CheckResult *result)
{
    (void)check;
    return report("Windows Live/Mail/wlmail.exe", result);
}

int InitProcessOutlook(MailCheck check, CheckResult *result)
{
    (void)check;
    return report("Microsoft Office/root/Office16/OUTLOOK.EXE", result);
}
