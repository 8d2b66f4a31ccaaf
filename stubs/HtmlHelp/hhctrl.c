/* Stand-in for HTML Help (hhctrl.ocx): prints what it was asked to show instead of showing it. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

void *HtmlHelp(int hwndCaller, const char *file, unsigned command, void *data)
{
    char path[4096];
    char *c;

    strncpy(path, file, sizeof(path) - 1);
    path[sizeof(path) - 1] = 0;
    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    if (access(path, R_OK) != 0) {
        printf("HtmlHelp: cannot open %s\n", path);
        fflush(stdout);
        return NULL;
    }
    printf("HtmlHelp: %s command %u\n", path, command);
    fflush(stdout);
    return (void *)1;
}
