/*
 * Holds one BzClientData object as a serializable BzBaseData data model, either starting empty or
 * taking the object through the constructor, and reports "BzClientData" as its model name.
 */
using System;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Net;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Process.Agent
{
  /// <summary>データインタフェースクラス</summary>
  [Serializable]
  public class BdClientData : BzBaseData
  {
    /// <summary>インスタンスを初期化する</summary>
    public BdClientData()
      : base()
    { }

    /// <summary>
    /// クライアント情報で初期化する
    /// </summary>
    public BdClientData(BzClientData val)
    {
      // Stores the given reference as is, so a null argument leaves the wrapper empty.
      clientData = val;
    }

    /// <summary>クライアント管理情報</summary>
    public BzClientData ClientData { get => clientData; set => clientData = value; }

    private BzClientData clientData;

    /// <summary>
    /// データモデル名の取得
    /// </summary>
    /// <returns>モデル名</returns>
    protected override String GetDataModelName() { return "BzClientData"; }

    /// <summary>
    /// データインタフェースの初期化前処理
    /// </summary>
    protected override void ClearInData()
    {
      // Drops the reference, so ClientData reads as null until it is assigned again.
      this.clientData = null;
    }
  }
}
