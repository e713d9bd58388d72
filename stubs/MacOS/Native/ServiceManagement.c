/* Stand-in for macOS ServiceManagement.framework: only what DraneTo calls.
 *
 * SMLoginItemSetEnabled records "<identifier> enabled|disabled" for the login item in a
 * plain text file, one line per identifier: the path in DRANETO_LOGIN_ITEMS_FILE, else
 * $HOME/.config/DraneTo/login-items. The identifier arrives as the handle of a CFString,
 * which in this stand-in points at a NUL-terminated UTF-8 string.
 * C# marshals its bool arguments and result as 4-byte ints (Win32 BOOL).
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void make_parent_dirs(const char *path)
{
    char buffer[4096];
    size_t length = strlen(path);
    if (length >= sizeof buffer)
        return;
    memcpy(buffer, path, length + 1);
    for (char *p = buffer + 1; *p; p++) {
        if (*p == '/') {
            *p = '\0';
            mkdir(buffer, 0755);
            *p = '/';
        }
    }
}

int SMLoginItemSetEnabled(const char *identifier, int enabled)
{
    char path[4096];
    const char *configured = getenv("DRANETO_LOGIN_ITEMS_FILE");
    if (configured && *configured) {
        snprintf(path, sizeof path, "%s", configured);
    } else {
        const char *home = getenv("HOME");
        snprintf(path, sizeof path, "%s/.config/DraneTo/login-items", home && *home ? home : ".");
    }
    if (!identifier)
        identifier = "";
    make_parent_dirs(path);

    /* Keep every other identifier's line, replace this one's. */
    size_t id_length = strlen(identifier);
    char *kept = NULL;
    size_t kept_length = 0;
    FILE *in = fopen(path, "r");
    if (in) {
        char line[4096];
        while (fgets(line, sizeof line, in)) {
            if (strncmp(line, identifier, id_length) == 0 && line[id_length] == ' ')
                continue;
            size_t n = strlen(line);
            char *grown = realloc(kept, kept_length + n + 1);
            if (!grown)
                break;
            kept = grown;
            memcpy(kept + kept_length, line, n + 1);
            kept_length += n;
        }
        fclose(in);
    }

    char temporary[4200];
    snprintf(temporary, sizeof temporary, "%s.tmp", path);
    FILE *out = fopen(temporary, "w");
    if (!out) {
        free(kept);
        return 0;
    }
    if (kept_length)
        fwrite(kept, 1, kept_length, out);
    fprintf(out, "%s %s\n", identifier, enabled ? "enabled" : "disabled");
    fclose(out);
    free(kept);
    return rename(temporary, path) == 0;
}
