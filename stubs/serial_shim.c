/*
 * Serial-line shim, preloaded with LD_PRELOAD. A pseudo-terminal has no modem-control lines, so
 * the TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC ioctls that System.IO.Ports makes (it reads and
 * sets RTS) fail on it. Where the real call fails, this answers them from line bits kept in
 * memory for each descriptor; every other call passes through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FD 4096

static int line_bits[MAX_FD];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    int ret = real_ioctl(fd, request, arg);
    int modem = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
    if (ret == 0 || !modem || fd < 0 || fd >= MAX_FD || !arg)
        return ret;

    int *bits = arg;
    if (request == TIOCMGET) *bits = line_bits[fd];
    else if (request == TIOCMSET) line_bits[fd] = *bits;
    else if (request == TIOCMBIS) line_bits[fd] |= *bits;
    else line_bits[fd] &= ~*bits;
    return 0;
}
