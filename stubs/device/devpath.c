/*
 * Stands for the device's file system as native code sees it: the frame's OS opens device paths
 * such as \NAND_Disk\Bin\Icons\x.png. MONO_IOMAP=all maps them for managed file access only;
 * the drawing library (libgdiplus) opens image files itself with fopen. Started with
 * LD_PRELOAD=libdevice.so, this fopen maps a path that begins with a backslash to the same
 * path with slashes, where stubs/device/setup links the device's drives, and opens that.
 * device_path, the turning of backslashes, serves the rest of libdevice.so too.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef FILE *(*fopen_fn)(const char *, const char *);

/* Copies path into out (size bytes at most) with backslashes turned to slashes; returns its length. */
__attribute__((visibility("hidden"))) size_t device_path(const char *path, char *out, size_t size)
{
	size_t i;
	for (i = 0; path[i] != '\0' && i + 1 < size; i++)
		out[i] = path[i] == '\\' ? '/' : path[i];
	out[i] = '\0';
	return i;
}

/* The next library's fopen/fopen64, looked up on the first call. */
static fopen_fn real_fopen, real_fopen64;

static FILE *open_mapped(fopen_fn *real, const char *sym, const char *path, const char *mode)
{
	if (*real == NULL)
		*real = (fopen_fn)dlsym(RTLD_NEXT, sym);
	if (path == NULL || path[0] != '\\')
		return (*real)(path, mode);
	char *mapped = strdup(path);
	if (mapped == NULL)
		return NULL;
	device_path(mapped, mapped, strlen(mapped) + 1);
	FILE *f = (*real)(mapped, mode);
	free(mapped);
	return f;
}

FILE *fopen(const char *path, const char *mode) { return open_mapped(&real_fopen, "fopen", path, mode); }
FILE *fopen64(const char *path, const char *mode) { return open_mapped(&real_fopen64, "fopen64", path, mode); }
