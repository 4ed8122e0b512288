/*
 * A stand-in for the modem control lines (DTR, RTS, CTS...) of a real serial port, for the
 * simulated serial module (SimulatedSerialModule.cs). The module sits on a pseudo-terminal, and a
 * pseudo-terminal has no modem lines: the ioctls that read or set them fail with ENOTTY, which
 * makes Mono's SerialPort.Open throw. Preloaded into the process that opens the port
 * (LD_PRELOAD), this lets those ioctls succeed on a terminal that lacks the lines, setting nothing
 * and reading all lines low. Every other call is passed on unchanged.
 *
 * Built by tests/run.sh: gcc -shared -fPIC -o PtyModemLines.so PtyModemLines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!next)
        next = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = next(fd, request, arg);
    if (result == -1 && errno == ENOTTY && isatty(fd))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
            return 0;
        }
        if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
            return 0;
    }
    return result;
}
