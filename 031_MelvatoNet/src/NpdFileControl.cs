/*
 * Serves remote file-system requests for one process code: Dispatch picks a handler by the
 * request's order code, and each handler returns an NcResponse holding a success flag and a
 * message, and sometimes a number or data. Every handler that changes the disk follows the same
 * path. It rejects a request with no payload, casts the payload to a string or a string pair, and
 * expands macros. It checks the expanded paths with NcFileTransferCheckUtil.ValidPath and tests
 * what already exists on disk. It then calls FileUtil, turning an NcFileOperationException into a
 * failed response. CanRun gates the whole class, and the class declares no fields of its own
 * beyond what the base constructor takes.
 */
using Melvato.Common;
using Melvato.Util;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melvato.Net
{
  /// <summary>
  /// ファイル操作プロセスディスパッチャークラスです。
  /// </summary>
  class NpdFileControl : NcBaseProcessDispatcher
  {
    /// <summary>
    /// 新しいインスタンスを初期化します。
    /// </summary>
    public NpdFileControl(NcCommunicationServer srv) : base(srv)
    {
    }

    /// <summary>
    /// プロセスコードを返します。
    /// </summary>
    public override int GetProcessCode()
    {
      // Fixed value that does not depend on the request; every order code below is handled under
      // it.
      return 22;
    }

    /// <summary>
    /// 指定した接続相手に対して本処理が実行可能かを返します。
    /// </summary>
    public override bool CanRun(NcConnectedPartner ncp)
    {
      // Both conditions must hold: the server-wide switch for remote file control and the
      // partner's authentication. If either is false, CanRun reports that this dispatcher cannot
      // run for the partner.
      return CommunicationServer.IsRemoteOperationOfFileControl && ncp.IsAuthentication;
    }

    /// <summary>
    /// 要求をした<code>NcRequest</code>オブジェクトより処理結果の<code>NcResponse</code>オブジェクトを返します。
    /// </summary>
    public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
    {
      // Several codes share one handler and differ only in a flag. 5021 and 5022 differ in isDeep.
      // 5091 and 5093 differ in isSubordinate. 5042 and 5043 both create the destination's parent
      // and differ only in whether an existing target file blocks the copy.
      switch (req.OrderCode)
      {
        case 5011:
          return GetLeafs(ncp, req);
        case 5010:
          return GetDrivers(ncp, req);

        case 5012:
          return ExistDirectory(ncp, req);
        case 5013:
          return ExistFile(ncp, req);
        case 5014:
          return ExistUpdateRemoteFile(ncp, req);
        case 5021:
          return CreateDirectory(ncp, req, false);
        case 5022:
          return CreateDirectory(ncp, req, true);
        case 5091:
          return DeleteDirectory(ncp, req, false);
        case 5093:
          return DeleteDirectory(ncp, req, true);
        case 5092:
          return DeleteFile(ncp, req);
        case 5031:
          return MoveDirectory(ncp, req);
        case 5032:
          return MoveFile(ncp, req);
        case 5033:
          return RenameDirectory(ncp, req);
        case 5034:
          return RenameFile(ncp, req);
        case 5041:
          return CopyDirectory(ncp, req);
        case 5042:
          return CopyFile(ncp, req, true, false);
        case 5043:
          return CopyFile(ncp, req, true, true);
        default:
          // An unknown order code throws instead of returning a failed NcResponse, so the caller's
          // exception handling decides what the client receives.
          throw new NcRequestDataException(NcMessage.GetMessage("NNW-1013", req.OrderCode));
      }
    }

    /// <summary>
    /// ドライブの一覧を返します。
    /// </summary>
    private NcResponse GetDrivers(NcConnectedPartner ncp, NcRequest req)
    {
      // The current method is captured once and passed to every trace and log call in the handler
      // as its source.
      MethodBase md = MethodBase.GetCurrentMethod();
      NetUtil.Trace(md, ncp, "GetDrivers");

      // DriveInfo.GetDrives lists every logical drive, including ones that are not ready, such as
      // an empty removable drive; the loop wraps each one without filtering.
      DriveInfo[] devs = DriveInfo.GetDrives();

      List<NcDriveData> list = new List<NcDriveData>();
      foreach (DriveInfo dev in devs)
      {
        list.Add(new NcDriveData(dev));
      }

      NetUtil.Trace(md, ncp, "GetDrivers(): 結果={0}ドライブ, 依頼者={1}({2})", list.Count, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      return new NcResponse(new NcDriveDataList(list));
    }

    /// <summary>
    /// ディレクトリの有無を確認し返します。
    /// </summary>
    private NcResponse ExistDirectory(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      // A missing payload fails before the cast. The cast itself throws InvalidCastException if
      // the payload is not an NcStringData.
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1014"));
      string dir = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      NetUtil.Trace(md, ncp, "ExistDirectory(): {0}, 依頼者={1}({2})", dir, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      // The numeric result encodes three outcomes, all sent as successful responses with the
      // expanded path echoed back. It is 1 when the path exists and FileUtil.ExistDirectory
      // accepts it. It is 2 when something exists there that is not accepted as a directory, such
      // as a file of that name. It is 0 when nothing exists.
      if (FileUtil.Exists(dir))
      {
        if (FileUtil.ExistDirectory(dir)) return new NcResponse(true, 1, NcMessage.GetMessage("NNW-1015"), new NcStringData(dir));
        else return new NcResponse(true, 2, NcMessage.GetMessage("NNW-1017"), new NcStringData(dir));
      }
      else
      {
        return new NcResponse(true, 0, NcMessage.GetMessage("NNW-1016"), new NcStringData(dir));
      }
    }

    /// <summary>
    /// ファイルの有無を確認し返します。
    /// </summary>
    private NcResponse ExistFile(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      // The same payload rules as ExistDirectory apply; only a missing payload produces a failed
      // response.
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1018"));
      string file = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      NetUtil.Trace(md, ncp, "ExistFile(): {0}, 依頼者={1}({2})", file, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      // Same three-way code as ExistDirectory, with ExistFile as the inner test. It is 1 for a
      // file, 2 for something else at that path such as a directory, and 0 for nothing.
      if (FileUtil.Exists(file))
      {
        if (FileUtil.ExistFile(file)) return new NcResponse(true, 1, NcMessage.GetMessage("NNW-1019"), new NcStringData(file));
        else return new NcResponse(true, 2, NcMessage.GetMessage("NNW-1021"), new NcStringData(file));
      }
      else
      {
        return new NcResponse(true, 0, NcMessage.GetMessage("NNW-1020"), new NcStringData(file));
      }
    }

    /// <summary>
    /// Melvato の自動更新用ファイルの有無を確認し返します。
    /// </summary>
    private NcResponse ExistUpdateRemoteFile(NcConnectedPartner ncp, NcRequest req)
    {
        MethodBase md = MethodBase.GetCurrentMethod();
        if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1018"));
        NcStringData paramData = (NcStringData)req.GetData();
        // First of two guards, applied to the raw text before macro expansion and compared
        // ignoring case. The request must literally begin with the [ManagePath]\SecResource\ macro
        // prefix, so a fully written path is rejected even if it names the same place.
        if (!paramData.StringValue.StartsWith("[ManagePath]\\SecResource\\", System.StringComparison.OrdinalIgnoreCase))
        {
            NcLogger.Error(md, "ExistUpdateRemoteFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", paramData.StringValue, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
            return new NcResponse(false, NcMessage.GetMessage("NNW-4074"));
        }
        string file = NcEnvironment.ExpandMacro(paramData.StringValue);
        // Second guard, on the expanded and resolved path, because text can pass the prefix test
        // and still leave the folder. For example, "[ManagePath]\SecResource\..\x.dll" starts with
        // the prefix, but once ".." is resolved it points beside SecResource, so IsUnderDirectory
        // returns false.
        if (!IsUnderDirectory(file, NcEnvironment.ExpandMacro("[ManagePath]\\SecResource\\")))
        {
            NcLogger.Error(md, "ExistUpdateRemoteFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", paramData.StringValue, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
            return new NcResponse(false, NcMessage.GetMessage("NNW-4074"));
        }
        NetUtil.Trace(md, ncp, "ExistUpdateRemoteFile(): {0}, 依頼者={1}({2})", file, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

        // Once both guards pass, the reply uses the same 0/1/2 codes and message texts as
        // ExistFile.
        if (FileUtil.Exists(file))
        {
            if (FileUtil.ExistFile(file)) return new NcResponse(true, 1, NcMessage.GetMessage("NNW-1019"), new NcStringData(file));
            else return new NcResponse(true, 2, NcMessage.GetMessage("NNW-1021"), new NcStringData(file));
        }
        else
        {
            return new NcResponse(true, 0, NcMessage.GetMessage("NNW-1020"), new NcStringData(file));
        }
    }

    /// <summary>
    /// 指定したパスが基準ディレクトリ配下にあるかを返します。
    /// </summary>
    private static bool IsUnderDirectory(string path, string baseDir)
    {
      try
      {
        // Path.GetFullPath turns both strings into absolute paths with "." and ".." segments
        // resolved, relative input being taken against the process's current directory. The prefix
        // comparison below therefore works on resolved forms.
        string full = Path.GetFullPath(path);
        string root = Path.GetFullPath(baseDir);
        // The trailing separator stops sibling folders that only begin with the base name from
        // matching. With root "D:\m\Sec", the path "D:\m\SecOld\a" would pass a plain prefix test;
        // against "D:\m\Sec\" it fails.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
          root += Path.DirectorySeparatorChar;
        // Because root always ends in a separator here, the base directory itself written without
        // a trailing separator is not counted as inside. For example, "D:\m\Sec" against
        // "D:\m\Sec\" gives false, while "D:\m\Sec\a.txt" gives true.
        return full.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
      }
      catch (System.Exception)
      {
        // Any exception while resolving either path yields false, so a path that cannot be
        // resolved is treated as outside the base directory.
        return false;
      }
    }

    /// <summary>
    /// 指定したディレクトリ以下の情報を構成し返します。
    /// </summary>
    private NcResponse GetLeafs(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1022"));
      string dirPath = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      NetUtil.Trace(md, ncp, "GetLeafs({0})", dirPath);

      // A missing directory gives a failed response rather than an empty list.
      if (!FileUtil.ExistDirectory(dirPath))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1023"));
      List<NcLeafData> list = new List<NcLeafData>();
      
      // Subdirectories are added before files, so the list holds all directories first and then
      // all files. Exceptions from GetDirectories or GetFiles, such as denied access, are not
      // caught here and leave the method.
      DirectoryInfo dir = new DirectoryInfo(dirPath);
      DirectoryInfo[] dirs = dir.GetDirectories();
      foreach (DirectoryInfo d in dirs)
      {
        NetUtil.NcTrace(md, ncp, "  Add Directory: {0}", d.Name);
        list.Add(new NcLeafData(d));
      }
      FileInfo[] fis = dir.GetFiles();
      foreach (FileInfo f in fis)
      {
        NetUtil.NcTrace(md, ncp, "  Add File: {0}", f.Name);
        list.Add(new NcLeafData(f));
      }

      // The logged counts are the two array lengths, which together equal list.Count.
      NetUtil.Trace(md, ncp, "GetLeafs(): 結果 (D)={0}, (F)={1}, 依頼者={2}({3})", dirs.Length, fis.Length, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      return new NcResponse(new NcLeafDataList(list));
    }

    /// <summary>
    /// ディレクトリを作成し返します。
    /// </summary>
    private NcResponse CreateDirectory(NcConnectedPartner ncp, NcRequest req, bool isDeep)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1025"));
      string dirPath = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      // Validation runs on the expanded path, so it judges the real location after macro
      // substitution. A rejected path is logged as an error with the client's host and address and
      // never reaches the disk.
      if (!NcFileTransferCheckUtil.ValidPath(dirPath))
      {
        NcLogger.Error(md, "CreateDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dirPath, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4075"));
      }
      NetUtil.Trace(md, ncp, "CreateDirectory: {0}, 依頼者={1}({2})", dirPath, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      // With isDeep false (order 5021), the parent reported by
      // FileUtil.GetParentDirectoryOfFilePath must already exist; for "C:\a\b\c" that parent is
      // "C:\a\b". With isDeep true (5022), the check is skipped and FileUtil.CreateDirectory is
      // called directly.
      if (!isDeep)
      {
        // 上層ディレクトリが無ければ作成不能．
        if (!FileUtil.ExistDirectory(FileUtil.GetParentDirectoryOfFilePath(dirPath)))
          return new NcResponse(false, NcMessage.GetMessage("NNW-1026"));
      }

      try
      {
        // Only NcFileOperationException becomes a failed response carrying the path and the
        // reason; any other exception type propagates to the caller.
        FileUtil.CreateDirectory(dirPath);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1030", dirPath, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1033"));
    }

    /// <summary>
    /// ディレクトリを削除し返します。
    /// </summary>
    private NcResponse DeleteDirectory(NcConnectedPartner ncp, NcRequest req, bool isSubordinate)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1034"));
      string dirPath = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      NetUtil.Trace(md, ncp, "DeleteDirectory: {0}, 依頼者={1}({2})", dirPath, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      // Unlike CreateDirectory, the trace above is written before validation, so a rejected
      // request appears in both the trace and the error log.
      if (!NcFileTransferCheckUtil.ValidPath(dirPath))
      {
        NcLogger.Error(md, "DeleteDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dirPath, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4076"));
      }

      // ディレクトリが無ければ削除不能．
      if (!FileUtil.ExistDirectory(dirPath))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1035"));

      // Both listings are read even when isSubordinate is true; they are used only for the
      // emptiness checks. With isSubordinate false (5091), any subdirectory or file blocks the
      // delete. With true (5093), the contents do not block the call to FileUtil.DeleteDirectory.
      DirectoryInfo dir = new DirectoryInfo(dirPath);
      DirectoryInfo[] dirs = dir.GetDirectories();
      FileInfo[] fis = dir.GetFiles();

      // サブディレクトリが存在している場合，削除不能．
      if (!isSubordinate && (dirs.Length != 0))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1036"));

      // ファイルが存在している場合，削除不能．
      if (!isSubordinate && (fis.Length != 0))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1037"));

      try
      {
        FileUtil.DeleteDirectory(dirPath);
      }
      catch (NcFileOperationException ex)
      {
        // The failure message carries the directory path and the exception text so the client can
        // see why the delete failed.
        return new NcResponse(false, NcMessage.GetMessage("NNW-1038", dirPath, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1043"));
    }

    /// <summary>
    /// ファイルを削除し返します。
    /// </summary>
    private NcResponse DeleteFile(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1044"));
      string pathName = NcEnvironment.ExpandMacro(((NcStringData)req.GetData()).StringValue);
      NetUtil.Trace(md, ncp, "DeleteFile: {0}, 依頼者={1}({2})", pathName, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      if (!NcFileTransferCheckUtil.ValidPath(pathName))
      {
        NcLogger.Error(md, "DeleteFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", pathName, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4077"));
      }

      // The target must be an existing file; a directory at this path fails here rather than being
      // deleted.
      if (!FileUtil.ExistFile(pathName))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1045"));

      try
      {
        FileUtil.DeleteFile(pathName);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1047", pathName, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1053"));

    }

    /// <summary>
    /// ディレクトリをコピーします。
    /// </summary>
    private NcResponse CopyDirectory(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1054"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "CopyDirectory: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      // Source and destination are validated separately but share one response message. Only the
      // logged path shows which side was rejected.
      if (!NcFileTransferCheckUtil.ValidPath(src))
      {
        NcLogger.Error(md, "CopyDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4078"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "CopyDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4078"));
      }

      // ディレクトリが無ければコピー不能．
      if (!FileUtil.ExistDirectory(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1055"));

      // 既にディレクトリが存在している場合，コピー不能．
      if (FileUtil.ExistDirectory(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1056"));

      // ファイルが存在している場合，コピー不能．
      if (FileUtil.ExistFile(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1057"));

      // count stays 0 unless FileUtil.CopyDirectory returns; a failed copy returns early, so the
      // zero is never sent.
      int count = 0;
      try
      {
        // The copy starts only after the checks above: the source directory exists, and the
        // destination holds neither a directory nor a file.
        count = FileUtil.CopyDirectory(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1058", src, dest, ex.Message));
      }
      // The number returned by FileUtil.CopyDirectory is sent back as the response's numeric value
      // next to the success message.
      return new NcResponse(true, count, NcMessage.GetMessage("NNW-1064"));
    }

    /// <summary>
    /// ファイルをコピーします。
    /// </summary>
    private NcResponse CopyFile(NcConnectedPartner ncp, NcRequest req)
    {
      // Passing false for both flags keeps the existing-file and destination-directory checks and
      // skips parent creation.
      return CopyFile(ncp, req, false, false);
    }

    /// <summary>
    /// ファイルをコピーします。
    /// </summary>
    private NcResponse CopyFile(NcConnectedPartner ncp, NcRequest req, bool bCreate, bool isOrverWrite)
    {
      // bCreate makes the destination's parent directory before copying, and isOrverWrite skips
      // the existing-file check. Dispatch passes bCreate as true for both order codes that reach
      // here.
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1065"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "CopyFile: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      if (!NcFileTransferCheckUtil.ValidPath(src))
      {
        NcLogger.Error(md, "CopyFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4079"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "CopyFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4079"));
      }

      // ファイルが無ければコピー不能．
      if (!FileUtil.ExistFile(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1066"));

      // Overwrite が無効なら重複不能．
      if (isOrverWrite)
      {
        // With overwrite allowed, the destination is not tested at all; this trace is written
        // whether or not a file is there. Whether the copy then replaces an existing file depends
        // on FileUtil.CopyFile.
        NcLogger.Trace(md, "CopyFile() Found File: {0}", dest);
      }
      else
      {
        // 既に存在している場合，コピー不能．
        if (FileUtil.ExistFile(dest))
          return new NcResponse(false, NcMessage.GetMessage("NNW-1067"));
      }

      // create が無効なら存在チェックをして上書きしない．
      // create が有効なら上層ディレクトリを作成．
      if (!bCreate)
      {
        // ディレクトリが存在している場合，コピー不能．
        if (FileUtil.ExistDirectory(dest))
          return new NcResponse(false, NcMessage.GetMessage("NNW-1068"));
      }
      else
      {
        // Creating the parent lets a copy into a not-yet-existing folder tree proceed, and in this
        // branch the destination-is-directory check is skipped. This call is outside the try
        // below, so an exception it throws leaves the method instead of becoming a failed
        // response.
        FileUtil.CreateDirectory(FileUtil.GetParentDirectoryOfFilePath(dest));
      }

      try
      {
        FileUtil.CopyFile(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        // The failure message reuses the code CopyDirectory uses and carries source, destination
        // and reason.
        return new NcResponse(false, NcMessage.GetMessage("NNW-1058", src, dest, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1069"));
    }

    /// <summary>
    /// ディレクトリを移動（リネーム）します。
    /// </summary>
    private NcResponse MoveDirectory(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1070"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "MoveDirectory: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      // Both paths are validated after macro expansion; either rejection stops the move before the
      // disk is touched.
      if(!NcFileTransferCheckUtil.ValidPath(src)){
        NcLogger.Error(md, "MoveDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4080"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "MoveDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4080"));
      }

      // ディレクトリが無ければ移動（リネーム）不能．
      if (!FileUtil.ExistDirectory(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1071"));

      // 既にディレクトリが存在している場合，移動（リネーム）不能．
      if (FileUtil.ExistDirectory(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1072"));

      // ファイルが存在している場合，移動（リネーム）不能．
      if (FileUtil.ExistFile(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1073"));

      // The move runs only when the source directory exists and the destination is occupied by
      // neither a directory nor a file. Its failure message code is shared with RenameDirectory.
      try
      {
        FileUtil.MoveDirectory(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1060", src, dest, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1074"));
    }

    /// <summary>
    /// ファイルを移動（リネーム）します。
    /// </summary>
    private NcResponse MoveFile(NcConnectedPartner ncp, NcRequest req)
    {
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1075"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "MoveFile: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
      // The same two-sided validation as MoveDirectory, with its own rejection message.
      if (!NcFileTransferCheckUtil.ValidPath(src))
      {
        NcLogger.Error(md, "MoveFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4081"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "MoveFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4081"));
      }

      // ファイルが無ければ移動（リネーム）不能．
      if (!FileUtil.ExistFile(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1076"));

      // 既にファイルが存在している場合，移動（リネーム）不能．
      if (FileUtil.ExistFile(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1077"));

      // ディレクトリが存在している場合，移動（リネーム）不能．
      if (FileUtil.ExistDirectory(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1078"));

      try
      {
        // The source must be an existing file and the destination must be free of both a file and
        // a directory before FileUtil.MoveFile is called. Its failure code is shared with
        // RenameFile.
        FileUtil.MoveFile(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1061", src, dest, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1079"));
    }

    /// <summary>
    /// ディレクトリをリネームします。
    /// 実質はディレクトリの移動（MoveDirectoryと同じ動き）です。
    /// </summary>
    private NcResponse RenameDirectory(NcConnectedPartner ncp, NcRequest req)
    {
      // The checks and the FileUtil.MoveDirectory call match MoveDirectory; only the message codes
      // differ. Nothing here keeps dest in the same parent folder, so a rename can also relocate
      // the directory.
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1124"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "RenameDirectory: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      if (!NcFileTransferCheckUtil.ValidPath(src))
      {
        NcLogger.Error(md, "RenameDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4082"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "RenameDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4082"));
      }

      // ディレクトリが無ければ、リネーム不能。
      if (!FileUtil.ExistDirectory(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1125"));

      // 既にディレクトリが存在している場合、リネーム不能。
      if (FileUtil.ExistDirectory(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1126"));

      // ファイルが存在している場合、リネーム不能。
      if (FileUtil.ExistFile(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1127"));

      try
      {
        // The same call as MoveDirectory, so the same failure message code NNW-1060 is returned on
        // an NcFileOperationException.
        FileUtil.MoveDirectory(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1060", src, dest, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1128"));
    }

    /// <summary>
    /// ファイルをリネームします。
    /// 実質はファイルの移動（MoveFileと同じ動き）です。
    /// </summary>
    private NcResponse RenameFile(NcConnectedPartner ncp, NcRequest req)
    {
      // The checks and the FileUtil.MoveFile call match MoveFile except for message codes. As with
      // RenameDirectory, dest is not limited to the source's folder.
      MethodBase md = MethodBase.GetCurrentMethod();
      if (!req.HasData()) return new NcResponse(false, NcMessage.GetMessage("NNW-1129"));
      NcStringStringData pd = (NcStringStringData)req.GetData();
      string src = NcEnvironment.ExpandMacro(pd.StringValue1);
      string dest = NcEnvironment.ExpandMacro(pd.StringValue2);
      NetUtil.Trace(md, ncp, "MoveFile: {0}=>{1}, 依頼者={2}({3})", src, dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);

      if (!NcFileTransferCheckUtil.ValidPath(src))
      {
        NcLogger.Error(md, "RenameDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", src, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4083"));
      }
      if (!NcFileTransferCheckUtil.ValidPath(dest))
      {
        NcLogger.Error(md, "RenameDirectoryで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", dest, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
        return new NcResponse(false, NcMessage.GetMessage("NNW-4083"));
      }

      // ファイルが無ければ、リネーム不能。
      if (!FileUtil.ExistFile(src))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1130"));

      // 既にファイルが存在している場合、リネーム不能。
      if (FileUtil.ExistFile(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1131"));

      // ディレクトリが存在している場合、リネーム不能。
      if (FileUtil.ExistDirectory(dest))
        return new NcResponse(false, NcMessage.GetMessage("NNW-1132"));

      try
      {
        // The same call and failure code NNW-1061 as MoveFile. Success returns this handler's own
        // message code.
        FileUtil.MoveFile(src, dest);
      }
      catch (NcFileOperationException ex)
      {
        return new NcResponse(false, NcMessage.GetMessage("NNW-1061", src, dest, ex.Message));
      }

      return new NcResponse(true, NcMessage.GetMessage("NNW-1133"));
    }
  }
}
