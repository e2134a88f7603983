/* Stand-in for Windows' user32.dll (built as libuser32.so): the window-message calls the
 * notifier makes, on an X display. Mono's Windows Forms turns a ClientMessage of type
 * _SWF_PostMessageAtom into a message for the window's WndProc. A window that goes away
 * during a broadcast is skipped. */
#include <X11/Xlib.h>
#include <pthread.h>

#define HWND_BROADCAST 0xFFFF

static Display *display;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Display *open_display(void)
{
    if (!display) {
        XInitThreads();
        display = XOpenDisplay(NULL);
    }
    return display;
}

/* The same id for the same name in every process on the display. */
unsigned int RegisterWindowMessage(const char *name)
{
    unsigned int id = 0;
    pthread_mutex_lock(&lock);
    if (open_display())
        id = 0xC000 + (XInternAtom(display, name, False) & 0x3FFF);
    pthread_mutex_unlock(&lock);
    return id;
}

static void post(Window window, Atom type, unsigned int msg, long wParam, long lParam)
{
    XEvent event = {0};
    event.xclient.type = ClientMessage;
    event.xclient.window = window;
    event.xclient.message_type = type;
    event.xclient.format = 32;
    event.xclient.data.l[0] = (long)window;
    event.xclient.data.l[1] = msg;
    event.xclient.data.l[2] = wParam;
    event.xclient.data.l[3] = lParam;
    XSendEvent(display, window, False, 0, &event);
}

static int (*previous)(Display *, XErrorEvent *);

static int skip_gone(Display *d, XErrorEvent *error)
{
    return error->error_code == BadWindow ? 0 : previous(d, error);
}

static void broadcast(Window parent, Atom type, unsigned int msg, long wParam, long lParam)
{
    Window root, up, *children = NULL;
    unsigned int count = 0;
    if (!XQueryTree(display, parent, &root, &up, &children, &count))
        return;
    for (unsigned int i = 0; i < count; i++) {
        post(children[i], type, msg, wParam, lParam);
        broadcast(children[i], type, msg, wParam, lParam);
    }
    if (children)
        XFree(children);
}

int PostMessage(int hWnd, unsigned int msg, long wParam, long lParam)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    if (open_display()) {
        Atom type = XInternAtom(display, "_SWF_PostMessageAtom", False);
        if (hWnd == HWND_BROADCAST) {
            previous = XSetErrorHandler(skip_gone);
            broadcast(DefaultRootWindow(display), type, msg, wParam, lParam);
            XSync(display, False);
            XSetErrorHandler(previous);
        } else {
            post((Window)(unsigned int)hWnd, type, msg, wParam, lParam);
            XSync(display, False);
        }
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* Class longs kept per window: a get returns what was set for that window. */
static struct { void *hwnd; int index; int value; } longs[64];
static int longCount;

static int find(void *hwnd, int index)
{
    int i = 0;
    while (i < longCount && (longs[i].hwnd != hwnd || longs[i].index != index))
        i++;
    return i;
}

int GetClassLong(void *hwnd, int index)
{
    int i = find(hwnd, index);
    return i < longCount ? longs[i].value : 0;
}

int SetClassLong(void *hwnd, int index, int value)
{
    int i = find(hwnd, index), old = i < longCount ? longs[i].value : 0;
    if (i == longCount) {
        if (longCount == 64)
            return old;
        longCount++;
        longs[i].hwnd = hwnd;
        longs[i].index = index;
    }
    longs[i].value = value;
    return old;
}
