/*
 * Stand-in for Windows' user32, which is not to be had here: it maps windows onto the X11 windows
 * of the display in DISPLAY (Xvfb in the tests), a window handle being the X window id. Only the
 * exports that Win32Handling calls are here. Handles are read as 32-bit values, as X window ids
 * fit in 32 bits and one managed SendMessage form passes the handle as an int.
 */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>

#define WM_GETTEXT 13
#define WM_GETTEXTLENGTH 14

typedef int (*ErrorHandler)(Display *, XErrorEvent *);

static Display *display;
static int x_error;

static int trap_error(Display *d, XErrorEvent *e)
{
    (void)d;
    (void)e;
    x_error = 1;
    return 0;
}

/* Opens the display in DISPLAY once, and traps X errors, such as a window that does not exist,
   until end_trap; returns 0 when there is no display. */
static int begin_trap(ErrorHandler *previous)
{
    if (display == NULL && (display = XOpenDisplay(NULL)) == NULL)
        return 0;
    XSync(display, False);
    x_error = 0;
    *previous = XSetErrorHandler(trap_error);
    return 1;
}

/* Gives the process's own error handler back; returns nonzero when an X error was trapped. */
static int end_trap(ErrorHandler previous)
{
    XSync(display, False);
    XSetErrorHandler(previous);
    return x_error;
}

static int name_matches(Window window, const char *window_name)
{
    XTextProperty name;
    int found;
    if (!XGetTextProperty(display, window, &name, XA_WM_NAME))
        return 0;
    found = name.nitems == strlen(window_name) && memcmp(name.value, window_name, name.nitems) == 0;
    XFree(name.value);
    return found;
}

static int class_matches(Window window, const char *class_name)
{
    XClassHint hint;
    int found;
    if (!XGetClassHint(display, window, &hint))
        return 0;
    found = hint.res_class != NULL && strcmp(hint.res_class, class_name) == 0;
    XFree(hint.res_name);
    XFree(hint.res_class);
    return found;
}

intptr_t FindWindowEx(uint32_t parent, uint32_t child_after, const char *class_name, const char *window_name)
{
    Window root, parent_found, *children = NULL, found = 0;
    unsigned int count = 0, i = 0;
    ErrorHandler previous;
    if (!begin_trap(&previous))
        return 0;
    if (XQueryTree(display, parent != 0 ? parent : DefaultRootWindow(display), &root, &parent_found, &children, &count))
    {
        if (child_after != 0)
        {
            while (i < count && children[i] != child_after)
                i++;
            i++;
        }
        for (; i < count && found == 0; i++)
        {
            if ((window_name == NULL || name_matches(children[i], window_name)) &&
                (class_name == NULL || class_matches(children[i], class_name)))
                found = children[i];
        }
        XFree(children);
    }
    end_trap(previous);
    return (intptr_t)found;
}

intptr_t FindWindow(const char *class_name, const char *window_name)
{
    return FindWindowEx(0, 0, class_name, window_name);
}

/* WM_GETTEXTLENGTH gives the length of the window's name, WM_GETTEXT copies at most
   w_param - 1 bytes of it and a NUL into l_param and gives the count copied; others give 0. */
intptr_t SendMessage(uint32_t hwnd, uint32_t msg, int32_t w_param, intptr_t l_param)
{
    XTextProperty name;
    intptr_t result = 0;
    ErrorHandler previous;
    if ((msg != WM_GETTEXTLENGTH && msg != WM_GETTEXT) || !begin_trap(&previous))
        return 0;
    if (XGetTextProperty(display, hwnd, &name, XA_WM_NAME))
    {
        result = (intptr_t)name.nitems;
        if (msg == WM_GETTEXT)
        {
            if (w_param <= 0)
                result = 0;
            else
            {
                if (result > w_param - 1)
                    result = w_param - 1;
                memcpy((char *)l_param, name.value, result);
                ((char *)l_param)[result] = '\0';
            }
        }
        XFree(name.value);
    }
    return end_trap(previous) ? 0 : result;
}

intptr_t SetForegroundWindow(uint32_t hwnd)
{
    ErrorHandler previous;
    if (!begin_trap(&previous))
        return 0;
    XRaiseWindow(display, hwnd);
    XSetInputFocus(display, hwnd, RevertToParent, CurrentTime);
    return end_trap(previous) ? 0 : 1;
}
