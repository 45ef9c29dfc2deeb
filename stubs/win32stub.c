/*
 * Stand-in for the few functions of Windows' user32.dll and kernel32.dll that QUAREMEX.ControlEx
 * imports, for running the library under Mono on an X display, where those DLLs do not exist.
 * QUAREMEX.ControlEx.dll.config maps both DLL names to this library. Only the functions that the
 * library calls are here, doing the work with X11 where X11 has it:
 *   GetCursorPos          the pointer's position on the X display (XQueryPointer)
 *   SetWindowsHookEx      a thread that watches the pointer and calls the hook procedure with
 *                         WM_MOUSEMOVE each time the pointer moves, until UnhookWindowsHookEx
 *   CallNextHookEx        there is no hook chain: 0
 *   GetSystemMenu         an X window has no window menu: a nonzero handle
 *   RemoveMenu            nothing to remove: success
 *   GetModuleHandle       the handle of the main program (dlopen)
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdlib.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define WM_MOUSEMOVE 0x0200

typedef int (*HookProc)(int nCode, int wParam, void *lParam);

typedef struct { int x, y; } POINT;

typedef struct Hook {
    int handle;
    HookProc proc;
    volatile int unhooked;
    struct Hook *next;
} Hook;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display = NULL;
static Hook *hooks = NULL;
static int lastHandle = 0;
static volatile int exiting = 0;

/* Reads the pointer's position on the root window; 0 where there is no display. */
static int QueryPointer(POINT *pt)
{
    Window root, child;
    int winX, winY, ok = 0;
    unsigned int mask;

    pthread_mutex_lock(&lock);
    if (display == NULL)
        display = XOpenDisplay(NULL);
    if (display != NULL)
        ok = XQueryPointer(display, DefaultRootWindow(display), &root, &child, &pt->x, &pt->y,
                           &winX, &winY, &mask);
    pthread_mutex_unlock(&lock);
    return ok;
}

int GetCursorPos(POINT *pt)
{
    return QueryPointer(pt);
}

/*
 * Mono waits at exit for every thread that has run managed code, and a hook's thread never ends
 * by itself. Asked at exit whether to wait for it, this says no and stops every hook's thread.
 */
static int DoNotWaitAtExit(void *thread)
{
    exiting = 1;
    return 0;
}

/*
 * Attaches the calling thread to Mono and tells Mono not to wait for it at exit. The thread then
 * runs native code in a GC-safe region, so that Mono's garbage collector does not wait for it;
 * the hook procedure's own wrapper leaves that region while the procedure runs. Returns Mono's
 * thread, or NULL outside Mono.
 */
static void *AttachToMono(void **cookie, void **stackdata)
{
    void *(*rootDomain)(void) = (void *(*)(void))dlsym(RTLD_DEFAULT, "mono_get_root_domain");
    void *(*attach)(void *) = (void *(*)(void *))dlsym(RTLD_DEFAULT, "mono_thread_attach");
    void (*setManage)(void *, int (*)(void *)) =
        (void (*)(void *, int (*)(void *)))dlsym(RTLD_DEFAULT, "mono_thread_set_manage_callback");
    void *(*enterGcSafe)(void **) =
        (void *(*)(void **))dlsym(RTLD_DEFAULT, "mono_threads_enter_gc_safe_region");
    void *thread;

    if (rootDomain == NULL || attach == NULL || setManage == NULL || enterGcSafe == NULL)
        return NULL;
    thread = attach(rootDomain());
    setManage(thread, DoNotWaitAtExit);
    *cookie = enterGcSafe(stackdata);
    return thread;
}

/* Leaves the GC-safe region and, for an unhooked hook's thread, detaches it from Mono. */
static void DetachFromMono(void *thread, void *cookie, void **stackdata, int detach)
{
    void (*exitGcSafe)(void *, void **) =
        (void (*)(void *, void **))dlsym(RTLD_DEFAULT, "mono_threads_exit_gc_safe_region");
    void (*detachThread)(void *) = (void (*)(void *))dlsym(RTLD_DEFAULT, "mono_thread_detach");

    if (thread == NULL || exitGcSafe == NULL || detachThread == NULL)
        return;
    exitGcSafe(cookie, stackdata);
    if (detach)
        detachThread(thread);
}

static void *WatchPointer(void *arg)
{
    Hook *hook = (Hook *)arg;
    POINT last = { 0, 0 }, pt;
    void *cookie = NULL, *stackdata = NULL;
    void *thread = AttachToMono(&cookie, &stackdata);

    QueryPointer(&last);
    while (!hook->unhooked && !exiting)
    {
        usleep(20000);
        if (QueryPointer(&pt) && (pt.x != last.x || pt.y != last.y) && !hook->unhooked && !exiting)
        {
            last = pt;
            hook->proc(0, WM_MOUSEMOVE, NULL);
        }
    }
    /* At exit the hook stays listed, so only an unhooked one is freed. */
    DetachFromMono(thread, cookie, &stackdata, hook->unhooked);
    if (hook->unhooked)
        free(hook);
    return NULL;
}

int SetWindowsHookEx(int idHook, HookProc lpfn, void *hInstance, int threadId)
{
    pthread_t thread;
    Hook *hook = (Hook *)calloc(1, sizeof(Hook));

    if (hook == NULL)
        return 0;
    hook->proc = lpfn;
    pthread_mutex_lock(&lock);
    hook->handle = ++lastHandle;
    if (pthread_create(&thread, NULL, WatchPointer, hook) != 0)
    {
        pthread_mutex_unlock(&lock);
        free(hook);
        return 0;
    }
    pthread_detach(thread);
    hook->next = hooks;
    hooks = hook;
    pthread_mutex_unlock(&lock);
    return hook->handle;
}

int UnhookWindowsHookEx(int idHook)
{
    Hook **link;
    int found = 0;

    pthread_mutex_lock(&lock);
    for (link = &hooks; *link != NULL; link = &(*link)->next)
    {
        if ((*link)->handle == idHook)
        {
            Hook *hook = *link;
            *link = hook->next;
            hook->unhooked = 1;
            found = 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

int CallNextHookEx(int idHook, int nCode, int wParam, void *lParam)
{
    return 0;
}

void *GetSystemMenu(void *hWnd, int bRevert)
{
    static char systemMenu;
    return &systemMenu;
}

int RemoveMenu(void *hMenu, unsigned int uPosition, unsigned int uFlags)
{
    return 1;
}

void *GetModuleHandle(const char *name)
{
    return dlopen(NULL, RTLD_LAZY);
}
