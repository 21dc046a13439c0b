/*
 * Stand-in for the product's native FireFoxAddonOperator.dll (Windows), which 028 Melvato.Common
 * (NcEnvironment) calls:
 *     int UpdateFirefoxAddon(wchar16 *jsonPath, wchar16 *addonId, int isActive, int isUserDisabled);   CharSet.Unicode
 *     int GetFirefoxAddonSettingFromId(char *jsonPath, char *addonId, out int isActive, out int isUserDisabled);
 *                                                                      CharSet.Auto = UTF-8 under Mono on Linux
 * Both work on a Firefox profile's extensions.json: the add-on object whose "id" is addonId has its
 * "active" and "userDisabled" members set (written back in place) or read (1 = true, 0 = false).
 * Returns 0 on success, -30 when no add-on has that id (the caller treats that as no error),
 * -1 when the file cannot be read, -2 when it cannot be written, -3 when the object lacks the members.
 * Build: gcc -shared -fPIC -O2 -o bin/libFireFoxAddonOperator.so stubs/FireFoxAddonOperator/FireFoxAddonOperator.c
 * A dllmap in Melvato.Common.dll.config (028) points the DLL name at that library.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define RET_OK 0
#define RET_READ -1
#define RET_WRITE -2
#define RET_NO_MEMBER -3
#define RET_NOT_FOUND -30

static char *utf16_to_utf8(const uint16_t *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    if (!s) return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) *o++ = (char)c;
        else if (c < 0x800) { *o++ = (char)(0xC0 | (c >> 6)); *o++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *o++ = (char)(0xE0 | (c >> 12)); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
        else { *o++ = (char)(0xF0 | (c >> 18)); *o++ = (char)(0x80 | ((c >> 12) & 0x3F)); *o++ = (char)(0x80 | ((c >> 6) & 0x3F)); *o++ = (char)(0x80 | (c & 0x3F)); }
    }
    *o = 0;
    return s;
}

static char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = n >= 0 ? malloc((size_t)n + 1) : NULL;
    if (buf && fread(buf, 1, (size_t)n, f) != (size_t)n) { free(buf); buf = NULL; }
    fclose(f);
    if (buf) { buf[n] = 0; *len = (size_t)n; }
    return buf;
}

/* End of the JSON string starting at s (s points at the opening quote); returns the index of the closing quote. */
static size_t string_end(const char *j, size_t s)
{
    size_t i = s + 1;
    while (j[i] && j[i] != '"') i += (j[i] == '\\' && j[i + 1]) ? 2 : 1;
    return i;
}

static size_t skip_ws(const char *j, size_t i)
{
    while (j[i] == ' ' || j[i] == '\t' || j[i] == '\r' || j[i] == '\n') i++;
    return i;
}

/* Finds the object that has "id": "<id>" as a direct member; sets [*ob, *oe] to its braces. */
static int find_object(const char *j, const char *id, size_t *ob, size_t *oe)
{
    size_t stack[256];
    int depth = 0;
    size_t idlen = strlen(id);
    long target = -1;
    for (size_t i = 0; j[i]; i++) {
        char c = j[i];
        if (c == '"') {
            size_t e = string_end(j, i);
            size_t after = skip_ws(j, e + 1);
            if (target < 0 && depth > 0 && j[after] == ':' && e - i - 1 == 2 && strncmp(j + i + 1, "id", 2) == 0) {
                size_t v = skip_ws(j, after + 1);
                if (j[v] == '"') {
                    size_t ve = string_end(j, v);
                    if (ve - v - 1 == idlen && strncmp(j + v + 1, id, idlen) == 0) target = depth;
                    e = ve;
                }
            }
            i = e;
            if (!j[i]) break;
        } else if (c == '{' || c == '[') {
            if (depth < 256) stack[depth] = i;
            depth++;
        } else if (c == '}' || c == ']') {
            if (c == '}' && target == depth && depth <= 256) {
                *ob = stack[depth - 1];
                *oe = i;
                return 1;
            }
            depth--;
        }
    }
    return 0;
}

/* Position of the value of direct member "name" inside the object [ob, oe], or 0. */
static size_t member_value(const char *j, size_t ob, size_t oe, const char *name)
{
    int depth = 0;
    size_t nlen = strlen(name);
    for (size_t i = ob; i < oe; i++) {
        char c = j[i];
        if (c == '"') {
            size_t e = string_end(j, i);
            size_t after = skip_ws(j, e + 1);
            if (depth == 1 && j[after] == ':' && e - i - 1 == nlen && strncmp(j + i + 1, name, nlen) == 0)
                return skip_ws(j, after + 1);
            i = e;
        } else if (c == '{' || c == '[') depth++;
        else if (c == '}' || c == ']') depth--;
    }
    return 0;
}

static int read_bool(const char *j, size_t v, int *out)
{
    if (strncmp(j + v, "true", 4) == 0) { *out = 1; return 1; }
    if (strncmp(j + v, "false", 5) == 0) { *out = 0; return 1; }
    return 0;
}

int GetFirefoxAddonSettingFromId(const char *jsonPath, const char *addonId, int *isActive, int *isUserDisabled)
{
    size_t len, ob, oe;
    char *j = read_file(jsonPath, &len);
    if (!j) return RET_READ;
    int ret = RET_NOT_FOUND;
    if (find_object(j, addonId, &ob, &oe)) {
        size_t a = member_value(j, ob, oe, "active"), u = member_value(j, ob, oe, "userDisabled");
        ret = (a && u && read_bool(j, a, isActive) && read_bool(j, u, isUserDisabled)) ? RET_OK : RET_NO_MEMBER;
    }
    free(j);
    return ret;
}

/* Replaces the boolean at v with value; returns the new buffer (or NULL). */
static char *set_bool(char *j, size_t *len, size_t v, int value)
{
    size_t oldLen = strncmp(j + v, "true", 4) == 0 ? 4 : 5;
    const char *text = value ? "true" : "false";
    size_t newLen = strlen(text);
    char *out = malloc(*len - oldLen + newLen + 1);
    if (!out) return NULL;
    memcpy(out, j, v);
    memcpy(out + v, text, newLen);
    memcpy(out + v + newLen, j + v + oldLen, *len - v - oldLen + 1);
    *len = *len - oldLen + newLen;
    free(j);
    return out;
}

int UpdateFirefoxAddon(const uint16_t *jsonPath16, const uint16_t *addonId16, int isActive, int isUserDisabled)
{
    char *path = utf16_to_utf8(jsonPath16), *id = utf16_to_utf8(addonId16);
    size_t len, ob, oe;
    int dummy, ret;
    char *j = path ? read_file(path, &len) : NULL;
    if (!j || !id) { ret = RET_READ; goto done; }
    if (!find_object(j, id, &ob, &oe)) { ret = RET_NOT_FOUND; goto done; }
    size_t a = member_value(j, ob, oe, "active");
    if (!a || !read_bool(j, a, &dummy)) { ret = RET_NO_MEMBER; goto done; }
    if (!(j = set_bool(j, &len, a, isActive))) { ret = RET_WRITE; goto done; }
    find_object(j, id, &ob, &oe);
    size_t u = member_value(j, ob, oe, "userDisabled");
    if (!u || !read_bool(j, u, &dummy)) { ret = RET_NO_MEMBER; goto done; }
    if (!(j = set_bool(j, &len, u, isUserDisabled))) { ret = RET_WRITE; goto done; }
    FILE *f = fopen(path, "wb");
    ret = (f && fwrite(j, 1, len, f) == len) ? RET_OK : RET_WRITE;
    if (f && fclose(f) != 0) ret = RET_WRITE;
done:
    free(j);
    free(path);
    free(id);
    return ret;
}
