/* Stand-in for the Windows API (user32, kernel32, gdi32) under Mono on Linux.
 * Exports the entry points the program imports and hands each call to the managed handler
 * WinApiStub.Handler (WinApiStub.dll, beside this library), reached through Mono's embedding API. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>
#include <libgen.h>

typedef void *(*domain_get_t)(void);
typedef void *(*assembly_open_t)(void *, const char *);
typedef void *(*assembly_image_t)(void *);
typedef void *(*class_from_name_t)(void *, const char *, const char *);
typedef void *(*method_from_name_t)(void *, const char *, int);
typedef void *(*runtime_invoke_t)(void *, void *, void **, void **);
typedef void *(*object_unbox_t)(void *);

static void *handler_class;

static void *mono(const char *name)
{
    return dlsym(RTLD_DEFAULT, name);
}

static void *method(const char *name, int nargs)
{
    if (!handler_class) {
        Dl_info info;
        char path[4096];
        dladdr((void *)method, &info);
        strncpy(path, info.dli_fname, sizeof(path) - 32);
        path[sizeof(path) - 32] = 0;
        strcpy(path, dirname(path));
        strcat(path, "/WinApiStub.dll");
        void *domain = ((domain_get_t)mono("mono_domain_get"))();
        void *assembly = ((assembly_open_t)mono("mono_domain_assembly_open"))(domain, path);
        if (!assembly)
            return 0;
        void *image = ((assembly_image_t)mono("mono_assembly_get_image"))(assembly);
        handler_class = ((class_from_name_t)mono("mono_class_from_name"))(image, "WinApiStub", "Handler");
        if (!handler_class)
            return 0;
    }
    return ((method_from_name_t)mono("mono_class_get_method_from_name"))(handler_class, name, nargs);
}

/* Every handler takes and returns 64-bit integers; pointers and handles travel as such. */
static int64_t call(const char *name, int nargs, int64_t *values)
{
    void *args[8];
    void *exc = 0;
    void *m = method(name, nargs);
    if (!m)
        return 0;
    for (int i = 0; i < nargs; i++)
        args[i] = &values[i];
    void *result = ((runtime_invoke_t)mono("mono_runtime_invoke"))(m, 0, args, &exc);
    if (exc || !result)
        return 0;
    return *(int64_t *)((object_unbox_t)mono("mono_object_unbox"))(result);
}

intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    int64_t v[] = { (intptr_t)hwnd, msg, wparam, lparam };
    return (intptr_t)call("SendMessage", 4, v);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
    int64_t v[] = { (intptr_t)section, (intptr_t)key, (intptr_t)def, (intptr_t)ret, size, (intptr_t)file };
    return (int)call("GetPrivateProfileString", 6, v);
}

int64_t WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    int64_t v[] = { (intptr_t)section, (intptr_t)key, (intptr_t)val, (intptr_t)file };
    return call("WritePrivateProfileString", 4, v);
}

int ShowWindow(void *hwnd, int cmd)
{
    int64_t v[] = { (intptr_t)hwnd, cmd };
    return (int)call("ShowWindow", 2, v);
}

/* A 96-dpi display with one screen DC. */
intptr_t GetDC(void *hwnd) { return 1; }
int ReleaseDC(void *hwnd, intptr_t hdc) { return 1; }
int GetDeviceCaps(intptr_t hdc, int index) { return (index == 88 || index == 90) ? 96 : 0; }
