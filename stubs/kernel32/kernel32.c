/* Stand-in for Windows' loader in kernel32 (LoadLibrary, GetProcAddress, FreeLibrary), over dlopen.
 * Backslashes in a path are read as '/'. A path that does not load is tried again by its file name
 * alone, on the library search path and then beside this library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

static void *open_beside_self(const char *name)
{
    Dl_info self;
    char path[4096];
    const char *slash;

    if (!dladdr((void *)open_beside_self, &self) || !self.dli_fname)
        return NULL;
    slash = strrchr(self.dli_fname, '/');
    if (!slash || (size_t)(slash - self.dli_fname) + 1 + strlen(name) >= sizeof(path))
        return NULL;
    memcpy(path, self.dli_fname, slash - self.dli_fname + 1);
    strcpy(path + (slash - self.dli_fname + 1), name);
    return dlopen(path, RTLD_NOW);
}

void *LoadLibrary(const char *lpLibName)
{
    char *path, *p;
    const char *name;
    void *handle;

    if (!lpLibName)
        return NULL;
    path = strdup(lpLibName);
    if (!path)
        return NULL;
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    handle = dlopen(path, RTLD_NOW);
    if (!handle) {
        name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
        handle = dlopen(name, RTLD_NOW);
        if (!handle)
            handle = open_beside_self(name);
    }
    free(path);
    return handle;
}

void *GetProcAddress(void *hModule, const char *lpProcName)
{
    if (!hModule || !lpProcName)
        return NULL;
    return dlsym(hModule, lpProcName);
}

int FreeLibrary(void *hModule)
{
    return hModule && dlclose(hModule) == 0;
}
