/*
 * Stands in for the INI file functions of kernel32.dll (GetPrivateProfileString and
 * WritePrivateProfileString) that Melvato.Util's IniConfigFile calls through P/Invoke, for hosts
 * without Windows (Mono on Linux). Mono hands the strings over as UTF-8 (CharSet.Ansi); the file is
 * read and written as bytes, so its text is kept as it is.
 * Behaviour follows the Windows functions: section and key names compare without case, values are
 * trimmed and one pair of surrounding quotes is removed, a NULL section lists the sections and a NULL
 * key lists the keys of a section (each name ended by NUL, the list by a second NUL); writing a NULL
 * key removes the section, a NULL value removes the key, and a missing file or section is created.
 * Backslashes in the file path are taken as folder separators.
 * Build: gcc -shared -fPIC -O2 -o bin/libMelvatoProfileString.so stubs/ProfileString/profilestring.c
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **lines; size_t count, cap; } Lines;

static char *fix_path(const char *path)
{
    char *p = strdup(path), *q;
    for (q = p; *q; q++) if (*q == '\\') *q = '/';
    return p;
}

static void add_line(Lines *ls, char *line)
{
    if (ls->count == ls->cap) {
        ls->cap = ls->cap ? ls->cap * 2 : 64;
        ls->lines = realloc(ls->lines, ls->cap * sizeof(char *));
    }
    ls->lines[ls->count++] = line;
}

static int read_lines(const char *file, Lines *ls)
{
    char *path = fix_path(file);
    FILE *f = fopen(path, "rb");
    free(path);
    memset(ls, 0, sizeof(*ls));
    if (!f) return 0;
    char *buf = NULL; size_t n = 0; ssize_t len;
    while ((len = getline(&buf, &n, f)) >= 0) {
        while (len > 0 && (buf[len - 1] == '\n' || buf[len - 1] == '\r')) buf[--len] = '\0';
        add_line(ls, strdup(buf));
    }
    free(buf);
    fclose(f);
    return 1;
}

static void free_lines(Lines *ls)
{
    size_t i;
    for (i = 0; i < ls->count; i++) free(ls->lines[i]);
    free(ls->lines);
}

/* Trimmed copy of s[0..len). */
static char *trimmed(const char *s, size_t len)
{
    while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
    while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
    char *r = malloc(len + 1);
    memcpy(r, s, len);
    r[len] = '\0';
    return r;
}

/* Section name of a "[name]" line (malloc'd) or NULL. */
static char *section_of(const char *line)
{
    const char *s = line, *e;
    while (isspace((unsigned char)*s)) s++;
    if (*s != '[') return NULL;
    e = strchr(s, ']');
    if (!e) return NULL;
    return trimmed(s + 1, (size_t)(e - s - 1));
}

/* Key of a "key=value" line (malloc'd) or NULL; *value gets the raw text after '='. */
static char *key_of(const char *line, const char **value)
{
    const char *s = line, *eq;
    while (isspace((unsigned char)*s)) s++;
    if (*s == ';' || *s == '\0' || *s == '[') return NULL;
    eq = strchr(s, '=');
    if (!eq) return NULL;
    if (value) *value = eq + 1;
    return trimmed(s, (size_t)(eq - s));
}

static unsigned int copy_out(char *dst, unsigned int size, const char *src)
{
    size_t len = strlen(src);
    if (size == 0) return 0;
    if (len > size - 1) len = size - 1;
    memcpy(dst, src, len);
    dst[len] = '\0';
    return (unsigned int)len;
}

/* Appends name to a NUL separated list; returns the new used length. */
static unsigned int list_add(char *dst, unsigned int size, unsigned int used, const char *name)
{
    size_t len = strlen(name);
    if (size < 2) return used;
    if (used + len + 2 > size) len = (size - 2 > used) ? size - 2 - used : 0;
    memcpy(dst + used, name, len);
    used += (unsigned int)len;
    dst[used++] = '\0';
    dst[used] = '\0';
    return used;
}

unsigned int GetPrivateProfileString(const char *app, const char *key, const char *def,
                                     char *ret, unsigned int size, const char *file)
{
    Lines ls;
    size_t i;
    unsigned int used = 0;
    int in_section = 0, found = 0;
    char *result = NULL;

    if (ret && size > 0) ret[0] = '\0';
    if (!file || !ret || size == 0) return 0;
    read_lines(file, &ls);
    if (size > 1) ret[1] = '\0';
    for (i = 0; i < ls.count && !found; i++) {
        char *sec = section_of(ls.lines[i]);
        if (sec) {
            if (!app) used = list_add(ret, size, used, sec);
            else in_section = strcasecmp(sec, app) == 0;
            free(sec);
            continue;
        }
        if (!app || !in_section) continue;
        const char *raw;
        char *k = key_of(ls.lines[i], &raw);
        if (!k) continue;
        if (!key) used = list_add(ret, size, used, k);
        else if (strcasecmp(k, key) == 0) {
            result = trimmed(raw, strlen(raw));
            size_t len = strlen(result);
            if (len >= 2 && (result[0] == '"' || result[0] == '\'') && result[len - 1] == result[0]) {
                memmove(result, result + 1, len - 2);
                result[len - 2] = '\0';
            }
            found = 1;
        }
        free(k);
    }
    free_lines(&ls);
    if (!app || !key) return used ? used - 1 : 0;
    if (found) {
        unsigned int n = copy_out(ret, size, result);
        free(result);
        return n;
    }
    return copy_out(ret, size, def ? def : "");
}

unsigned int WritePrivateProfileString(const char *app, const char *key, const char *value, const char *file)
{
    Lines ls, out;
    size_t i;
    int in_section = 0, section_seen = 0, written = 0;
    char *path;
    FILE *f;

    if (!app || !file) return 0;
    read_lines(file, &ls);
    memset(&out, 0, sizeof(out));
    for (i = 0; i < ls.count; i++) {
        char *line = ls.lines[i];
        char *sec = section_of(line);
        if (sec) {
            if (in_section && !written && key && value) {
                /* End of the wanted section: the key was not there, add it. */
                char *nl = malloc(strlen(key) + strlen(value) + 2);
                sprintf(nl, "%s=%s", key, value);
                add_line(&out, nl);
                written = 1;
            }
            in_section = strcasecmp(sec, app) == 0;
            if (in_section) section_seen = 1;
            free(sec);
            if (in_section && !key) { free(line); continue; }
            add_line(&out, line);
            continue;
        }
        if (in_section) {
            if (!key) { free(line); continue; }
            char *k = key_of(line, NULL);
            if (k && strcasecmp(k, key) == 0) {
                free(k);
                free(line);
                if (value && !written) {
                    char *nl = malloc(strlen(key) + strlen(value) + 2);
                    sprintf(nl, "%s=%s", key, value);
                    add_line(&out, nl);
                    written = 1;
                }
                continue;
            }
            free(k);
        }
        add_line(&out, line);
    }
    free(ls.lines);
    if (key && value && !written) {
        if (!section_seen) {
            char *sl = malloc(strlen(app) + 3);
            sprintf(sl, "[%s]", app);
            add_line(&out, sl);
        }
        char *nl = malloc(strlen(key) + strlen(value) + 2);
        sprintf(nl, "%s=%s", key, value);
        add_line(&out, nl);
    }
    path = fix_path(file);
    f = fopen(path, "wb");
    free(path);
    if (!f) { free_lines(&out); return 0; }
    for (i = 0; i < out.count; i++) fprintf(f, "%s\r\n", out.lines[i]);
    fclose(f);
    free_lines(&out);
    return 1;
}
