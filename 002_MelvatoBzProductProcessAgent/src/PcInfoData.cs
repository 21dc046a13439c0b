/*
 * Declares two serializable BzBaseData models: PcInfoData, which holds placement details such as
 * group paths, user, last report date, memo and employee fields, and UpdateInfoData, which holds
 * update and client status text. Each constructor calls its own ClearInData override so that a new
 * instance starts from known defaults, and each override of GetDataModelName returns a fixed model
 * name for its class.
 */
using Melvato.BzProduct.Common;
using System;


namespace Melvato.BzProduct.Process.Agent
{
  /// <summary>配置情報</summary>
  [Serializable]
  public class PcInfoData : BzBaseData
  {
    /// <summary>組織情報のグループパス </summary>
    public string OrganizationGroupPath { get; set; }

    /// <summary>施設情報のグループパス </summary>
    public string InstitutionGroupPath { get; set; }

    /// <summary>ユーザ名 </summary>
    public string UserName { get; set; }

    /// <summary>最終探知日時 </summary>
    public DateTime LastReportDate { get; set; }

    /// <summary>メモ </summary>
    public string Memo;


    /// <summary> 社員情報の有効フラグ（true:有効）</summary>
    public bool employeeEnable { get; set; }

    /// <summary> 社員情報 社員No </summary>
    public Int64 employeeNo { get; set; }

    /// <summary> 社員情報 社員CD </summary>
    public string employeeCode { get; set; }

    /// <summary>   社員情報 氏名 </summary> 
    public string employeeName { get; set; }

    /// <summary>
    /// インスタンスを初期化する。
    /// </summary>
    public PcInfoData()
      : base()
    {
      // After this call the string members start as empty strings rather than null. The employee
      // fields are not reset by ClearInData, so they keep the language defaults of false, 0 and
      // null.
      ClearInData();
    }

    /// <summary>
    /// データモデル名の取得
    /// </summary>
    /// <returns></returns>
    protected override String GetDataModelName()
    { return "PcInfoData"; }

    /// <summary>
    /// データインタフェースの初期化前処理
    /// </summary>
    protected override void ClearInData()
    {
      this.OrganizationGroupPath = String.Empty;
      this.InstitutionGroupPath = String.Empty;
      this.UserName = String.Empty;
      // DateTime is a value type and cannot be null, so MinValue serves as the unset value.
      this.LastReportDate = DateTime.MinValue;
      this.Memo = String.Empty;
    }
  }

}



namespace Melvato.BzProduct.Process.Agent
{
  using System;
  using Melvato.BzProduct.Common;

  /// <summary>更新状態</summary>
  [Serializable]
  public class UpdateInfoData : BzBaseData
  {
    /// <summary>クライアントステータスフラグ内容</summary>
    public String ClientStatus { get; set; }

    /// <summary>適用状況コード（省略時は"10"）</summary>
    public String ApplicableStateCode { get; set; }

    /// <summary>適用状況</summary>
    public String ApplicableState { get; set; }

    /// <summary>エラー全内容</summary>
    public String Explanation { get; set; }

    /// <summary>クライアント最新状況（新クライアントが入った端末）</summary>
    public Boolean ClientNewVersionFlag { get; set; }

    /// <summary>インスタンスを初期化する。</summary>
    public UpdateInfoData()
      : base()
    {
      // This runs the same default setup as PcInfoData, through this class's own ClearInData
      // override.
      ClearInData();
    }

    /// <summary>データモデル名の取得</summary>
    /// <returns></returns>
    protected override String GetDataModelName()
    { return "UpdateInfoData"; }

    /// <summary>データインタフェースの初期化前処理</summary>
    protected override void ClearInData()
    {
      this.ClientStatus = String.Empty;
      // Unlike the other strings, the state code defaults to "10" rather than empty, as the
      // property summary describes.
      this.ApplicableStateCode = "10";
      this.ApplicableState = String.Empty;
      this.Explanation = String.Empty;
      this.ClientNewVersionFlag = false;
    }
  }
}
