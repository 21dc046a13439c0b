/*
 * Stand-in for the Windows advapi32.dll service functions SetServiceStatus and
 * RegisterServiceCtrlHandlerEx, which Melvato.Common (028 NbServiceProgram) calls from OnStart,
 * OnStop and OnShutdown, also when a service program runs as a console program with -exe.
 * Mono has no service control manager and maps no advapi32 function, so
 * Melvato.Common.dll.config points these two entries at this library.
 *
 * As on Windows for a process that no service control manager started:
 *  - RegisterServiceCtrlHandlerEx registers nothing and returns NULL
 *    (ERROR_FAILED_SERVICE_CONTROLLER_CONNECT); no control will ever be dispatched.
 *  - SetServiceStatus fails with ERROR_INVALID_HANDLE for a NULL handle (the -exe case);
 *    for any other handle it checks the state value and keeps the last status reported.
 *
 * Build (into bin/ beside Melvato.Common.dll):
 *   gcc -shared -fPIC -O2 -o bin/libMelvatoServiceControl.so stubs/ServiceControl/service_stub.c
 */
#include <errno.h>
#include <stdint.h>
#include <stddef.h>
#include <pthread.h>

#define ERROR_INVALID_HANDLE                     6
#define ERROR_INVALID_DATA                       13
#define ERROR_FAILED_SERVICE_CONTROLLER_CONNECT  1063

typedef struct {
    int32_t serviceType;
    int32_t currentState;
    int32_t controlsAccepted;
    int32_t win32ExitCode;
    int32_t serviceSpecificExitCode;
    int32_t checkPoint;
    int32_t waitHint;
} SERVICE_STATUS;

typedef uint32_t (*HANDLER_FUNCTION_EX)(uint32_t control, uint32_t eventType, void *eventData, void *context);

static pthread_mutex_t status_lock = PTHREAD_MUTEX_INITIALIZER;
static SERVICE_STATUS last_status;

/* The caller's SetLastError=true reads errno through Mono's marshalling of the last error. */
static void set_last_error(int code)
{
    errno = code;
}

void *RegisterServiceCtrlHandlerEx(const char *serviceName, HANDLER_FUNCTION_EX handler, void *context)
{
    (void)serviceName;
    (void)handler;
    (void)context;
    set_last_error(ERROR_FAILED_SERVICE_CONTROLLER_CONNECT);
    return NULL;
}

int32_t SetServiceStatus(void *serviceStatusHandle, SERVICE_STATUS *status)
{
    if (serviceStatusHandle == NULL) {
        set_last_error(ERROR_INVALID_HANDLE);
        return 0;
    }
    /* SERVICE_STOPPED (1) .. SERVICE_PAUSED (7) */
    if (status == NULL || status->currentState < 1 || status->currentState > 7) {
        set_last_error(ERROR_INVALID_DATA);
        return 0;
    }
    pthread_mutex_lock(&status_lock);
    last_status = *status;
    pthread_mutex_unlock(&status_lock);
    return 1;
}
