/*
 * Stand-in for the product's native BzUsbDevicesCollector.dll (Windows), which 027
 * Melvato.BzProduct.Functional.ManagePolicy calls through MPUSBDataByDtk:
 *     int GetUsbDevicesList(wchar_t *data, unsigned int dataBufferSize);
 *     int GetPcCardDevicesList(wchar_t *data, unsigned int dataBufferSize);
 * Both fill data (UTF-16, dataBufferSize characters including the terminator) with
 *     [top]\nNum=N\n[data0]\nVenderName=..\nVenderId=..\nProductName=..\nProductId=..\nSerialNo=..\n
 *     DeviceInfo=..\nDeviceType=..\nInstanceId=..\n[data1]...
 * and return 0 (BZUSB_ERR_SUCCESS) or 3 (BZUSB_ERR_BUFFER_FAIL, buffer too small).
 * On Linux the devices are read from sysfs: USB devices from /sys/bus/usb/devices (hubs left out; a device
 * with a still-image interface, class 06, is reported as MTP/PTP, type code 2, otherwise USB, code 0), PC cards
 * from /sys/bus/pcmcia/devices (none when that bus is absent).
 * Build: gcc -shared -fPIC -O2 -o bin/libBzUsbDevicesCollector.so stubs/BzUsbDevicesCollector/BzUsbDevicesCollector.c
 * The dllmap in Melvato.BzProduct.Functional.ManagePolicy.dll.config points the DLL name at that library.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define BZUSB_ERR_SUCCESS 0
#define BZUSB_ERR_BUFFER_FAIL 3

#define USB_ROOT "/sys/bus/usb/devices"
#define PCMCIA_ROOT "/sys/bus/pcmcia/devices"

typedef struct { char *p; size_t len, cap; } sbuf;

static void sb_add(sbuf *b, const char *s)
{
    size_t n = strlen(s);
    if (b->len + n + 1 > b->cap) {
        size_t cap = b->cap ? b->cap * 2 : 4096;
        while (cap < b->len + n + 1) cap *= 2;
        b->p = realloc(b->p, cap);
        b->cap = cap;
    }
    memcpy(b->p + b->len, s, n + 1);
    b->len += n;
}

static void sb_kv(sbuf *b, const char *key, const char *value)
{
    sb_add(b, key);
    sb_add(b, "=");
    sb_add(b, value);
    sb_add(b, "\n");
}

/* Reads the first line of dir/name into out (empty when absent). */
static void read_attr(const char *dir, const char *name, char *out, size_t size)
{
    char path[1024];
    FILE *f;
    out[0] = '\0';
    snprintf(path, sizeof path, "%s/%s", dir, name);
    f = fopen(path, "r");
    if (!f) return;
    if (fgets(out, (int)size, f)) {
        size_t n = strlen(out);
        while (n > 0 && (out[n - 1] == '\n' || out[n - 1] == '\r')) out[--n] = '\0';
    }
    fclose(f);
}

/* Decodes the UTF-8 text into UTF-16 in data; returns 3 if it does not fit with its terminator. */
static int copy_utf16(const char *s, uint16_t *data, unsigned int size)
{
    const unsigned char *u = (const unsigned char *)s;
    unsigned int n = 0;
    while (*u) {
        uint32_t c = *u++;
        int extra = 0;
        if (c >= 0xF0) { c &= 0x07; extra = 3; }
        else if (c >= 0xE0) { c &= 0x0F; extra = 2; }
        else if (c >= 0xC0) { c &= 0x1F; extra = 1; }
        while (extra-- > 0 && (*u & 0xC0) == 0x80) c = (c << 6) | (*u++ & 0x3F);
        if (c >= 0x10000) {
            if (n + 2 >= size) return BZUSB_ERR_BUFFER_FAIL;
            c -= 0x10000;
            data[n++] = (uint16_t)(0xD800 | (c >> 10));
            data[n++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        } else {
            if (n + 1 >= size) return BZUSB_ERR_BUFFER_FAIL;
            data[n++] = (uint16_t)c;
        }
    }
    if (n >= size) return BZUSB_ERR_BUFFER_FAIL;
    data[n] = 0;
    return BZUSB_ERR_SUCCESS;
}

static int finish(sbuf *items, int count, uint16_t *data, unsigned int size)
{
    sbuf all = {0};
    char line[64];
    int ret;
    if (data == NULL || size == 0) { free(items->p); return BZUSB_ERR_BUFFER_FAIL; }
    snprintf(line, sizeof line, "[top]\nNum=%d\n", count);
    sb_add(&all, line);
    if (items->p) sb_add(&all, items->p);
    ret = copy_utf16(all.p, data, size);
    free(all.p);
    free(items->p);
    return ret;
}

/* True when one of the device's interfaces (<dev>:<cfg>.<n>) has class 06 (still image: MTP/PTP). */
static int has_still_image_interface(const char *devname)
{
    DIR *d = opendir(USB_ROOT);
    struct dirent *e;
    size_t n = strlen(devname);
    int found = 0;
    if (!d) return 0;
    while (!found && (e = readdir(d)) != NULL) {
        if (strncmp(e->d_name, devname, n) == 0 && e->d_name[n] == ':') {
            char dir[1024], cls[16];
            snprintf(dir, sizeof dir, "%s/%s", USB_ROOT, e->d_name);
            read_attr(dir, "bInterfaceClass", cls, sizeof cls);
            if (strtol(cls, NULL, 16) == 0x06) found = 1;
        }
    }
    closedir(d);
    return found;
}

int GetUsbDevicesList(uint16_t *data, unsigned int dataBufferSize)
{
    DIR *d = opendir(USB_ROOT);
    struct dirent *e;
    sbuf items = {0};
    int count = 0;
    /* No USB bus in sysfs: no devices to report. */
    if (!d) return finish(&items, 0, data, dataBufferSize);
    while ((e = readdir(d)) != NULL) {
        char dir[1024], vid[16], pid[16], cls[16], manufacturer[256], product[256], serial[256], num[32], inst[600];
        long v, p;
        /* Devices are "<bus>-<port>[.<port>...]"; "usbN" are root hubs and names with ':' interfaces. */
        if (e->d_name[0] == '.' || strncmp(e->d_name, "usb", 3) == 0 || strchr(e->d_name, ':')) continue;
        snprintf(dir, sizeof dir, "%s/%s", USB_ROOT, e->d_name);
        read_attr(dir, "idVendor", vid, sizeof vid);
        read_attr(dir, "idProduct", pid, sizeof pid);
        if (vid[0] == '\0' || pid[0] == '\0') continue;
        read_attr(dir, "bDeviceClass", cls, sizeof cls);
        if (strtol(cls, NULL, 16) == 0x09) continue; /* hub */
        read_attr(dir, "manufacturer", manufacturer, sizeof manufacturer);
        read_attr(dir, "product", product, sizeof product);
        read_attr(dir, "serial", serial, sizeof serial);
        v = strtol(vid, NULL, 16);
        p = strtol(pid, NULL, 16);

        snprintf(num, sizeof num, "[data%d]\n", count);
        sb_add(&items, num);
        sb_kv(&items, "VenderName", manufacturer);
        snprintf(num, sizeof num, "%ld", v);
        sb_kv(&items, "VenderId", num);
        sb_kv(&items, "ProductName", product);
        snprintf(num, sizeof num, "%ld", p);
        sb_kv(&items, "ProductId", num);
        sb_kv(&items, "SerialNo", serial);
        sb_kv(&items, "DeviceInfo", product);
        sb_kv(&items, "DeviceType", has_still_image_interface(e->d_name) ? "2" : "0");
        /* Same form as a Windows device instance id: USB\VID_xxxx&PID_xxxx\<serial or port path>. */
        snprintf(inst, sizeof inst, "USB\\VID_%04lX&PID_%04lX\\%s", v, p, serial[0] ? serial : e->d_name);
        sb_kv(&items, "InstanceId", inst);
        count++;
    }
    closedir(d);
    return finish(&items, count, data, dataBufferSize);
}

int GetPcCardDevicesList(uint16_t *data, unsigned int dataBufferSize)
{
    DIR *d = opendir(PCMCIA_ROOT);
    struct dirent *e;
    sbuf items = {0};
    int count = 0;
    if (d) {
        while ((e = readdir(d)) != NULL) {
            char dir[1024], manf[32], card[32], vendor[256], product[256], num[32];
            if (e->d_name[0] == '.') continue;
            snprintf(dir, sizeof dir, "%s/%s", PCMCIA_ROOT, e->d_name);
            read_attr(dir, "manf_id", manf, sizeof manf);
            read_attr(dir, "card_id", card, sizeof card);
            read_attr(dir, "prod_id1", vendor, sizeof vendor);
            read_attr(dir, "prod_id2", product, sizeof product);
            snprintf(num, sizeof num, "[data%d]\n", count);
            sb_add(&items, num);
            sb_kv(&items, "VenderName", vendor);
            snprintf(num, sizeof num, "%ld", strtol(manf, NULL, 16));
            sb_kv(&items, "VenderId", num);
            sb_kv(&items, "ProductName", product);
            snprintf(num, sizeof num, "%ld", strtol(card, NULL, 16));
            sb_kv(&items, "ProductId", num);
            sb_kv(&items, "SerialNo", "");
            sb_kv(&items, "DeviceInfo", product);
            count++;
        }
        closedir(d);
    }
    return finish(&items, count, data, dataBufferSize);
}
