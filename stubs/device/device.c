/*
 * Stands for the frame's native system library (coredll, wininet, iphlpapi, LCDController2):
 * the calls the programs make through P/Invoke, done plainly on Linux. Every program's .config
 * maps those DLL names to this libdevice.so with <dllmap>.
 *
 * Strings come as UTF-8 (the programs' declarations set no CharSet). Handles are small ints in a
 * table of this process. Device paths (\NAND_Disk\Bin\x) are mapped to /NAND_Disk/Bin/x, where
 * stubs/device/setup links the device folder ($FRAME_ROOT, default /var/tmp/signframe).
 *
 * - CreateProcess starts the program: a .NET .exe through mono, a file that starts with #! or
 *   an ELF file directly. WaitForSingleObject, GetExitCodeProcess (259 while running) and
 *   CloseHandle work on it.
 * - Events (CreateEvent, EventModify to set or reset); a named event lives in shared
 *   memory, so every process that opens the name gets the same event, until no handle to it
 *   is left.
 * - FindWindow finds a top-level X11 window (Mono's forms), hidden ones too, by WM_NAME or
 *   WM_CLASS; SendMessage with WM_CLOSE closes it (WM_DELETE_WINDOW).
 * - SendMessage to HWND_BROADCAST reaches every MessageWindow of every process: each
 *   MessageWindow is a datagram socket in $FRAME_ROOT/msgwnd/ (MsgWndCreate, MsgWndReceive,
 *   MsgWndDestroy are this stand-in's own calls, used by the Microsoft.WindowsCE.Forms stand-in).
 * - InternetCheckConnection is true when the content server stand-in named by http_proxy accepts
 *   a connection on loopback.
 * - The display, notification, ICMP, brightness and drawing calls are plain successes.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <netdb.h>
#include <poll.h>
#include <pthread.h>
#include <signal.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <sys/un.h>
#include <sys/wait.h>
#include <time.h>
#include <dirent.h>
#include <unistd.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

extern char **environ;

#define STILL_ACTIVE 259
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define HWND_BROADCAST 0xffff
#define WM_CLOSE 0x10
#define EVENT_RESET 2
#define EVENT_SET 3

/* ---- device paths ---- */

/* devpath.c: backslashes turned to slashes */
__attribute__((visibility("hidden"))) size_t device_path(const char *path, char *out, size_t size);

static const char *frame_root(void)
{
	const char *r = getenv("FRAME_ROOT");
	return (r && *r) ? r : "/var/tmp/signframe";
}

/*
 * \NAND_Disk\Bin\x -> $FRAME_ROOT/NAND_Disk/Bin/x while the drive is linked at /NAND_Disk: the same
 * place in a run, and a test's own device folder when the test sets FRAME_ROOT. Other paths only
 * get their backslashes turned.
 */
static void map_path(const char *in, char *out, size_t n)
{
	char drive[PATH_MAX], in_root[PATH_MAX];
	const char *root = frame_root();
	size_t i, len;
	i = device_path(in, out, n);
	len = strcspn(out + 1, "/") + 1;
	if (out[0] != '/' || len == 1 || len >= sizeof drive)
		return;
	memcpy(drive, out, len);
	drive[len] = 0;
	snprintf(in_root, sizeof in_root, "%s%s", root, drive);
	if (access(drive, F_OK) == 0 && access(in_root, F_OK) == 0 && strlen(root) + i < n) {
		memmove(out + strlen(root), out, i + 1);
		memcpy(out, root, strlen(root));
	}
}

/* ---- handles ---- */

enum kind { H_FREE, H_PROCESS, H_EVENT, H_OTHER };

struct event {
	pthread_mutex_t mutex;
	int manual;
	int signaled;
};

struct handle {
	enum kind kind;
	pid_t pid;
	int exited;
	int exit_code;
	struct event *ev;
	int shm_fd;
};

#define HANDLE_BASE 0x100
#define MAX_HANDLES 1024
static struct handle handles[MAX_HANDLES];
static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;

static int new_handle(enum kind kind)
{
	int i, h = 0;
	pthread_mutex_lock(&table_lock);
	for (i = 0; i < MAX_HANDLES; i++)
		if (handles[i].kind == H_FREE) {
			memset(&handles[i], 0, sizeof handles[i]);
			handles[i].kind = kind;
			h = HANDLE_BASE + i;
			break;
		}
	pthread_mutex_unlock(&table_lock);
	return h;
}

static struct handle *get_handle(int h)
{
	if (h < HANDLE_BASE || h >= HANDLE_BASE + MAX_HANDLES || handles[h - HANDLE_BASE].kind == H_FREE)
		return NULL;
	return &handles[h - HANDLE_BASE];
}

/* ---- processes ---- */

/* Splits a command line at blanks; double quotes keep blanks in an argument. */
static int split_args(const char *cmd, char **argv, int max, char *buf)
{
	int argc = 0;
	while (cmd && *cmd && argc < max) {
		int quoted = 0;
		while (*cmd == ' ' || *cmd == '\t')
			cmd++;
		if (!*cmd)
			break;
		argv[argc++] = buf;
		while (*cmd && (quoted || (*cmd != ' ' && *cmd != '\t'))) {
			if (*cmd == '"')
				quoted = !quoted;
			else
				*buf++ = *cmd;
			cmd++;
		}
		*buf++ = 0;
	}
	return argc;
}

/* Reaps a child, so that WaitForSingleObject and GetExitCodeProcess see its end. */
static void poll_process(struct handle *p)
{
	int status;
	pid_t r;
	if (p->exited)
		return;
	r = waitpid(p->pid, &status, WNOHANG);
	if (r == p->pid) {
		p->exited = 1;
		p->exit_code = WIFEXITED(status) ? WEXITSTATUS(status) : 128 + WTERMSIG(status);
	} else if (r < 0 && errno == ECHILD) {
		p->exited = 1;
		p->exit_code = 0;
	}
}

struct process_information {
	intptr_t hProcess;
	intptr_t hThread;
	uint32_t dwProcessId;
	uint32_t dwThreadId;
};

int CreateProcess(const char *image, const char *cmdline, void *psaProcess, void *psaThread,
	int inherit, int flags, void *env, void *curdir, void *startinfo,
	struct process_information *pi)
{
	char path[PATH_MAX], head[2] = {0, 0};
	char *argv[66], *buf;
	int argc = 0, fd, hp, ht;
	posix_spawnattr_t attr;
	pid_t pid;

	if (!image)
		return 0;
	map_path(image, path, sizeof path);
	fd = open(path, O_RDONLY);
	if (fd < 0)
		return 0;
	if (read(fd, head, 2) < 0)
		head[0] = 0;
	close(fd);
	if (head[0] == 'M' && head[1] == 'Z')
		argv[argc++] = "mono";
	argv[argc++] = path;
	buf = malloc(cmdline ? strlen(cmdline) * 2 + 2 : 2);
	argc += split_args(cmdline, argv + argc, 63, buf);
	argv[argc] = NULL;

	/* Its own process group: the started program outlives a Ctrl-C to its starter. */
	posix_spawnattr_init(&attr);
	posix_spawnattr_setflags(&attr, POSIX_SPAWN_SETPGROUP);
	posix_spawnattr_setpgroup(&attr, 0);
	fd = posix_spawnp(&pid, argv[0], NULL, &attr, argv, environ);
	posix_spawnattr_destroy(&attr);
	free(buf);
	if (fd != 0)
		return 0;

	hp = new_handle(H_PROCESS);
	ht = new_handle(H_OTHER);
	get_handle(hp)->pid = pid;
	if (pi) {
		pi->hProcess = hp;
		pi->hThread = ht;
		pi->dwProcessId = pid;
		pi->dwThreadId = pid;
	}
	return 1;
}

int GetExitCodeProcess(int h, int *code)
{
	struct handle *p = get_handle(h);
	if (!p || p->kind != H_PROCESS)
		return 0;
	pthread_mutex_lock(&table_lock);
	poll_process(p);
	*code = p->exited ? p->exit_code : STILL_ACTIVE;
	pthread_mutex_unlock(&table_lock);
	return 1;
}

static void *reap(void *pid)
{
	waitpid((pid_t)(intptr_t)pid, NULL, 0);
	return NULL;
}

/* ---- events ---- */

static void lock_event(struct event *ev)
{
	if (pthread_mutex_lock(&ev->mutex) == EOWNERDEAD)
		pthread_mutex_consistent(&ev->mutex);
}

/* Takes a lock on a named event's shared object; it ends with the descriptor, also when the
 * process is killed. */
static int lock_object(int fd, short type, int cmd)
{
	struct flock l = { .l_type = type, .l_whence = SEEK_SET };
	return fcntl(fd, cmd, &l);
}

static struct event *open_event(const char *name, int manual, int initial, int *shm_fd)
{
	struct event *ev;
	pthread_mutexattr_t ma;
	char shm_name[NAME_MAX];
	int fd, created = 1;
	size_t i;

	*shm_fd = -1;
	if (!name || !*name) {
		ev = calloc(1, sizeof *ev);
	} else {
		/* One shared object per name: "/signframe-<uid>-<name>". Each handle holds a read
		 * lock on it. Whoever gets the write lock holds the only handle, so the event is made
		 * anew, as on the device once every handle to it is closed. */
		snprintf(shm_name, NAME_MAX, "/signframe-%d-%s", (int)getuid(), name);
		for (i = 1; shm_name[i]; i++)
			if (shm_name[i] == '/')
				shm_name[i] = '_';
		fd = shm_open(shm_name, O_RDWR | O_CREAT, 0600);
		if (fd < 0)
			return NULL;
		if (lock_object(fd, F_WRLCK, F_OFD_SETLK) != 0) {
			created = 0;
			/* Waits while another opener makes the event. */
			lock_object(fd, F_RDLCK, F_OFD_SETLKW);
		} else if (ftruncate(fd, sizeof *ev) != 0) {
			close(fd);
			return NULL;
		}
		ev = mmap(NULL, sizeof *ev, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
		if (ev == MAP_FAILED) {
			close(fd);
			return NULL;
		}
		*shm_fd = fd;
		if (!created)
			return ev;
	}
	pthread_mutexattr_init(&ma);
	pthread_mutexattr_setpshared(&ma, PTHREAD_PROCESS_SHARED);
	/* A process that dies holding the lock (killed) does not block the others. */
	pthread_mutexattr_setrobust(&ma, PTHREAD_MUTEX_ROBUST);
	pthread_mutex_init(&ev->mutex, &ma);
	ev->manual = manual;
	ev->signaled = initial;
	if (*shm_fd >= 0)
		lock_object(*shm_fd, F_RDLCK, F_OFD_SETLK);
	return ev;
}

int CreateEvent(void *attributes, int manual, int initial, const char *name)
{
	int h = new_handle(H_EVENT);
	struct handle *e = get_handle(h);
	if (!e)
		return 0;
	e->ev = open_event(name, manual, initial, &e->shm_fd);
	if (!e->ev) {
		e->kind = H_FREE;
		return 0;
	}
	return h;
}

int EventModify(int h, int func)
{
	struct handle *e = get_handle(h);
	struct event *ev;
	if (!e || e->kind != H_EVENT)
		return 0;
	ev = e->ev;
	lock_event(ev);
	if (func == EVENT_SET) {
		ev->signaled = 1;
	} else if (func == EVENT_RESET) {
		ev->signaled = 0;
	}
	pthread_mutex_unlock(&ev->mutex);
	return 1;
}

static void deadline_after(struct timespec *t, unsigned ms)
{
	clock_gettime(CLOCK_MONOTONIC, t);
	t->tv_sec += ms / 1000;
	t->tv_nsec += (long)(ms % 1000) * 1000000L;
	if (t->tv_nsec >= 1000000000L) {
		t->tv_sec++;
		t->tv_nsec -= 1000000000L;
	}
}

static int past(const struct timespec *until)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return now.tv_sec > until->tv_sec || (now.tv_sec == until->tv_sec && now.tv_nsec >= until->tv_nsec);
}

/* Polls the shared state: no waiter is left registered if its process is killed. */
static unsigned wait_event(struct event *ev, unsigned ms)
{
	struct timespec until;
	int done;
	deadline_after(&until, ms);
	lock_event(ev);
	for (;;) {
		done = ev->signaled;
		if (done && !ev->manual)
			ev->signaled = 0;
		pthread_mutex_unlock(&ev->mutex);
		if (done)
			return WAIT_OBJECT_0;
		if (ms != INFINITE && past(&until))
			return WAIT_TIMEOUT;
		usleep(5000);
		lock_event(ev);
	}
}

unsigned WaitForSingleObject(int h, unsigned ms)
{
	struct handle *p = get_handle(h);
	struct timespec until;
	if (!p)
		return WAIT_FAILED;
	if (p->kind == H_EVENT)
		return wait_event(p->ev, ms);
	if (p->kind != H_PROCESS)
		return WAIT_FAILED;
	deadline_after(&until, ms);
	for (;;) {
		pthread_mutex_lock(&table_lock);
		poll_process(p);
		pthread_mutex_unlock(&table_lock);
		if (p->exited)
			return WAIT_OBJECT_0;
		if (ms != INFINITE && past(&until))
			return WAIT_TIMEOUT;
		usleep(10000);
	}
}

int CloseHandle(int h)
{
	struct handle *p = get_handle(h);
	pthread_t t;
	if (!p)
		return 0;
	pthread_mutex_lock(&table_lock);
	if (p->kind == H_PROCESS) {
		poll_process(p);
		/* The program runs on; a thread reaps it when it ends. */
		if (!p->exited && pthread_create(&t, NULL, reap, (void *)(intptr_t)p->pid) == 0)
			pthread_detach(t);
	} else if (p->kind == H_EVENT) {
		if (p->shm_fd >= 0) {
			munmap(p->ev, sizeof *p->ev);
			close(p->shm_fd);
		} else {
			free(p->ev);
		}
	}
	p->kind = H_FREE;
	pthread_mutex_unlock(&table_lock);
	return 1;
}

/* ---- windows ---- */

static int ignore_x_error(Display *d, XErrorEvent *e)
{
	return 0;
}

static int window_matches(Display *d, Window w, const char *cls, const char *name)
{
	int ok = 1;
	if (name) {
		char *wm_name = NULL;
		ok = XFetchName(d, w, &wm_name) && wm_name && strcmp(wm_name, name) == 0;
		if (wm_name)
			XFree(wm_name);
	}
	if (ok && cls) {
		XClassHint hint = {NULL, NULL};
		ok = XGetClassHint(d, w, &hint) &&
			((hint.res_class && strcmp(hint.res_class, cls) == 0) ||
			 (hint.res_name && strcmp(hint.res_name, cls) == 0));
		if (hint.res_name)
			XFree(hint.res_name);
		if (hint.res_class)
			XFree(hint.res_class);
	}
	return ok;
}

/* Top-level windows are the root's children, or their children under a window manager. */
static Window find_below(Display *d, Window parent, const char *cls, const char *name, int depth)
{
	Window root, up, *kids = NULL, found = 0;
	unsigned n, i;
	if (!XQueryTree(d, parent, &root, &up, &kids, &n))
		return 0;
	for (i = n; i-- > 0 && !found;) {
		if (window_matches(d, kids[i], cls, name))
			found = kids[i];
		else if (depth > 1)
			found = find_below(d, kids[i], cls, name, depth - 1);
	}
	if (kids)
		XFree(kids);
	return found;
}

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static XErrorHandler x_old_handler;   /* held under x_lock */

/* Opens the display with X errors ignored; NULL (and no lock held) when there is none. */
static Display *open_x(void)
{
	Display *d;
	pthread_mutex_lock(&x_lock);
	d = XOpenDisplay(NULL);
	if (!d) {
		pthread_mutex_unlock(&x_lock);
		return NULL;
	}
	x_old_handler = XSetErrorHandler(ignore_x_error);
	return d;
}

/* Lets the requests' errors come (ignored), then closes what open_x opened. */
static void close_x(Display *d)
{
	XSync(d, False);
	XSetErrorHandler(x_old_handler);
	XCloseDisplay(d);
	pthread_mutex_unlock(&x_lock);
}

int FindWindow(const char *cls, const char *name)
{
	Display *d;
	Window found;
	if (!cls && !name)
		return 0;
	d = open_x();
	if (!d)
		return 0;
	found = find_below(d, DefaultRootWindow(d), cls, name, 2);
	close_x(d);
	return (int)found;
}

static void close_window(Window w)
{
	Display *d;
	XEvent ev;
	d = open_x();
	if (d) {
		memset(&ev, 0, sizeof ev);
		ev.xclient.type = ClientMessage;
		ev.xclient.window = w;
		ev.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
		ev.xclient.format = 32;
		ev.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
		ev.xclient.data.l[1] = CurrentTime;
		XSendEvent(d, w, False, NoEventMask, &ev);
		close_x(d);
	}
}

/* ---- message windows ---- */

struct wire_message {
	int32_t quit;
	int32_t msg;
	int32_t wparam;
	int32_t lparam;
};

#define MAX_MSGWND 64
static struct {
	int hwnd;
	int fd;
} msgwnds[MAX_MSGWND];

static void msgwnd_dir(char *path, size_t n)
{
	snprintf(path, n, "%s/msgwnd", frame_root());
}

static void msgwnd_path(int hwnd, char *path, size_t n)
{
	size_t len;
	msgwnd_dir(path, n);
	len = strlen(path);
	snprintf(path + len, n - len, "/%08x", hwnd);
}

static void deliver(const char *path, const struct wire_message *m)
{
	struct sockaddr_un a;
	int fd = socket(AF_UNIX, SOCK_DGRAM, 0);
	if (fd < 0)
		return;
	memset(&a, 0, sizeof a);
	a.sun_family = AF_UNIX;
	strncpy(a.sun_path, path, sizeof a.sun_path - 1);
	/* Nobody listens on the socket of a program that ended: take it away. */
	if (sendto(fd, m, sizeof *m, MSG_DONTWAIT, (struct sockaddr *)&a, sizeof a) < 0 &&
			errno == ECONNREFUSED)
		unlink(path);
	close(fd);
}

int MsgWndCreate(void)
{
	static int count;
	struct sockaddr_un a;
	char dir[PATH_MAX];
	int i, fd, hwnd;

	snprintf(dir, sizeof dir, "%s", frame_root());
	mkdir(dir, 0777);
	msgwnd_dir(dir, sizeof dir);
	mkdir(dir, 0777);
	fd = socket(AF_UNIX, SOCK_DGRAM | SOCK_CLOEXEC, 0);
	if (fd < 0)
		return 0;
	pthread_mutex_lock(&table_lock);
	hwnd = 0x40000000 | ((getpid() & 0x3FFFFF) << 8) | (++count & 0xFF);
	memset(&a, 0, sizeof a);
	a.sun_family = AF_UNIX;
	msgwnd_path(hwnd, a.sun_path, sizeof a.sun_path);
	unlink(a.sun_path);
	for (i = 0; i < MAX_MSGWND && msgwnds[i].hwnd; i++)
		;
	if (i == MAX_MSGWND || bind(fd, (struct sockaddr *)&a, sizeof a) != 0) {
		pthread_mutex_unlock(&table_lock);
		close(fd);
		return 0;
	}
	msgwnds[i].hwnd = hwnd;
	msgwnds[i].fd = fd;
	pthread_mutex_unlock(&table_lock);
	return hwnd;
}

/* The table index of a message window, -1 when it has none; call with table_lock held. */
static int msgwnd_slot(int hwnd)
{
	int i;
	for (i = MAX_MSGWND; i-- > 0;)
		if (msgwnds[i].hwnd == hwnd)
			break;
	return i;
}

static int msgwnd_fd(int hwnd)
{
	int i, fd = -1;
	pthread_mutex_lock(&table_lock);
	i = msgwnd_slot(hwnd);
	if (i >= 0)
		fd = msgwnds[i].fd;
	pthread_mutex_unlock(&table_lock);
	return fd;
}

/*
 * Waits up to timeout ms for a message: 1 with a message, -1 when none came, 0 once the window is
 * destroyed. (The wait is short so that the runtime can end the waiting thread at exit.)
 */
int MsgWndReceive(int hwnd, int *msg, int *wparam, int *lparam, int timeout)
{
	struct wire_message m;
	struct pollfd p;
	int i, fd = msgwnd_fd(hwnd);
	if (fd < 0)
		return 0;
	p.fd = fd;
	p.events = POLLIN;
	for (;;) {
		ssize_t n;
		int r = poll(&p, 1, timeout);
		if (r == 0)
			return -1;
		if (r < 0 && errno == EINTR)
			continue;
		n = recv(fd, &m, sizeof m, 0);
		if (n < 0 && errno == EINTR)
			continue;
		if (n != sizeof m || m.quit)
			break;
		*msg = m.msg;
		*wparam = m.wparam;
		*lparam = m.lparam;
		return 1;
	}
	pthread_mutex_lock(&table_lock);
	i = msgwnd_slot(hwnd);
	if (i >= 0)
		msgwnds[i].hwnd = 0;
	pthread_mutex_unlock(&table_lock);
	close(fd);
	return 0;
}

void MsgWndDestroy(int hwnd)
{
	struct wire_message quit = {1, 0, 0, 0};
	char path[PATH_MAX];
	msgwnd_path(hwnd, path, sizeof path);
	deliver(path, &quit);
	unlink(path);
}

static int post(int hwnd, int msg, int wparam, int lparam)
{
	struct wire_message m = {0, msg, wparam, lparam};
	char path[PATH_MAX];
	if (hwnd == HWND_BROADCAST) {
		char dir[PATH_MAX];
		struct dirent *e;
		DIR *d;
		msgwnd_dir(dir, sizeof dir);
		d = opendir(dir);
		if (!d)
			return 1;
		while ((e = readdir(d)) != NULL) {
			if (e->d_name[0] == '.')
				continue;
			snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
			deliver(path, &m);
		}
		closedir(d);
		return 1;
	}
	if (hwnd & 0x40000000) {
		msgwnd_path(hwnd, path, sizeof path);
		deliver(path, &m);
		return 1;
	}
	if (hwnd > 0 && msg == WM_CLOSE) {
		close_window((Window)hwnd);
		return 1;
	}
	return 0;
}

int SendMessage(int hwnd, int msg, int wparam, int lparam)
{
	post(hwnd, msg, wparam, lparam);
	return 0;
}

/* ---- storage ---- */

int GetDiskFreeSpaceEx(const char *dir, uint64_t *free_to_caller, uint64_t *total,
	uint64_t *total_free)
{
	char path[PATH_MAX];
	struct statvfs s;
	map_path(dir ? dir : "/", path, sizeof path);
	if (statvfs(path, &s) != 0)
		return 0;
	if (free_to_caller)
		*free_to_caller = (uint64_t)s.f_bavail * s.f_frsize;
	if (total)
		*total = (uint64_t)s.f_blocks * s.f_frsize;
	if (total_free)
		*total_free = (uint64_t)s.f_bfree * s.f_frsize;
	return 1;
}

/* ---- internet ---- */

/* True when the content server stand-in named by http_proxy takes a connection on loopback. */
int InternetCheckConnection(const char *url, int flags, int reserved)
{
	const char *proxy = getenv("http_proxy");
	char host[256];
	int port = 80, fd, ok;
	struct sockaddr_in a;
	struct pollfd p;
	const char *s;
	size_t n;

	if (!proxy || !*proxy)
		return 0;
	s = strstr(proxy, "://");
	s = s ? s + 3 : proxy;
	n = strcspn(s, ":/");
	if (n >= sizeof host)
		return 0;
	memcpy(host, s, n);
	host[n] = 0;
	if (s[n] == ':')
		port = atoi(s + n + 1);
	if (strcmp(host, "localhost") == 0)
		strcpy(host, "127.0.0.1");
	memset(&a, 0, sizeof a);
	a.sin_family = AF_INET;
	a.sin_port = htons(port);
	if (inet_pton(AF_INET, host, &a.sin_addr) != 1 || (ntohl(a.sin_addr.s_addr) >> 24) != 127)
		return 0;
	fd = socket(AF_INET, SOCK_STREAM | SOCK_NONBLOCK, 0);
	if (fd < 0)
		return 0;
	ok = connect(fd, (struct sockaddr *)&a, sizeof a) == 0;
	if (!ok && errno == EINPROGRESS) {
		int err = 0;
		socklen_t len = sizeof err;
		p.fd = fd;
		p.events = POLLOUT;
		ok = poll(&p, 1, 2000) == 1 && getsockopt(fd, SOL_SOCKET, SO_ERROR, &err, &len) == 0 && err == 0;
	}
	close(fd);
	return ok;
}

/* ---- plain successes ---- */

int DeviceIoControl(void *device, unsigned code, void *in, int in_size, void *out, int out_size,
	unsigned *returned, void *overlapped)
{
	return 1;
}

/* DISP_CHANGE_SUCCESSFUL */
int ChangeDisplaySettingsEx(const char *device, void *mode, void *hwnd, int flags, void *param)
{
	return 0;
}

int CeSetUserNotificationEx(void *notification, void *trigger, void *user_notification)
{
	return new_handle(H_OTHER);
}

intptr_t IcmpCreateFile(void)
{
	return new_handle(H_OTHER);
}

int IcmpCloseHandle(intptr_t h)
{
	return CloseHandle((int)h);
}

/* Nothing is sent; the reply is left as it came (status 0). */
int IcmpSendEcho(intptr_t h, int address, const char *data, short size, void *options,
	void *reply, int reply_size, int timeout)
{
	return 1;
}

int SetBrightness(int value)
{
	return 1;
}

int BitBlt(void *dest, int x, int y, int w, int h, void *src, int sx, int sy, unsigned rop)
{
	return 1;
}

intptr_t GetDC(intptr_t hwnd)
{
	return 1;
}
