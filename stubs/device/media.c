/*
 * Stand-in for the PXA board's platform library (PXAPlatform.dll), which FenvaNix's MyConstants
 * calls: the media engine (play, pause, stop, state, duration, position, playback error, video
 * window), the backlight, the power switch and the process lookup; and coredll's PlaySound.
 *
 * Nothing is decoded and nothing is heard. The engine keeps the state a real one would show:
 * a played file runs for its length and then stops by itself. The length of a .wav file is
 * read from its RIFF header (data bytes / bytes per second); any other file is taken to be
 * coded at 128 kbit/s, so its length is its size / 16000 bytes per second.
 *
 * Paths come as the device writes them (\USER_Disk\a.mp3); backslashes become slashes, which
 * reaches the drives laid out at the machine's root.
 */
#include <ctype.h>
#include <dirent.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

/* States, as PlayList.PlaybackStatus numbers them */
#define PLAY_INIT 0
#define PLAY_STOP 1
#define PLAY_PAUSE 2
#define PLAY_RUNNING 3

#define SND_FILENAME 0x00020000

static pthread_mutex_t media_lock = PTHREAD_MUTEX_INITIALIZER;
static int media_state = PLAY_STOP;
static int media_error = 0;
static long media_duration = 0;   /* ms */
static long media_position = 0;   /* ms played before the last start or resume */
static long media_started = 0;    /* clock (ms) of the last start or resume */

static int power_off = 0;

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

/* devpath.c: backslashes turned to slashes */
__attribute__((visibility("hidden"))) size_t device_path(const char *path, char *out, size_t size);

static unsigned long le32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((unsigned long)p[3] << 24);
}

/* Length in ms of an opened file, -1 when a .wav file has no readable header */
static long clip_length(FILE *f, const char *name)
{
    const char *dot = strrchr(name, '.');
    unsigned char head[12], chunk[8], fmt[16];
    unsigned long rate = 0, size;
    long bytes;

    if (dot != NULL && strcasecmp(dot, ".wav") == 0) {
        if (fread(head, 1, 12, f) != 12 || memcmp(head, "RIFF", 4) != 0 || memcmp(head + 8, "WAVE", 4) != 0)
            return -1;
        while (fread(chunk, 1, 8, f) == 8) {
            size = le32(chunk + 4);
            if (memcmp(chunk, "fmt ", 4) == 0) {
                if (size < 16 || fread(fmt, 1, 16, f) != 16)
                    return -1;
                rate = le32(fmt + 8);
                size -= 16;
            } else if (memcmp(chunk, "data", 4) == 0) {
                return rate == 0 ? -1 : (long)(size * 1000.0 / rate);
            }
            if (fseek(f, (long)(size + (size & 1)), SEEK_CUR) != 0)
                return -1;
        }
        return -1;
    }
    fseek(f, 0, SEEK_END);
    bytes = ftell(f);
    return bytes < 0 ? -1 : bytes / 16;
}

/* Ends a running file whose time is up; call with the lock held */
static void media_update(void)
{
    if (media_state == PLAY_RUNNING && media_position + (now_ms() - media_started) >= media_duration) {
        media_position = media_duration;
        media_state = PLAY_STOP;
    }
}

int MediaInitCom(void)
{
    return 0;
}

int MediaReleaseCom(void)
{
    pthread_mutex_lock(&media_lock);
    media_state = PLAY_STOP;
    pthread_mutex_unlock(&media_lock);
    return 0;
}

int MediaPlay(const char *path)
{
    char name[4096];
    FILE *f;
    long length = -1;

    if (path == NULL)
        return -1;
    device_path(path, name, sizeof name);
    f = fopen(name, "rb");
    if (f != NULL) {
        length = clip_length(f, name);
        fclose(f);
    }
    pthread_mutex_lock(&media_lock);
    media_position = 0;
    if (length < 0) {
        media_error = 1;
        media_duration = 0;
        media_state = PLAY_STOP;
    } else {
        media_error = 0;
        media_duration = length;
        media_started = now_ms();
        media_state = PLAY_RUNNING;
    }
    pthread_mutex_unlock(&media_lock);
    return length < 0 ? -1 : 0;
}

int MediaStop(void)
{
    pthread_mutex_lock(&media_lock);
    media_state = PLAY_STOP;
    media_position = 0;
    pthread_mutex_unlock(&media_lock);
    return 0;
}

/* Pauses a running file, resumes a paused one */
int MediaPause(void)
{
    pthread_mutex_lock(&media_lock);
    media_update();
    if (media_state == PLAY_RUNNING) {
        media_position += now_ms() - media_started;
        media_state = PLAY_PAUSE;
    } else if (media_state == PLAY_PAUSE) {
        media_started = now_ms();
        media_state = PLAY_RUNNING;
    }
    pthread_mutex_unlock(&media_lock);
    return 0;
}

int MediaIsPlaying(void)
{
    int state;
    pthread_mutex_lock(&media_lock);
    media_update();
    state = media_state;
    pthread_mutex_unlock(&media_lock);
    return state;
}

int MediaPlaybackError(void)
{
    return media_error;
}

int MediaGetDuration(void)
{
    return (int)media_duration;
}

int MediaGetCurrentPosition(void)
{
    long position;
    pthread_mutex_lock(&media_lock);
    media_update();
    position = media_position;
    if (media_state == PLAY_RUNNING)
        position += now_ms() - media_started;
    pthread_mutex_unlock(&media_lock);
    return (int)position;
}

int MediaSetVideoParam(void *hwnd, int x, int y, int width, int height, int repeat)
{
    return 0;
}

int SetBackLight(int on)
{
    return 0;
}

int IsPowerOff(void)
{
    return power_off;
}

int SetPowerOff(int off)
{
    power_off = off != 0;
    return 0;
}

/* Switches the frame off or back on */
int PowerOnOff(void)
{
    power_off = !power_off;
    return 0;
}

static const char *base_name(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash == NULL ? path : slash + 1;
}

/* 0 when a process runs the named program (also a .NET program run by mono), else -1 */
int FindProcess(const char *name)
{
    char wanted[4096], file[300], cmd[4096];
    const char *wanted_base;
    DIR *proc;
    struct dirent *entry;
    FILE *f;
    size_t n, at;
    int found = -1, arg;

    if (name == NULL)
        return -1;
    device_path(name, wanted, sizeof wanted);
    wanted_base = base_name(wanted);
    proc = opendir("/proc");
    if (proc == NULL)
        return -1;
    while (found != 0 && (entry = readdir(proc)) != NULL) {
        if (!isdigit((unsigned char)entry->d_name[0]))
            continue;
        snprintf(file, sizeof file, "/proc/%s/cmdline", entry->d_name);
        f = fopen(file, "rb");
        if (f == NULL)
            continue;
        n = fread(cmd, 1, sizeof cmd - 1, f);
        fclose(f);
        cmd[n] = '\0';
        /* the program, or for mono the first argument that is not an option: the assembly */
        for (at = 0, arg = 0; at < n && found != 0; at += strlen(cmd + at) + 1, arg++) {
            if (arg > 0 && cmd[at] == '-')
                continue;
            device_path(cmd + at, cmd + at, strlen(cmd + at) + 1);
            if (strcasecmp(base_name(cmd + at), wanted_base) == 0)
                found = 0;
            if (arg > 0 || strncmp(base_name(cmd + at), "mono", 4) != 0)
                break;
        }
    }
    closedir(proc);
    return found;
}

/* coredll PlaySound: a sound file plays (unheard) when it can be opened */
int PlaySound(const char *sound, void *module, unsigned int flags)
{
    char name[4096];
    FILE *f;

    if (sound == NULL || (flags & SND_FILENAME) == 0)
        return 0;
    device_path(sound, name, sizeof name);
    f = fopen(name, "rb");
    if (f == NULL)
        return 0;
    fclose(f);
    return 1;
}
