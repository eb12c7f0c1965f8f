/* Stand-in for the Windows API kernel32 (libkernel32.so), for running under Mono on Linux.
   Only the INI profile functions that IniUtil and Web_Sync_Class call: GetPrivateProfileString,
   GetPrivateProfileInt and WritePrivateProfileString. They read and write real INI files as
   Windows does: [sections] and key=value lines, names matched without regard to case, values
   trimmed and stripped of one pair of enclosing quotes, the default when a key is missing,
   backslashes in the path taken as folder separators. Strings arrive as UTF-8. */

#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINE 4096

static char *unix_path(const char *path)
{
    char *p = strdup(path ? path : "");
    for (char *c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* Section name of a "[name]" line, or NULL when the line is no section header. */
static char *section_of(char *line)
{
    char *s = trim(line);
    if (*s != '[')
        return NULL;
    char *close = strchr(s, ']');
    if (!close)
        return NULL;
    *close = '\0';
    return trim(s + 1);
}

/* Finds key in section; copies its value into out. Returns 1 when found. */
static int find_value(const char *path, const char *section, const char *key, char *out, size_t out_size)
{
    char *file = unix_path(path);
    FILE *f = fopen(file, "r");
    free(file);
    if (!f)
        return 0;
    char line[MAX_LINE];
    int in_section = 0, found = 0;
    while (!found && fgets(line, sizeof line, f)) {
        char copy[MAX_LINE];
        strcpy(copy, line);
        char *name = section_of(copy);
        if (name) {
            in_section = strcasecmp(name, section) == 0;
            continue;
        }
        char *eq = strchr(line, '=');
        if (!in_section || !eq)
            continue;
        *eq = '\0';
        if (strcasecmp(trim(line), key) != 0)
            continue;
        char *value = trim(eq + 1);
        size_t len = strlen(value);
        if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
            value[len - 1] = '\0';
            value++;
        }
        snprintf(out, out_size, "%s", value);
        found = 1;
    }
    fclose(f);
    return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    if (!ret || size <= 0)
        return 0;
    char value[MAX_LINE];
    if (!section || !key || !find_value(path, section, key, value, sizeof value)) {
        snprintf(value, sizeof value, "%s", def ? def : "");
        char *end = value + strlen(value);
        while (end > value && end[-1] == ' ')
            *--end = '\0';
    }
    snprintf(ret, (size_t)size, "%s", value);
    return (int)strlen(ret);
}

int GetPrivateProfileInt(const char *section, const char *key, int def, const char *path)
{
    char value[MAX_LINE];
    if (!section || !key || !find_value(path, section, key, value, sizeof value))
        return def;
    return (int)strtol(value, NULL, 10);
}

/* Rewrites the file: sets key=value in section (adding the section or key when missing),
   removes the key when value is NULL, removes the whole section when key is NULL. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section)
        return 0;
    char *file = unix_path(path);
    FILE *f = fopen(file, "r");
    size_t cap = 1 << 12, len = 0;
    char *out = malloc(cap);
    out[0] = '\0';
    char line[MAX_LINE];
    int in_section = 0, seen_section = 0, written = 0;

#define APPEND(text) do { \
        const char *t_ = (text); size_t n_ = strlen(t_); \
        while (len + n_ + 1 > cap) out = realloc(out, cap *= 2); \
        memcpy(out + len, t_, n_ + 1); len += n_; } while (0)
#define APPEND_PAIR() do { APPEND(key); APPEND("="); APPEND(value); APPEND("\n"); } while (0)

    while (f && fgets(line, sizeof line, f)) {
        if (!strchr(line, '\n'))
            strcat(line, "\n");
        char copy[MAX_LINE];
        strcpy(copy, line);
        char *name = section_of(copy);
        if (name) {
            if (in_section && !written && key && value) {
                APPEND_PAIR();
                written = 1;
            }
            in_section = strcasecmp(name, section) == 0;
            seen_section |= in_section;
            if (in_section && !key)
                continue;
            APPEND(line);
            continue;
        }
        if (in_section) {
            if (!key)
                continue;
            char *eq = strchr(copy, '=');
            if (eq) {
                *eq = '\0';
                if (strcasecmp(trim(copy), key) == 0) {
                    if (value && !written)
                        APPEND_PAIR();
                    written = 1;
                    continue;
                }
            }
        }
        APPEND(line);
    }
    if (f)
        fclose(f);
    if (key && value && !written) {
        if (!seen_section) {
            APPEND("[");
            APPEND(section);
            APPEND("]\n");
        }
        APPEND_PAIR();
    }

    int ok = 0;
    f = fopen(file, "w");
    if (f) {
        ok = fputs(out, f) >= 0;
        ok &= fclose(f) == 0;
    }
    free(out);
    free(file);
    return ok;
}
