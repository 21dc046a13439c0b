/*
 * Loads a native library by name at runtime, looks up exported locale functions in it by name, and
 * calls them through delegates that marshal a caller-supplied StringBuilder as a wide-character
 * buffer. Each instance keeps its own module handle in bzProd, while the optional search directory
 * set by SetModulePath is static and shared by all instances. The expected order is SetModulePath
 * if needed, then LoadDllLibrary, then any of the UBZPD_ methods, then FreeDllLibrary. Each UBZPD_
 * method returns -92 if nothing is loaded and -91 if the export is missing; otherwise it returns
 * the native function's own value.
 */
namespace Melvato.Util.Misc;

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// DLL BZPROD.DLL関数 を利用するクラス
/// </summary>
/// <remarks>
/// 最初に UseBzProd クラスのインスタンスを生成 > BZROD.DLLをロード > BZPROD.DLLの関数を呼び出す > BZPROD.DLLの関数を開放 > BZPROD.DLLのライブラリの開放
/// </remarks>
public class UseBzProd {

    /// <summary>ロードしたDLLのハンドル</summary>
    protected nint bzProd;

    #region Define constant...
    // DLLのモジュール名
    private const string ProdModuleName = "BZPROD.DLL";
    /// <summary>
    /// Size value passed to the native function as its buffer length by three of the four wrapper
    /// methods; the caller's StringBuilder capacity is what actually backs that buffer.
    /// </summary>
    private const int localsize = 10;
    /// <summary>
    /// Static, so one SetModulePath call affects later loads in every instance; null or empty means
    /// no extra directory is tried.
    /// </summary>
    private static string? modulePath=null;
    #endregion

    #region SKERR_NOERR

    /// <summary>
    /// Of these codes, only -92 and -91 are returned by the wrapper methods, and only before any
    /// native call.
    /// </summary>
    private const int SKERR_NOERR = 0;
    /// <summary>初期処理失敗</summary>
    private const int SKERR_INITIALIZE = -10;
    /// <summary>3220,3023 DLL LOAD エラー</summary>
    private const int SKERR_NOTLOADDLLYET = -92;
    /// <summary>１４７４；プロセスアドレス(GetProcAddress)取得失敗</summary>
    private const int SKERR_PROCADDRESS = -91;
    /// <summary>ライブラリ(DLL)のロードエラー</summary>
    private const int SKERR_LOADDLL = -90;
    /// <summary>４２７，６；ＤＬＬ関数呼び出しエラー有り</summary>
    private const int SKERR_EXECUTE = -100;

    #endregion

    #region DLLImport...

    /// <summary>
    /// SetLastError keeps the Win32 error code available through Marshal.GetLastWin32Error after a
    /// failure; this class does not read it.
    /// </summary>
    [DllImport("Kernel32.dll", SetLastError = true)]
    protected static extern nint LoadLibrary(string fileName);

    [DllImport("Kernel32.dll", SetLastError = true)]
    protected static extern bool FreeLibrary(nint module);

    /// <summary>
    /// The export name is marshalled as an ANSI string, since no CharSet is given.
    /// </summary>
    [DllImport("Kernel32.dll", SetLastError = true)]
    protected static extern nint GetProcAddress(nint module, string procName);

    /// <summary>
    /// DLLを検索するモジュールパスを設定する
    /// </summary>
    /// <param name="path"></param>
    public static void SetModulePath(string path)
    {
        // Takes effect only on a later LoadDllLibrary that actually loads; an instance already
        // holding a handle keeps it.
        modulePath = path;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UseBzProd() {
        // DLLの初期化
        bzProd = IntPtr.Zero;
    }

    /// <summary>
    /// デストラクター
    /// </summary>
    ~UseBzProd() {
    }

    /// <summary>
    /// DLLライブラリをロードする
    /// </summary>
    /// <returns>true:成功、false:エラー</returns>
    public bool LoadDllLibrary() {
        // Passes the current time to the overload that does the loading.
        return LoadDllLibrary(DateTime.Now);
    }

    /// <summary>
    /// DLLライブラリをロードする
    /// </summary>
    /// <param name="date">DLLを取得した日</param>
    /// <returns>true:成功、false:エラー</returns>
    public bool LoadDllLibrary(DateTime date) {
        // DLLはすでにロードされているかをチェック
        if (bzProd != IntPtr.Zero) {
            // 既にDLLがロードされています。
            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "既にDLLがロードされています。");
            // A second call reuses the existing handle, so LoadLibrary is not called again for
            // this instance.
            return true;
        }

        if(!string.IsNullOrEmpty(modulePath))
        {
            // The directory is registered before the bare-name load below, so that load can find
            // the DLL there.
            InvokeWin32Native.SetDllDirectory(modulePath);
        }

        // A bare module name leaves the choice of file to the Windows DLL search order.
        bzProd = LoadLibrary(ProdModuleName);
        if (bzProd == IntPtr.Zero && !string.IsNullOrEmpty(modulePath))
        {
            // Second attempt with an explicit path built from modulePath, made only when the
            // bare-name load failed and a directory was set.
            bzProd = LoadLibrary(FileUtil.JoinPathName(modulePath, ProdModuleName));
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "modulePath={0}", modulePath);
        }

        // Reached with a zero handle only when every attempt above has failed; the handle stays
        // zero, so later calls see the library as not loaded.
        if (bzProd == IntPtr.Zero) {
            // ３０２３：ＤＬＬのロードに失敗しました。
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "DLLのロードに失敗しました。");
            return false;
        }

        return true;
    }

    /// <summary>
    /// DLLライブラリを解放する
    /// </summary>
    public void FreeDllLibrary() {
        if (bzProd == IntPtr.Zero) {
            // DLLはロードされていません。
            NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "DLLがロードされていません。");
            return;
        }
        // The return value of FreeLibrary is ignored; the handle is cleared in any case, so
        // LoadDllLibrary can load again afterwards.
        FreeLibrary(bzProd);
        bzProd = IntPtr.Zero;
    }

    /// <summary>
    ///OSのユーザーインターフェイスのロケールを取得
    /// </summary>
    /// <param name="strlocale">OSのユーザーインターフェイスのロケール名を格納</param>
    /// <returns>エラー番号</returns>
    public int UBZPD_GetOSLocale(StringBuilder strlocale) {
        int result = SKERR_EXECUTE;

        if (bzProd == IntPtr.Zero) {
             // DLLはロードされていません。
            NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "DLLがロードされていません。");
            return SKERR_NOTLOADDLLYET;
        }

        // The export is looked up again on every call rather than cached.
        IntPtr pProc = GetProcAddress(bzProd, "BZPD_GetOSLocale");
        if (pProc == IntPtr.Zero)
        {
            // DLLに関数が見つかりません。
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "DLLに関数が見つかりません。");
            return SKERR_PROCADDRESS;
        }

        // Wraps the raw function pointer in a delegate whose signature passes the StringBuilder as
        // an LPWStr buffer plus a UInt32 size.
        UBZPD_GetOSLocale_Delegate getOSLocale = (UBZPD_GetOSLocale_Delegate)Marshal.GetDelegateForFunctionPointer(
                    pProc, typeof(UBZPD_GetOSLocale_Delegate));

        // The native return value is passed straight back as this method's result, and the locale
        // text is left in strlocale.
        result = getOSLocale(strlocale, localsize);
        return result;
    }

    /// <summary>
    /// スレッドのユーザー ロケールを取得
    /// </summary>
    /// <param name="strlocale">スレッドのユーザー ロケール名を格納</param>
    /// <returns>エラー番号</returns>
    public int UBZPD_GetUserLocale(StringBuilder strlocale) {
        int result = SKERR_EXECUTE;

        if (bzProd == IntPtr.Zero) {
             // DLLはロードされていません。
            NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "DLLがロードされていません。");
            return SKERR_NOTLOADDLLYET;
        }

        // Same pattern as UBZPD_GetOSLocale, with only the export name and delegate type changed.
        IntPtr pProc = GetProcAddress(bzProd, "BZPD_GetUserLocale");
        if (pProc == IntPtr.Zero)
        {
            // DLLに関数が見つかりません。
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "DLLに関数が見つかりません。");
            return SKERR_PROCADDRESS;
        }

       UBZPD_GetUserLocale_Delegate getUserLocale = (UBZPD_GetUserLocale_Delegate)Marshal.GetDelegateForFunctionPointer(
                    pProc, typeof(UBZPD_GetUserLocale_Delegate));

        result = getUserLocale(strlocale, localsize);
        return result;
    }

    /// <summary>
    /// ユーザインターフェイスのロケール名を取得
    /// </summary>
    /// <param name="strlocale">ユーザインターフェイスのロケール名を格納</param>
    /// <returns>エラー番号</returns>
    public int UBZPD_GetUserUILocale(StringBuilder strlocale) {
        int result = SKERR_EXECUTE;

        if (bzProd == IntPtr.Zero) {
             // DLLはロードされていません。
            NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "DLLがロードされていません。");
            return SKERR_NOTLOADDLLYET;
        }

        // Same pattern, looking up the export for the UI locale name.
        IntPtr pProc = GetProcAddress(bzProd, "BZPD_GetUserUILocale");
        if (pProc == IntPtr.Zero)
        {
            // DLLに関数が見つかりません。
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "DLLに関数が見つかりません。");
            return SKERR_PROCADDRESS;
        }

        UBZPD_GetUserUILocale_Delegate getUserUILocale = (UBZPD_GetUserUILocale_Delegate)Marshal.GetDelegateForFunctionPointer(
                    pProc, typeof(UBZPD_GetUserUILocale_Delegate));

        result = getUserUILocale(strlocale, localsize);
        return result;
    }

    /// <summary>
    /// ロケール ID (LCID) を、再設定可能な形式で取得
    /// </summary>
    /// <param name="strlocale">ロケール ID を格納</param>
    /// <returns>エラー番号</returns>
    public int UBZPD_GetUserLCID(StringBuilder strlocale) {
        int result = SKERR_EXECUTE;

        if (bzProd == IntPtr.Zero) {
             // DLLはロードされていません。
            NcUtilLogger.Information(MethodBase.GetCurrentMethod(), "DLLがロードされていません。");
            return SKERR_NOTLOADDLLYET;
        }

        // Same pattern, looking up the export that writes the locale ID as text.
        IntPtr pProc = GetProcAddress(bzProd, "BZPD_GetUserLCID");
        if (pProc == IntPtr.Zero)
        {
            // DLLに関数が見つかりません。
            NcUtilLogger.Error(MethodBase.GetCurrentMethod(), "DLLに関数が見つかりません。");
            return SKERR_PROCADDRESS;
        }

        UBZPD_GetUserLCID_Delegate getUserLOCID = (UBZPD_GetUserLCID_Delegate)Marshal.GetDelegateForFunctionPointer(
                    pProc, typeof(UBZPD_GetUserLCID_Delegate));

        // This call passes 20 as the buffer size rather than localsize.
        result = getUserLOCID(strlocale, 20);
        return result;
    }

    /// <summary>
    ///OSのユーザーインターフェイスのロケールを取得
    /// </summary>
    /// <param name="strlocale">OSのユーザーインターフェイスのロケール名を格納</param>
    /// <returns>エラー番号</returns>
    private delegate int UBZPD_GetOSLocale_Delegate(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strLocale,
            UInt32 size);

    /// <summary>
    /// スレッドのユーザー ロケールを取得
    /// </summary>
    /// <param name="strlocale">スレッドのユーザー ロケール名を格納</param>
    /// <returns>エラー番号</returns>
    private delegate int UBZPD_GetUserLocale_Delegate(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strLocale,
            UInt32 size);

    /// <summary>
    /// ユーザインターフェイスのロケール名を取得
    /// </summary>
    /// <param name="strlocale">ユーザインターフェイスのロケール名を格納</param>
    /// <returns>エラー番号</returns>
    private delegate int UBZPD_GetUserUILocale_Delegate(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strLocale,
            UInt32 size);

    /// <summary>
    /// ロケール ID (LCID) を、再設定可能な形式で取得
    /// </summary>
    /// <param name="strlocale">ロケール ID を格納</param>
    /// <returns>エラー番号</returns>
    private delegate int UBZPD_GetUserLCID_Delegate(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder strLocale,
            UInt32 size);
  #endregion
}
