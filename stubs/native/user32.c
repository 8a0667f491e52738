/*
 * Stands in for user32, the Windows window and hook functions that OpenInterface, SetPanelCtr and
 * HookLogic import. There is one window (handle 1) whose title and focus a host sets; hooks are
 * kept in a chain (newest first) as Windows keeps them. Every call is appended as one line to a
 * log the host names. U32_SendMouseEvent sends a mouse event through the installed mouse hooks.
 * Built as libuser32.so; user32.dll is a shell that loads this same library, so both names share
 * one state.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define WINDOW ((intptr_t)1)
#define MAX_HOOKS 16
#define WH_MOUSE 7

typedef int (*HookProc)(int nCode, intptr_t wParam, intptr_t lParam);

typedef struct
{
    int handle;
    int idHook;
    HookProc proc;
} Hook;

static char *logPath;
static char *title;
static int active;
static int flashed;
static int shown = 1;
static int nextHandle = 1;
static int hookCount;
static Hook hooks[MAX_HOOKS]; /* hooks[0] is the newest */

static void LogLine(const char *format, ...) __attribute__((format(printf, 1, 2)));

static void LogLine(const char *format, ...)
{
    FILE *f = logPath ? fopen(logPath, "a") : NULL;
    if (!f)
    {
        return;
    }
    va_list args;
    va_start(args, format);
    vfprintf(f, format, args);
    va_end(args);
    fputc('\n', f);
    fclose(f);
}

EXPORT intptr_t FindWindow(const char *className, const char *windowName)
{
    LogLine("FindWindow %s %s", className ? className : "null", windowName ? windowName : "null");
    return title && windowName && strcmp(title, windowName) == 0 ? WINDOW : 0;
}

EXPORT intptr_t GetActiveWindow(void)
{
    LogLine("GetActiveWindow");
    return active ? WINDOW : 0;
}

/* Returns whether the caption was highlighted before the call. */
EXPORT int FlashWindow(intptr_t hWnd, int bInvert)
{
    LogLine("FlashWindow %ld %d", (long)hWnd, bInvert);
    int before = flashed;
    if (hWnd == WINDOW)
    {
        flashed = bInvert ? !flashed : 0;
    }
    return before;
}

/* Returns whether the window was visible before the call (nCmdShow 0 hides it). */
EXPORT int ShowWindow(intptr_t hWnd, int nCmdShow)
{
    LogLine("ShowWindow %ld %d", (long)hWnd, nCmdShow);
    int before = shown;
    if (hWnd == WINDOW)
    {
        shown = nCmdShow != 0;
    }
    return before;
}

/* Returns the hook's handle, or 0 when no procedure is given. */
EXPORT int SetWindowsHookEx(int idHook, HookProc proc, intptr_t hInstance, int threadId)
{
    (void)hInstance;
    (void)threadId;
    int handle = 0;
    if (proc && hookCount < MAX_HOOKS)
    {
        memmove(&hooks[1], &hooks[0], hookCount * sizeof(Hook));
        handle = nextHandle++;
        hooks[0] = (Hook){ handle, idHook, proc };
        hookCount++;
    }
    LogLine("SetWindowsHookEx %d %d", idHook, handle);
    return handle;
}

EXPORT int UnhookWindowsHookEx(int hhk)
{
    LogLine("UnhookWindowsHookEx %d", hhk);
    for (int i = 0; i < hookCount; i++)
    {
        if (hooks[i].handle == hhk)
        {
            memmove(&hooks[i], &hooks[i + 1], (hookCount - i - 1) * sizeof(Hook));
            hookCount--;
            return 1;
        }
    }
    return 0;
}

/* Calls the hook procedures of one kind after position 'from' in the chain; 0 at its end. */
static int CallFrom(int from, int idHook, int nCode, intptr_t wParam, intptr_t lParam)
{
    for (int i = from; i < hookCount; i++)
    {
        if (hooks[i].idHook == idHook)
        {
            return hooks[i].proc(nCode, wParam, lParam);
        }
    }
    return 0;
}

EXPORT int CallNextHookEx(int hhk, int nCode, intptr_t wParam, intptr_t lParam)
{
    LogLine("CallNextHookEx %d %d %ld", hhk, nCode, (long)wParam);
    for (int i = 0; i < hookCount; i++)
    {
        if (hooks[i].handle == hhk)
        {
            return CallFrom(i + 1, hooks[i].idHook, nCode, wParam, lParam);
        }
    }
    return 0;
}

/* ---- for a host or a test ---- */

EXPORT void U32_SetLogPath(const char *path)
{
    free(logPath);
    logPath = path ? strdup(path) : NULL;
}

/* Forgets the window and every hook (the log path stays). */
EXPORT void U32_Reset(void)
{
    free(title);
    title = NULL;
    active = flashed = hookCount = 0;
    shown = nextHandle = 1;
}

/* Names the one window and says whether it has the focus. */
EXPORT void U32_SetWindow(const char *windowTitle, int isActive)
{
    free(title);
    title = windowTitle ? strdup(windowTitle) : NULL;
    active = isActive != 0;
}

/* A mouse event reaches the newest mouse hook (which passes it on); returns the chain's result. */
EXPORT int U32_SendMouseEvent(int nCode, intptr_t wParam, intptr_t lParam)
{
    LogLine("MouseEvent %d %ld", nCode, (long)wParam);
    return CallFrom(0, WH_MOUSE, nCode, wParam, lParam);
}
