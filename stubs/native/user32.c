/*
 * Stand-in for the Windows user32.dll GetLastInputInfo on Linux/X11:
 * src/IdleMonitor.cs P/Invokes "user32.dll", which Mono resolves to
 * libuser32.so in the exe's folder.
 *
 * dwTime is the tick count of the last keyboard or mouse input: now in
 * CLOCK_MONOTONIC_COARSE milliseconds minus the X server's idle time from the
 * MIT-SCREEN-SAVER extension. Mono's Environment.TickCount reads that same
 * coarse clock (a few ms behind CLOCK_MONOTONIC), so TickCount - dwTime, as the
 * caller computes it, is never negative right after an input. Like the Windows
 * tick count it wraps around after about 49.7 days.
 * Returns nonzero on success; 0 if cbSize is not 8 or the display named by
 * $DISPLAY cannot be opened (opening is retried on the next call) or lacks the
 * extension. The display is opened once and kept open.
 */
#define _POSIX_C_SOURCE 200809L  /* clock_gettime */
#include <pthread.h>
#include <stdint.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct {
    uint32_t cbSize;
    uint32_t dwTime;
} LASTINPUTINFO;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;

static int query_idle(unsigned long *idle)
{
    XScreenSaverInfo info;
    int event_base, error_base;
    if (display == NULL) {
        display = XOpenDisplay(NULL);
        if (display == NULL)
            return 0;
        if (!XScreenSaverQueryExtension(display, &event_base, &error_base)) {
            XCloseDisplay(display);
            display = NULL;
            return 0;
        }
    }
    if (!XScreenSaverQueryInfo(display, DefaultRootWindow(display), &info))
        return 0;
    *idle = info.idle;
    return 1;
}

int GetLastInputInfo(LASTINPUTINFO *p)
{
    struct timespec now;
    unsigned long idle;
    int ok;
    if (p == NULL || p->cbSize != sizeof *p)
        return 0;
    pthread_mutex_lock(&lock);  /* Xlib calls on one Display must not overlap */
    ok = query_idle(&idle);
    pthread_mutex_unlock(&lock);
    if (!ok || clock_gettime(CLOCK_MONOTONIC_COARSE, &now) != 0)
        return 0;
    uint64_t ms = (uint64_t)now.tv_sec * 1000 + (uint64_t)now.tv_nsec / 1000000;
    p->dwTime = (uint32_t)(ms - idle);
    return 1;
}
