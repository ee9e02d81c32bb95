/* A stand-in for the modem-control lines (DTR, RTS, CTS, DCD...) of a real serial port, for serial
 * lines made of a pseudo-terminal pair (socat). Mono's SerialPort.Open sets DTR/RTS through
 * TIOCMGET/TIOCMSET, which a pseudo-terminal refuses (ENOTTY), so the open fails. Preloaded into
 * the process (LD_PRELOAD), this lets those four calls succeed on such a line with every line low;
 * every other call, and every real serial port, is left as it is.
 * Build: gcc -shared -fPIC -o /tmp/pty_modem_lines.so pty_modem_lines.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...) {
  static int (*next)(int, unsigned long, ...);
  va_list ap;
  va_start(ap, request);
  void *arg = va_arg(ap, void *);
  va_end(ap);
  if (!next) next = (int (*)(int, unsigned long, ...)) dlsym(RTLD_NEXT, "ioctl");
  int result = next(fd, request, arg);
  if (result == -1 && errno == ENOTTY
      && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
    if (request == TIOCMGET) *(int *) arg = 0;
    return 0;
  }
  return result;
}
