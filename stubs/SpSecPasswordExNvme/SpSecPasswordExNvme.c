/*
 * Stand-in for the product's native SpSecPasswordExNvme.dll (Windows), which 022
 * Melvato.BzProduct.Functional.SecurityCheck.Paswd calls through UseSpSecPassword:
 *     int GetHardDiskPasswordStatusExNvme(ref { int nAdminPasswordStatus, nChassisTypeSize; int nChassisTypeArray[10];
 *                                              BSTR pszNoteChassisTypes; BOOL bNvmeTarget });
 * pszNoteChassisTypes (comma-separated chassis types the policy counts as notebooks) and bNvmeTarget come in
 * from the caller. The ATA answer is that of SpSecPassword's GetHardDiskPasswordStatus (same source file);
 * an NVMe system disk (/sys/class/nvme present) of a notebook chassis with bNvmeTarget set has no ATA
 * password state to read here, so it is reported as 3 (unknown).
 * Note: Debian's Mono is built without COM interop and cannot marshal struct fields declared
 * [MarshalAs(UnmanagedType.BStr)] ("marshaling conversion 3 not implemented"), so under it the calls whose
 * structs hold BSTRs fail in the caller before reaching this library (the collectors report SEC-1005);
 * they are answered here for a runtime that marshals BSTR fields.
 * Build: gcc -shared -fPIC -O2 -o bin/libSpSecPasswordExNvme.so stubs/SpSecPasswordExNvme/SpSecPasswordExNvme.c
 * (Built by the NativeStub item of the calling project through Directory.Build.targets.)
 * The dllmap in Melvato.BzProduct.Functional.SecurityCheck.Paswd.dll.config points the DLL name at that library.
 */
#include "../SpSecPassword/SpSecPassword.c"
#include <dirent.h>

typedef struct {
    int nAdminPasswordStatus, nChassisTypeSize;
    int nChassisTypeArray[10];
    uint16_t *pszNoteChassisTypes;
    BOOL bNvmeTarget;
} HddPasswordStatusExNvme;

static int has_nvme(void)
{
    DIR *d = opendir("/sys/class/nvme");
    struct dirent *e;
    int found = 0;
    if (!d) return 0;
    while ((e = readdir(d)))
        if (strncmp(e->d_name, "nvme", 4) == 0) { found = 1; break; }
    closedir(d);
    return found;
}

/* Is type listed in the UTF-16 comma-separated list? */
static int listed(const uint16_t *list, int type)
{
    int cur = 0, have = 0;
    if (!list) return 0;
    for (;; list++) {
        if (*list >= '0' && *list <= '9') { cur = cur * 10 + (*list - '0'); have = 1; continue; }
        if (have && cur == type) return 1;
        cur = 0; have = 0;
        if (*list == 0) return 0;
    }
}

int GetHardDiskPasswordStatusExNvme(HddPasswordStatusExNvme *status)
{
    HddPasswordStatus base;
    GetHardDiskPasswordStatus(&base);
    status->nAdminPasswordStatus = base.nAdminPasswordStatus;
    status->nChassisTypeSize = base.nChassisTypeSize;
    memcpy(status->nChassisTypeArray, base.nChassisTypeArray, sizeof base.nChassisTypeArray);
    if (status->bNvmeTarget && has_nvme() && base.nChassisTypeSize > 0
        && listed(status->pszNoteChassisTypes, base.nChassisTypeArray[0]))
        status->nAdminPasswordStatus = PW_UNKNOWN;
    return 0;
}
