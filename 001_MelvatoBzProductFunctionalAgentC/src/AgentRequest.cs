/*
 * A single control order sent to agents. It holds an order code, a timeout in milliseconds, and a
 * string-to-string attribute map, and it also exposes that map through IDictionary by passing
 * every member on to it. The typed AddAttribute and GetAttributeValue helpers store numbers and
 * booleans as text and read them back with defaults. SerializationDataToBytes and
 * DeserializationBytesToData define the binary layout. The internal SerializationData and
 * DeserializationData wrappers let AgentRequestData embed that layout in its own stream.
 */
using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentRequestクラス
    /// <summary>
    /// AgentRequest
    /// </summary>
    [Serializable]
    public class AgentRequest : NcBaseData, IDictionary<string, string>
    {
        #region Privateメンバ
        /// <summary>
        /// Backing store for every attribute and dictionary member. The attribute constructor
        /// replaces it with a copy of the caller's map.
        /// </summary>
        private Dictionary<string, string> attrValueDic = new Dictionary<string, string>();

        protected override string GetDataModelName() { return "AgentRequest"; }

        protected override void ClearInData()
        {
            // Resets the order to a blank state: zero timeout, order code 0 and no attributes.
            Timeout = 0;
            OrderCode = 0;

            attrValueDic.Clear();
        }

        protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter)
        {
            // Version
            bwriter.Write((byte)1);

            // The layout is a version byte of 1, then Timeout, OrderCode and the entry count as
            // 32-bit values passed through ConvertToNet. Each entry follows as a marker byte 64,
            // the key and the value. DeserializationBytesToData reads the fields back in exactly
            // this order, so any change must be made on both sides.
            bwriter.Write(ConvertToNet(Timeout));
            bwriter.Write(ConvertToNet(OrderCode));
            if (attrValueDic.Count <= 0)
            {
                bwriter.Write(ConvertToNet(0));
            }
            else
            {
                bwriter.Write(ConvertToNet(attrValueDic.Count));
                // Keys follow the dictionary's enumeration order. The reader does not depend on
                // that order because it adds each pair by key.
                foreach (string key in attrValueDic.Keys)
                {
                    bwriter.Write((byte)64);
                    WriteString(bwriter, key);
                    WriteString(bwriter, attrValueDic[key]);
                }
            }
        }

        protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader)
        {
            // Version
            breader.ReadByte();

            // The version byte just read is not checked, so every stream is parsed with this one
            // layout.
            Timeout = ConvertFromNet(breader.ReadInt32());
            OrderCode = ConvertFromNet(breader.ReadInt32());

            // A count of zero or less clears the map. A positive count adds entries through Add,
            // which throws on a key already present, so the target must start without those keys,
            // as the fresh instance from AgentRequestData does.
            int count = ConvertFromNet(breader.ReadInt32());
            if (count <= 0)
            {
                attrValueDic.Clear();
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    // The per-entry marker byte is read and discarded.
                    breader.ReadByte();

                    string key = ReadString(breader, null);
                    string value = ReadString(breader, null);
                    Add(key, value);
                }
            }
            return null;
        }

        protected override int GetGuessDataLengthOfSerialization()
        {
            if (attrValueDic.Count <= 0)
            {
                // 13 bytes is the exact size of an empty request: one version byte plus three
                // 4-byte integers. With entries the figure is an estimate of 120 bytes each, so 3
                // attributes give a guess of 360.
                return 13;
            }
            return attrValueDic.Count * 120;
        }

        /// <summary>
        /// These internal wrappers let AgentRequestData, in the same assembly, call the protected
        /// serializers.
        /// </summary>
        internal void SerializationData(MemoryStream ms, BinaryWriter bwriter)
        {
            SerializationDataToBytes(ms, bwriter);
        }

        internal void DeserializationData(MemoryStream ms, BinaryReader breader)
        {
            DeserializationBytesToData(ms, breader);
        }
        #endregion

        #region Publicメンバ
        /// <summary>
        /// エージェント側 (リモート制御受付) で受け取る要求コード。値は <see cref="AgentControlCode"/> と同じ。
        /// </summary>
        public enum REMOTE_ORDER_CODE : int
        {
            /// <summary>電源制御：シャットダウン</summary>
            Halt = AgentControlCode.ShutDown,
            /// <summary>電源制御：リブート</summary>
            Restart = AgentControlCode.Reboot,
            /// <summary>電源制御：スタンバイ</summary>
            SetStandby = AgentControlCode.Standby,
            /// <summary>ログオン</summary>
            LogOn = AgentControlCode.Logon,
            /// <summary>ログオフ</summary>
            LogOff = AgentControlCode.Logoff,
            /// <summary>DISK チェック</summary>
            CheckDisk = AgentControlCode.CheckDisk,
            /// <summary>OS起動切換</summary>
            ChangeOS = AgentControlCode.ChangeOS,
            /// <summary>起動環境反映</summary>
            ChangeBootEnv = AgentControlCode.ChangeBootEnv,
            /// <summary>次回起動時シンプル環境説明ダイアログ表示依頼</summary>
            ReserveBootSimpleEnvDlg = AgentControlCode.ReserveBootSimpleEnvDlg,
            /// <summary>クライアントパラメータ取得</summary>
            CPInfoDirect = AgentControlCode.GetClientEnv,
            /// <summary>クライアントパラメータ設定</summary>
            CPParamDirect = AgentControlCode.SetClientEnv,
            /// <summary>パラメータのチェック (瞬間復元モード変更)</summary>
            CheckParam = AgentControlCode.ChangeOsQuickRecoveryMode,
            /// <summary>パスワード変更</summary>
            ExChangePassword = AgentControlCode.ChangePassword,
            /// <summary>指定時刻に電源操作 (メッセージ表示)</summary>
            PowerOperationWithTimer = AgentControlCode.DisplayMessage,
            /// <summary>状態通知依頼</summary>
            ReportStatus = AgentControlCode.RequestReport,
            /// <summary>再認証</summary>
            ReAuthentication = AgentControlCode.RequestReAuthentication,
            /// <summary>Qup</summary>
            ExecuteQup = AgentControlCode.StartQuickUpdate,
            /// <summary>インベントリ収集／報告依頼</summary>
            ReportInventry = AgentControlCode.RequestUseInfoCollect,
            /// <summary>コマンド実行</summary>
            RunCommand = AgentControlCode.RunCommand,
        }

        /// <summary>
        /// パラメータのチェック (CheckParam) の Action。値は <see cref="OsQuickRecoveryAction"/> と同じ。
        /// </summary>
        public enum ParamCheckAction : int
        {
            /// <summary>バックアップ区画自動更新</summary>
            AUTO_CLM = OsQuickRecoveryAction.UpdateMode,
            /// <summary>OS起動切換</summary>
            CHANGE_BOOT_OS = OsQuickRecoveryAction.NoRecoveryMode,
            /// <summary>バックアップ区画修復</summary>
            CHANGE_REPAIER_FROM_CLM = OsQuickRecoveryAction.RecoveryMode,
            /// <summary>リストア対象区画バックアップ</summary>
            BACKUP_LCM_PARTITION = OsQuickRecoveryAction.SetRecoveryPoint,
            /// <summary>リストア対象区画初期化</summary>
            RESET_TO_FACTORY_STATE = OsQuickRecoveryAction.ForceRecovery,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgentRequest() : base() {}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oc">命令コード</param>
        public AgentRequest(int oc) : this()
        {
            // Order codes are stored as plain ints, so the AgentControlCode overloads and the
            // REMOTE_ORDER_CODE values share this one field.
            OrderCode = oc;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oc">制御コード</param>
        public AgentRequest(AgentControlCode oc) : this((int)oc)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oc">命令コード</param>
        /// <param name="attributes">引数</param>
        public AgentRequest(AgentControlCode oc, IDictionary<string, string> attributes) : this(oc)
        {
            // The caller's entries are copied into a new Dictionary, so later edits to attributes
            // do not reach this request. A null map throws from the Dictionary constructor.
            attrValueDic = new Dictionary<string, string>(attributes);
        }

        #region プロパティ
        /// <summary>
        /// タイムアウト（ミリ秒）
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// 命令コード
        /// </summary>
        public int OrderCode { get; set; }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// パラメータを追加する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <param name="attrValue">属性値</param>
        public void AddAttribute(string attrName, string attrValue)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name; use the indexer to
            // overwrite an existing value.
            attrValueDic.Add(attrName, attrValue);
        }

        /// <summary>
        /// パラメータを追加する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <param name="attrValue">属性値</param>
        public void AddAttribute(string attrName, int attrValue)
        {
            attrValueDic.Add(attrName, attrValue.ToString());
        }

        /// <summary>
        /// パラメータを追加する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <param name="attrValue">属性値</param>
        public void AddAttribute(string attrName, bool attrValue)
        {
            // bool.ToString stores the text True or False.
            attrValueDic.Add(attrName, attrValue.ToString());
        }

        /// <summary>
        /// パラメータから値を検索する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <returns>属性値</returns>
        public bool HasAttributeValue(string attrName)
        {
            return attrValueDic.ContainsKey(attrName);
        }

        /// <summary>
        /// パラメータから値を検索する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <returns>属性値（なければ空文字）</returns>
        public string GetAttributeValue(string attrName)
        {
            // A missing name returns an empty string rather than throwing, and the typed getters
            // below treat that the same as having no value.
            if (attrValueDic.ContainsKey(attrName))
            {
                return attrValueDic[attrName];
            }
            return string.Empty;
        }

        /// <summary>
        /// パラメータから値を検索する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <param name="defValue">デフォルト値</param>
        /// <returns>数値</returns>
        public int GetAttributeValueAsInt(string attrName, int defValue)
        {
            string value = GetAttributeValue(attrName);
            // A missing or blank value returns defValue directly. Otherwise NumberUtil.ToInt
            // converts the text, with defValue given as its fallback.
            if (StringUtil.IsNotNull(value))
            {
                return NumberUtil.ToInt(value, defValue);
            }
            return defValue;
        }

        /// <summary>
        /// パラメータから値を検索する。
        /// </summary>
        /// <param name="attrName">属性名</param>
        /// <returns>真偽値</returns>
        public bool GetAttributeValueAsBool(string attrName)
        {
            string value = GetAttributeValue(attrName);
            // A missing or blank value gives false without calling StringUtil.ToBool.
            if (StringUtil.IsNotNull(value))
            {
                return StringUtil.ToBool(value);
            }
            return false;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Enumerates the attribute pairs only; Timeout and OrderCode are not part of the
            // dictionary view.
            return attrValueDic.GetEnumerator();
        }

        #endregion

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Follows the same duplicate-key rule as AddAttribute. Deserialization uses it for each
        /// decoded pair.
        /// </summary>
        public void Add(string key, string value)
        {
            attrValueDic.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return attrValueDic.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get
            {
                return attrValueDic.Keys;
            }
        }

        public bool Remove(string key)
        {
            return attrValueDic.Remove(key);
        }

        public bool TryGetValue(string key, out string value)
        {
            return attrValueDic.TryGetValue(key, out value);
        }

        public ICollection<string> Values
        {
            get
            {
                return attrValueDic.Values;
            }
        }

        /// <summary>
        /// Unlike GetAttributeValue, reading a missing key here throws KeyNotFoundException.
        /// Setting a key overwrites an existing value instead of throwing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                return attrValueDic[key];
            }
            set
            {
                attrValueDic[key] = value;
            }
        }

        public void Add(KeyValuePair<string, string> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            // A pair counts as contained only when the key exists and its stored value equals the
            // given value.
            if (attrValueDic.ContainsKey(item.Key))
            {
                if (attrValueDic[item.Key].Equals(item.Value))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            // Copies entries starting at arrayIndex without a bounds check of its own. The array
            // needs room for Count entries from that index, or the array write throws.
            int i = arrayIndex;
            foreach (KeyValuePair<string, string> kvp in attrValueDic)
            {
                array[i] = kvp;
                i++;
            }
        }

        public int Count
        {
            get { return attrValueDic.Count; }
        }

        public bool IsReadOnly
        {
            // Always writable, since every mutating member changes the live map.
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            // Removes the entry only when both key and value match, so a pair with a different
            // value leaves the entry in place.
            if (Contains(item))
            {
                return Remove(item.Key);
            }
            return false;
        }
        #endregion
    }
    #endregion
}
