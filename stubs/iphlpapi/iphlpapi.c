/*
 * Stand-in for the Windows iphlpapi.dll function GetIpAddrTable, which 030 NetworkUtil
 * (GetIPAddressFromIPTable, the address and mask the Wake-on-LAN broadcast is sent on) calls.
 * It fills the table with this machine's IPv4 addresses as getifaddrs reports them, in the layout
 * of MIB_IPADDRTABLE: a 32-bit row count, then one 24-byte row per address (address, interface
 * index, mask, broadcast flag, reassembly size, two unused shorts), addresses and masks in network
 * byte order. As on Windows, a missing or too small buffer gets ERROR_INSUFFICIENT_BUFFER with the
 * size it needs, and bOrder sorts the rows by address (else the loopback rows come last).
 * Built by Directory.Build.targets (NativeStub item of the 030 project) into bin/, i.e.:
 *   gcc -shared -fPIC -O2 -o bin/libMelvatoIpHlp.so stubs/iphlpapi/iphlpapi.c
 */
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    uint32_t dwAddr, dwIndex, dwMask, dwBCastAddr, dwReasmSize;
    uint16_t unused1, wType;
} MIB_IPADDRROW;

static int byAddress(const void *a, const void *b)
{
    uint32_t x = ntohl(((const MIB_IPADDRROW *)a)->dwAddr), y = ntohl(((const MIB_IPADDRROW *)b)->dwAddr);
    return x < y ? -1 : x > y;
}

uint32_t GetIpAddrTable(void *table, uint32_t *size, int32_t order)
{
    struct ifaddrs *list, *ifa;
    uint32_t count = 0, n = 0, need;
    int pass;
    MIB_IPADDRROW *rows;
    if (size == NULL) return 87; /* ERROR_INVALID_PARAMETER */
    if (getifaddrs(&list) != 0) return 1; /* ERROR_INVALID_FUNCTION */
    for (ifa = list; ifa != NULL; ifa = ifa->ifa_next)
        if (ifa->ifa_addr != NULL && ifa->ifa_addr->sa_family == AF_INET) count++;
    need = sizeof(uint32_t) + count * sizeof(MIB_IPADDRROW);
    if (table == NULL || *size < need) {
        *size = need;
        freeifaddrs(list);
        return 122; /* ERROR_INSUFFICIENT_BUFFER */
    }
    rows = (MIB_IPADDRROW *)((char *)table + sizeof(uint32_t));
    for (pass = 0; pass < 2; pass++) /* the machine's own network first, loopback after it */
    for (ifa = list; ifa != NULL; ifa = ifa->ifa_next) {
        if (ifa->ifa_addr == NULL || ifa->ifa_addr->sa_family != AF_INET) continue;
        if (((ifa->ifa_flags & IFF_LOOPBACK) != 0) != pass) continue;
        memset(&rows[n], 0, sizeof(MIB_IPADDRROW));
        rows[n].dwAddr = ((struct sockaddr_in *)ifa->ifa_addr)->sin_addr.s_addr;
        rows[n].dwIndex = if_nametoindex(ifa->ifa_name);
        rows[n].dwMask = ifa->ifa_netmask ? ((struct sockaddr_in *)ifa->ifa_netmask)->sin_addr.s_addr : 0;
        rows[n].dwBCastAddr = 1;
        rows[n].dwReasmSize = 65535;
        n++;
    }
    freeifaddrs(list);
    *(uint32_t *)table = n;
    if (order) qsort(rows, n, sizeof(MIB_IPADDRROW), byAddress);
    return 0;
}
