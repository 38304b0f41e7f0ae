/*
 * Stand-in for the iOS iCloud key-value store, built into lib__Internal.so so that the
 * [DllImport("__Internal")] calls in src/ICloudService.cs resolve on Linux:
 *
 *     gcc -shared -fPIC -O2 -o lib__Internal.so icloud_kv.c
 *
 * Storage is a plain text file, one "key value" pair per line, at $ICLOUD_KV_FILE
 * (default "icloud_kv.txt" in the working folder). Every Set rewrites the file at once
 * (via a temporary file and rename), every Get reads it afresh, so another process sees
 * the values. Keys are taken as UTF-8 bytes; a key is everything before the last space.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <limits.h>

static const char *kv_path(void)
{
    const char *p = getenv("ICLOUD_KV_FILE");
    return (p && *p) ? p : "icloud_kv.txt";
}

/* Whole file as a NUL-terminated buffer (caller frees), or NULL when missing/unreadable. */
static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    size_t len = 0, cap = 0, n;
    if (!f) return NULL;
    do {
        if (cap - len < 4096) {
            char *grown = realloc(buf, cap = cap * 2 + 4096);
            if (!grown) { free(buf); fclose(f); return NULL; }
            buf = grown;
        }
        n = fread(buf + len, 1, cap - len - 1, f);
        len += n;
    } while (n > 0);
    fclose(f);
    buf[len] = '\0';
    return buf;
}

/* Does the line [line, end) hold the given key? If so, *value points at its value text. */
static int line_has_key(const char *line, const char *end, const char *key, const char **value)
{
    const char *sp = NULL, *p;
    for (p = line; p < end; p++) if (*p == ' ') sp = p;
    if (!sp || (size_t)(sp - line) != strlen(key) || memcmp(line, key, (size_t)(sp - line)) != 0)
        return 0;
    *value = sp + 1;
    return 1;
}

static void set_value(const char *key, const char *text)
{
    const char *path = kv_path();
    char *old, *tmp;
    const char *line, *end, *value;
    int found = 0;
    FILE *f;

    if (!key || !*key || strchr(key, '\n')) return;
    old = read_all(path);
    tmp = malloc(strlen(path) + 5);
    if (!tmp) { free(old); return; }
    sprintf(tmp, "%s.tmp", path);
    f = fopen(tmp, "wb");
    if (!f) { free(tmp); free(old); return; }
    for (line = old; line && *line; line = *end ? end + 1 : end) {
        const char *stop;
        end = strchr(line, '\n');
        if (!end) end = line + strlen(line);
        stop = (end > line && end[-1] == '\r') ? end - 1 : end;
        if (line_has_key(line, stop, key, &value)) {
            if (!found) fprintf(f, "%s %s\n", key, text);
            found = 1;
        } else if (stop > line) {
            fwrite(line, 1, (size_t)(stop - line), f);
            fputc('\n', f);
        }
    }
    if (!found) fprintf(f, "%s %s\n", key, text);
    if (fclose(f) == 0) rename(tmp, path);
    else remove(tmp);
    free(tmp);
    free(old);
}

void iCloudKV_Synchronize(void)
{
    /* Nothing to do: every Set has already been written to the file. */
}

void iCloudKV_SetInt(const char *key, int value)
{
    char text[32];
    snprintf(text, sizeof text, "%d", value);
    set_value(key, text);
}

void iCloudKV_SetFloat(const char *key, float value)
{
    char text[64];
    snprintf(text, sizeof text, "%.9g", (double)value);
    set_value(key, text);
}

int iCloudKV_GetInt(const char *key)
{
    char *all;
    const char *line, *end, *value;
    int result = 0;

    if (!key || !*key) return 0;
    all = read_all(kv_path());
    for (line = all; line && *line; line = *end ? end + 1 : end) {
        end = strchr(line, '\n');
        if (!end) end = line + strlen(line);
        if (line_has_key(line, end, key, &value)) {
            double d = strtod(value, NULL); /* a stored float gives its integer part */
            result = d != d ? 0 : d >= (double)INT_MAX ? INT_MAX : d <= (double)INT_MIN ? INT_MIN : (int)d;
            break;
        }
    }
    free(all);
    return result;
}
