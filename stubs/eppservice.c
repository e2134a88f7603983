/* Stand-in for the client's service and for the product's other programs, built on the stand-in
 * pipes and user32 libraries of this folder.
 *   eppservice serve DATAFOLDER   answers the notifier's requests on the pipe "service" from the
 *                                 files systeminfo.txt, devices.txt and passwords.txt of DATAFOLDER
 *                                 and records them in DATAFOLDER/records.log
 *   eppservice send MESSAGE       sends one notification to the notifier, as the service does
 *   eppservice broadcast NAME     posts the registered window message NAME to every window */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

int SieStartPipeServer(const char *pipeName, void *callback, void *param);
int SieSendPipeRequest(const char *serverType, const char *request, void *callback, void *param);
unsigned int RegisterWindowMessage(const char *name);
int PostMessage(int hWnd, unsigned int msg, long wParam, long lParam);

static const char *folder;

static char *read_file(const char *name)
{
    char path[1024];
    snprintf(path, sizeof path, "%s/%s", folder, name);
    FILE *file = fopen(path, "rb");
    if (!file)
        return strdup("ERROR: no data");
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    rewind(file);
    char *text = calloc(size + 1, 1);
    size = fread(text, 1, size, file);
    fclose(file);
    return text;
}

static void record(const char *what)
{
    char path[1024];
    snprintf(path, sizeof path, "%s/records.log", folder);
    FILE *file = fopen(path, "a");
    if (file) {
        fprintf(file, "%s\n", what);
        fclose(file);
    }
}

/* True when passwords.txt holds the line "<device code>\t<password>". */
static int password_issued(const char *password, const char *deviceCode)
{
    char *passwords = read_file("passwords.txt"), *line, *rest = passwords;
    int found = 0;
    while (!found && (line = strsep(&rest, "\n")) != NULL) {
        char *tab = strchr(line, '\t');
        if (tab && (size_t)(tab - line) == strlen(deviceCode) && strncmp(line, deviceCode, tab - line) == 0)
            found = strcmp(tab + 1, password) == 0;
    }
    free(passwords);
    return found;
}

static int answer(const char *request, void **reply, int *replyBytes, void *param)
{
    char *text;
    printf("request: %s\n", request);
    fflush(stdout);
    if (strcmp(request, "GET:SYSTEMINFO") == 0)
        text = read_file("systeminfo.txt");
    else if (strcmp(request, "GET:LISTALL") == 0)
        text = read_file("devices.txt");
    else if (strncmp(request, "PUT:OTP:", 8) == 0) {
        /* PUT:OTP:<password>:<device code>:<rest of the device's details> */
        char *fields = strdup(request + 8), *rest = fields;
        char *password = strsep(&rest, ":"), *deviceCode = rest ? strsep(&rest, ":") : "";
        if (password_issued(password, deviceCode)) {
            record(request);
            text = strdup("OK");
        } else
            text = strdup("ERROR: the password is not valid for this device");
        free(fields);
    } else if (strncmp(request, "PUT:NOTIFIER_START:", 19) == 0 || strncmp(request, "PUT:TRUSTED:", 12) == 0) {
        record(request);
        text = strdup("OK");
    } else
        text = strdup("ERROR: unknown request");
    *reply = text;
    *replyBytes = strlen(text);
    return 0;
}

static void print_reply(const char *chunk, int charCount, void *param)
{
    printf("%s\n", chunk);
}

int main(int argc, char **argv)
{
    if (argc == 3 && strcmp(argv[1], "serve") == 0) {
        folder = argv[2];
        if (SieStartPipeServer("service", answer, NULL) != 0) {
            fprintf(stderr, "eppservice: cannot listen on the pipe \"service\"\n");
            return 1;
        }
        printf("eppservice: serving %s\n", folder);
        fflush(stdout);
        for (;;)
            pause();
    }
    if (argc == 3 && strcmp(argv[1], "send") == 0) {
        if (SieSendPipeRequest("notifier", argv[2], print_reply, NULL) != 0) {
            fprintf(stderr, "eppservice: the notifier is not listening\n");
            return 1;
        }
        return 0;
    }
    if (argc == 3 && strcmp(argv[1], "broadcast") == 0) {
        unsigned int message = RegisterWindowMessage(argv[2]);
        if (!message || !PostMessage(0xFFFF, message, 0, 0)) {
            fprintf(stderr, "eppservice: no display to broadcast on\n");
            return 1;
        }
        return 0;
    }
    fprintf(stderr, "usage: eppservice serve DATAFOLDER | send MESSAGE | broadcast NAME\n");
    return 2;
}
