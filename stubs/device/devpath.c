/*
 * Stands for the device's file system as native code sees it: the frame's OS opens device paths
 * such as \NAND_Disk\Bin\Icons\x.png. MONO_IOMAP=all maps them for managed file access only;
 * the drawing library (libgdiplus) opens image files itself with fopen. Started with
 * LD_PRELOAD=libdevice.so, this fopen maps a path that begins with a backslash to the same
 * path with slashes, where stubs/device/setup links the device's drives, and opens that.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static FILE *open_mapped(const char *sym, const char *path, const char *mode)
{
	FILE *(*real)(const char *, const char *) = (FILE *(*)(const char *, const char *))dlsym(RTLD_NEXT, sym);
	if (path == NULL || path[0] != '\\')
		return real(path, mode);
	char *mapped = strdup(path);
	if (mapped == NULL)
		return NULL;
	for (char *c = mapped; *c; c++)
		if (*c == '\\')
			*c = '/';
	FILE *f = real(mapped, mode);
	free(mapped);
	return f;
}

FILE *fopen(const char *path, const char *mode) { return open_mapped("fopen", path, mode); }
FILE *fopen64(const char *path, const char *mode) { return open_mapped("fopen64", path, mode); }
