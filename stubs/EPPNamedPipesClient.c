/* Stand-in for the service's EPPNamedPipesClient.dll (built as libEPPNamedPipesClient.so): the
 * named pipes as Unix-domain sockets, one per pipe name, in the folder of the setting SIE_PIPE_DIR
 * (default: sie-pipes in the temporary folder), and the run of the trusted-device tool. */
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/un.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef int (*ProcessMessage)(const char *message, void **reply, int *replyBytes, void *param);
typedef void (*ProcessReply)(const char *chunk, int charCount, void *param);

static struct sockaddr_un address(const char *name)
{
    struct sockaddr_un addr = { .sun_family = AF_UNIX };
    const char *dir = getenv("SIE_PIPE_DIR");
    char fallback[256];
    if (!dir || !*dir) {
        const char *tmp = getenv("TMPDIR");
        snprintf(fallback, sizeof fallback, "%s/sie-pipes", tmp && *tmp ? tmp : "/tmp");
        dir = fallback;
    }
    mkdir(dir, 0700);
    snprintf(addr.sun_path, sizeof addr.sun_path, "%s/%s", dir, name);
    return addr;
}

/* Reads until the other side stops writing; the text comes back NUL-terminated. */
static char *read_all(int fd, int *length)
{
    int size = 4096, used = 0, n;
    char *text = malloc(size + 1);
    while ((n = read(fd, text + used, size - used)) > 0 || (n < 0 && errno == EINTR)) {
        if (n > 0 && (used += n) == size)
            text = realloc(text, (size *= 2) + 1);
    }
    text[used] = 0;
    *length = used;
    return text;
}

static void write_all(int fd, const char *data, int length)
{
    int n;
    while (length > 0 && ((n = write(fd, data, length)) > 0 || errno == EINTR))
        if (n > 0) {
            data += n;
            length -= n;
        }
}

static int server = -1;
static struct sockaddr_un serverAddress;
static ProcessMessage serverCallback;
static void *serverParam;

static void *serve(void *unused)
{
    int fd, client;
    while ((fd = server) >= 0 && (client = accept(fd, NULL, NULL)) >= 0) {
        int length;
        char *request = read_all(client, &length);
        void *reply = NULL;
        int replyBytes = 0;
        serverCallback(request, &reply, &replyBytes, serverParam);
        if (reply && replyBytes > 0)
            write_all(client, reply, replyBytes);
        free(reply);
        free(request);
        close(client);
    }
    return unused;
}

int SieStartPipeServer(const char *pipeName, ProcessMessage callback, void *param)
{
    pthread_t thread;
    if (server >= 0)
        return -1;
    serverAddress = address(pipeName);
    unlink(serverAddress.sun_path);
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0 || bind(fd, (struct sockaddr *)&serverAddress, sizeof serverAddress) < 0 || listen(fd, 16) < 0) {
        if (fd >= 0)
            close(fd);
        return -1;
    }
    serverCallback = callback;
    serverParam = param;
    server = fd;
    if (pthread_create(&thread, NULL, serve, NULL) != 0) {
        server = -1;
        close(fd);
        return -1;
    }
    pthread_detach(thread);
    return 0;
}

int SieStopPipeServer(void)
{
    int fd = server;
    if (fd < 0)
        return -1;
    server = -1;
    shutdown(fd, SHUT_RDWR);
    close(fd);
    unlink(serverAddress.sun_path);
    return 0;
}

int SieSendPipeRequest(const char *serverType, const char *request, ProcessReply callback, void *param)
{
    struct sockaddr_un addr = address(serverType);
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0)
        return -1;
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) < 0) {
        close(fd);
        return -1;
    }
    write_all(fd, request, strlen(request));
    shutdown(fd, SHUT_WR);
    int length;
    char *reply = read_all(fd, &length);
    close(fd);
    if (length > 0)
        callback(reply, length, param);
    free(reply);
    return 0;
}

/* The exit code of the command line, or 0 when it cannot run or does not end in time. */
unsigned int RunTrustedProcessAndWaitForExitCode(const char *commandLine, unsigned int timeOutMilliseconds)
{
    int status;
    pid_t child = fork();
    if (child < 0)
        return 0;
    if (child == 0) {
        execl("/bin/sh", "sh", "-c", commandLine, (char *)NULL);
        _exit(127);
    }
    for (unsigned int waited = 0; waitpid(child, &status, WNOHANG) == 0; waited += 50) {
        if (waited >= timeOutMilliseconds) {
            kill(child, SIGKILL);
            waitpid(child, &status, 0);
            return 0;
        }
        nanosleep(&(struct timespec){ 0, 50 * 1000000 }, NULL);
    }
    if (!WIFEXITED(status) || WEXITSTATUS(status) == 126 || WEXITSTATUS(status) == 127)
        return 0;
    return WEXITSTATUS(status);
}
