/*
 * Stand-in for the Windows file system's path separator. The service names its files with
 * backslashes (root\MELNENIA.DOK\x), as Windows takes them; Mono on Linux does not. This
 * library, preloaded (LD_PRELOAD) into the Mono processes that run the service and its tests,
 * turns every backslash into a slash in the paths that Mono hands to the C library's file calls.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>

/* The path with slashes for backslashes, in buf when it has any, else the path itself. */
static const char *unix_path(const char *path, char *buf)
{
    if (path == NULL || strchr(path, '\\') == NULL || strlen(path) >= PATH_MAX)
        return path;
    for (int i = 0; ; i++) {
        buf[i] = path[i] == '\\' ? '/' : path[i];
        if (path[i] == '\0')
            return buf;
    }
}

#define REAL(name) static __typeof__(name) *real; if (!real) real = dlsym(RTLD_NEXT, #name)
#define WRAP1(ret, name, params, args) \
    ret name params { char b[PATH_MAX]; REAL(name); path = unix_path(path, b); return real args; }
#define WRAP2(ret, name, params, args) \
    ret name params { char b[PATH_MAX], b2[PATH_MAX]; REAL(name); \
        from = unix_path(from, b); to = unix_path(to, b2); return real args; }

int open(const char *path, int flags, ...)
{
    char b[PATH_MAX];
    mode_t mode = 0;
    REAL(open);
    if (flags & (O_CREAT | O_TMPFILE)) {
        va_list ap;
        va_start(ap, flags);
        mode = va_arg(ap, mode_t);
        va_end(ap);
    }
    return real(unix_path(path, b), flags, mode);
}

WRAP1(FILE *, fopen, (const char *path, const char *mode), (path, mode))
WRAP1(int, stat, (const char *path, struct stat *st), (path, st))
WRAP1(int, lstat, (const char *path, struct stat *st), (path, st))
WRAP1(int, statvfs, (const char *path, struct statvfs *st), (path, st))
WRAP1(int, access, (const char *path, int mode), (path, mode))
WRAP1(int, chdir, (const char *path), (path))
WRAP1(int, chmod, (const char *path, mode_t mode), (path, mode))

/* Mono sees a path with backslashes as one name, so Directory.CreateDirectory asks for it in one
 * call: its missing parents are made here first, as Windows would. */
int mkdir(const char *path, mode_t mode)
{
    char b[PATH_MAX];
    REAL(mkdir);
    const char *p = unix_path(path, b);
    if (p == b) {
        for (char *s = strchr(b + 1, '/'); s != NULL; s = strchr(s + 1, '/')) {
            *s = '\0';
            real(b, mode);
            *s = '/';
        }
    }
    return real(p, mode);
}
WRAP1(int, rmdir, (const char *path), (path))
WRAP1(int, unlink, (const char *path), (path))
WRAP1(DIR *, opendir, (const char *path), (path))
WRAP1(ssize_t, readlink, (const char *path, char *out, size_t size), (path, out, size))
WRAP1(char *, realpath, (const char *path, char *resolved), (path, resolved))
WRAP1(int, utime, (const char *path, const struct utimbuf *times), (path, times))
WRAP1(int, utimes, (const char *path, const struct timeval times[2]), (path, times))
WRAP2(int, rename, (const char *from, const char *to), (from, to))
WRAP2(int, link, (const char *from, const char *to), (from, to))
WRAP2(int, symlink, (const char *from, const char *to), (from, to))
