/*
 * Stand-in for the two calls of the Windows profile API (KERNEL32.DLL) that IniCtrl makes:
 * GetPrivateProfileString and WritePrivateProfileString. Built as libKERNEL32.DLL.so beside the
 * assemblies, where DllImport("KERNEL32.DLL") finds it on Linux. It reads and writes real INI
 * files: strings arrive as UTF-16, the file is UTF-8 text, and '\' in a path is a separator.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

/* UTF-16 to a new UTF-8 string; NULL stays NULL. */
static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | c >> 6; *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | c >> 12; *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | c >> 18; *p++ = 0x80 | (c >> 12 & 0x3F); *p++ = 0x80 | (c >> 6 & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* UTF-8 into a UTF-16 buffer of size units, cut to fit and ended with a zero; returns the count. */
static uint32_t to_utf16(const char *s, wchar16 *buf, uint32_t size)
{
    const unsigned char *p = (const unsigned char *)s;
    uint32_t n = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? 0x3F >> more : 0x7F;
        while (more-- && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) {
            if (n + 2 >= size) break;
            buf[n++] = 0xD800 + ((c - 0x10000) >> 10);
            buf[n++] = 0xDC00 + ((c - 0x10000) & 0x3FF);
        } else {
            if (n + 1 >= size) break;
            buf[n++] = (wchar16)c;
        }
    }
    buf[n] = 0;
    return n;
}

static char *path_of(const wchar16 *file)
{
    char *path = to_utf8(file);
    for (char *p = path; *p; p++)
        if (*p == '\\') *p = '/';
    return path;
}

/* Trims spaces at both ends in place. */
static char *trim(char *s, char *end)
{
    while (s < end && (*s == ' ' || *s == '\t')) s++;
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r')) end--;
    *end = 0;
    return s;
}

/* The file's lines, without their line ends; NULL-terminated array, *count set. */
static char **read_lines(const char *path, int *count)
{
    char **lines = malloc(sizeof(char *));
    char *line = NULL;
    size_t cap = 0;
    ssize_t len;
    *count = 0;
    FILE *f = fopen(path, "r");
    if (f) {
        while ((len = getline(&line, &cap, f)) >= 0) {
            while (len > 0 && (line[len - 1] == '\n' || line[len - 1] == '\r')) line[--len] = 0;
            lines = realloc(lines, sizeof(char *) * (*count + 2));
            lines[(*count)++] = strdup(line);
        }
        free(line);
        fclose(f);
    }
    lines[*count] = NULL;
    return lines;
}

/* If the line is a [section] header, copies its name into name and returns 1. */
static int section_of(const char *line, char *name, size_t size)
{
    char tmp[1024];
    snprintf(tmp, sizeof tmp, "%s", line);
    char *s = trim(tmp, tmp + strlen(tmp));
    char *close = strchr(s, ']');
    if (*s != '[' || !close) return 0;
    snprintf(name, size, "%s", trim(s + 1, close));
    return 1;
}

/* If the line is key=value with the given key, returns a copy of the trimmed value. */
static char *value_of(const char *line, const char *key)
{
    char *tmp = strdup(line);
    char *eq = strchr(tmp, '=');
    char *value = NULL;
    if (eq && strcasecmp(trim(tmp, eq), key) == 0)
        value = strdup(trim(eq + 1, eq + 1 + strlen(eq + 1)));
    free(tmp);
    return value;
}

static void free_lines(char **lines, int count)
{
    for (int i = 0; i < count; i++) free(lines[i]);
    free(lines);
}

uint32_t GetPrivateProfileString(const wchar16 *app, const wchar16 *key, const wchar16 *def,
                                 wchar16 *buf, uint32_t size, const wchar16 *file)
{
    if (size == 0) return 0;
    char *path = path_of(file), *sect = to_utf8(app), *name = to_utf8(key), *found = NULL;
    char current[1024] = "";
    int count, in_section = 0;
    char **lines = read_lines(path, &count);
    for (int i = 0; i < count && !found; i++) {
        if (section_of(lines[i], current, sizeof current))
            in_section = strcasecmp(current, sect) == 0;
        else if (in_section)
            found = value_of(lines[i], name);
    }
    char *defval = def ? to_utf8(def) : strdup("");
    uint32_t n = to_utf16(found ? found : defval, buf, size);
    free(defval); free(found); free(path); free(sect); free(name);
    free_lines(lines, count);
    return n;
}

uint32_t WritePrivateProfileString(const wchar16 *app, const wchar16 *key, const wchar16 *str,
                                   const wchar16 *file)
{
    char *path = path_of(file), *sect = to_utf8(app), *name = to_utf8(key), *value = to_utf8(str);
    char current[1024];
    int count, in_section = 0, replace = -1, insert = -1;
    char **lines = read_lines(path, &count);
    for (int i = 0; i < count && replace < 0; i++) {
        if (section_of(lines[i], current, sizeof current)) {
            in_section = strcasecmp(current, sect) == 0;
            if (in_section) insert = i + 1;
        } else if (in_section) {
            char *old = value_of(lines[i], name);
            if (old) replace = i;
            else if (lines[i][strspn(lines[i], " \t")]) insert = i + 1;
            free(old);
        }
    }
    FILE *f = fopen(path, "w");
    if (f) {
        for (int i = 0; i < count; i++) {
            if (i == insert && replace < 0) fprintf(f, "%s=%s\n", name, value);
            if (i == replace) fprintf(f, "%s=%s\n", name, value);
            else fprintf(f, "%s\n", lines[i]);
        }
        if (insert == count && replace < 0) fprintf(f, "%s=%s\n", name, value);
        if (insert < 0) fprintf(f, "[%s]\n%s=%s\n", sect, name, value);
        fclose(f);
    }
    free(path); free(sect); free(name); free(value);
    free_lines(lines, count);
    return f != NULL;
}
