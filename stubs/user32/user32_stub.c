/*
 * Stand-in for the Windows user32.dll, uxtheme.dll and shlwapi.dll functions that Melvato.Gui (029)
 * calls through P/Invoke: window activation (NgMessageDialog, WindowControl), WM_SETREDRAW / cue
 * banner / progress-bar messages (GuiUtil, NgTextBox, NgProgressBar, NgTreeView), system menu
 * (NgForm), cursors (CursorControl), SetWindowTheme and SHAutoComplete. Melvato.Gui.dll.config
 * maps those DLL names to this library under Mono.
 *
 * Under Mono, WinForms windows are not Win32 windows: their handles belong to Mono's own window
 * driver, which this library cannot reach. Each function therefore answers what is true for this
 * process and otherwise reports that it did nothing, the way the Windows function reports a
 * failure: window-changing calls return FALSE/NULL/0, queries about unknown windows return
 * NULL/0, HRESULT functions return E_NOTIMPL. GetWindowThreadProcessId answers with this process
 * and the calling thread, since every window handle the code passes is one of this process.
 *
 * Built beside Melvato.Gui.dll in bin/ by the NativeStub item of Melvato.Gui.csproj, i.e.
 *   gcc -shared -fPIC -O2 -o bin/libMelvatoGuiUser32.so stubs/user32/user32_stub.c
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stddef.h>
#include <unistd.h>
#include <sys/syscall.h>

typedef int BOOL;
typedef void *HANDLE;
typedef intptr_t LRESULT;
#define FALSE 0
#define E_NOTIMPL ((int32_t)0x80004001)

/* --- windows: position, order, activation --- */
uint32_t GetWindowThreadProcessId(HANDLE hWnd, uint32_t *lpdwProcessId)
{
    if (hWnd == NULL) {
        return 0;                       /* no window: no thread, as on Windows */
    }
    if (lpdwProcessId != NULL) {
        *lpdwProcessId = (uint32_t)getpid();
    }
    return (uint32_t)syscall(SYS_gettid);
}
HANDLE GetForegroundWindow(void) { return NULL; }   /* no Win32 foreground window exists */
HANDLE GetDesktopWindow(void) { return NULL; }
HANDLE FindWindowEx(HANDLE parent, HANDLE after, const void *cls, const void *title) { return NULL; }
BOOL AttachThreadInput(uint32_t idAttach, uint32_t idAttachTo, BOOL fAttach) { return FALSE; }
BOOL SetForegroundWindow(HANDLE hWnd) { return FALSE; }
BOOL BringWindowToTop(HANDLE hWnd) { return FALSE; }
BOOL SetWindowPos(HANDLE hWnd, HANDLE after, int x, int y, int cx, int cy, uint32_t flags) { return FALSE; }
BOOL ShowWindow(HANDLE hWnd, int nCmdShow) { return FALSE; }
BOOL ShowWindowAsync(HANDLE hWnd, int nCmdShow) { return FALSE; }
BOOL IsIconic(HANDLE hWnd) { return FALSE; }
BOOL IsWindowVisible(HANDLE hWnd) { return FALSE; }
HANDLE SetParent(HANDLE child, HANDLE newParent) { return NULL; }
int32_t GetWindowLong(HANDLE hWnd, int index) { return 0; }
uint16_t CascadeWindows(HANDLE parent, int how, const void *rect, uint32_t kids, HANDLE *list) { return 0; }
uint16_t TileWindows(HANDLE parent, int how, const void *rect, uint32_t kids, HANDLE *list) { return 0; }

/* --- messages: no Win32 window receives them --- */
LRESULT SendMessage(HANDLE hWnd, uint32_t msg, uintptr_t wParam, intptr_t lParam) { return 0; }

/* --- system menu --- */
HANDLE GetSystemMenu(HANDLE hWnd, BOOL revert) { return NULL; }
BOOL RemoveMenu(HANDLE hMenu, uint32_t position, uint32_t flags) { return FALSE; }

/* --- cursors: no Win32 cursor handles --- */
HANDLE LoadCursor(HANDLE hInstance, intptr_t name) { return NULL; }
HANDLE LoadCursorFromFile(const void *fileName) { return NULL; }
HANDLE SetCursor(HANDLE hCursor) { return NULL; }
BOOL SetSystemCursor(HANDLE hCursor, uint32_t id) { return FALSE; }
BOOL DestroyIcon(HANDLE hIcon) { return FALSE; }

/* --- uxtheme / shlwapi --- */
int32_t SetWindowTheme(HANDLE hWnd, const void *subAppName, const void *subIdList) { return E_NOTIMPL; }
int32_t SHAutoComplete(HANDLE hWnd, uint32_t flags) { return E_NOTIMPL; }
