/*
 * Stand-in for the Windows kernel32.dll function WTSGetActiveConsoleSessionId, which 012
 * (SecurityCheck.Common, DesktopUtil.GetActiveConsoleSessionId) calls to find the session attached
 * to the physical console. A host without Windows has no Terminal Services sessions, so, as Windows
 * does when no session is attached to the console, it answers 0xFFFFFFFF; DesktopUtil maps that to
 * "none" and the code goes on with its other way of finding the active session.
 *
 * Built by Directory.Build.targets (NativeStub item of the 012 project) into bin/, i.e.:
 *   gcc -shared -fPIC -O2 -o bin/libMelvatoConsoleSession.so stubs/kernel32/console_session.c
 */
#include <stdint.h>

uint32_t WTSGetActiveConsoleSessionId(void)
{
    return 0xFFFFFFFFu;
}
