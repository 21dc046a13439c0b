/*
 * Stand-in for the Windows kernel32.dll function SetThreadExecutionState, which ncnet
 * (031 Melvato.Net, NcBaseTransferByClientSide.StandbyCancel) calls on every client network step
 * to keep the machine from going to sleep during a transfer. Mono maps only a few kernel32
 * functions, so ncnet.dll.config points this one entry at this library.
 *
 * Like the Windows call it keeps the calling thread's execution-state flags and returns the
 * previous state: ES_CONTINUOUS makes the given flags stay in force for the thread, without it the
 * call only resets the idle timer once (nothing to keep here). Linux has no system idle timer that
 * this process could reset, so no other effect is produced.
 *
 * Built by Directory.Build.targets (NativeStub item of ncnet.csproj) into bin/ beside ncnet.dll, i.e.:
 *   gcc -shared -fPIC -O2 -o bin/libNcnetExecutionState.so stubs/kernel32/kernel32_stub.c
 */
#include <stdint.h>

#define ES_SYSTEM_REQUIRED   0x00000001u
#define ES_DISPLAY_REQUIRED  0x00000002u
#define ES_AWAYMODE_REQUIRED 0x00000040u
#define ES_CONTINUOUS        0x80000000u

static __thread uint32_t thread_state = ES_CONTINUOUS;

uint32_t SetThreadExecutionState(uint32_t esFlags)
{
    uint32_t previous = thread_state;
    if (esFlags & ES_CONTINUOUS) {
        thread_state = esFlags & (ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED | ES_AWAYMODE_REQUIRED);
    }
    return previous;
}
