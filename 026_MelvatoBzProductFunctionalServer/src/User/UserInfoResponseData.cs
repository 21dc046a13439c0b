using System;
using System.Collections.Generic;

using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.User {
    /// <summary>
    /// ユーザ情報
    /// </summary>
    public class UserInfoResponseData {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserInfoResponseData() {
            // The list starts out empty, so a response with no user_property elements still gives
            // a non-null list.
            this.UserProperty = new List<UserPropertyData>();
        }

        /// <summary>
        /// ユーザNo
        /// </summary>
        public long Usid { get; set; }

        /// <summary>
        /// アカウント名
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// アカウント名（大文字小文字区別）
        /// </summary>
        public string AccountW { get; set; }

        /// <summary>
        /// ユーザ種別
        /// </summary>
        public int UserKind { get; set; }

        /// <summary>
        /// ADフラグ
        /// </summary>
        public string AdFlag { get; set; }

        /// <summary>
        /// アイコン
        /// </summary>
        public string UsIcon { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 認証種別
        /// </summary>
        public string AuthType { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 所属拠点
        /// </summary>
        public string Buestablishment { get; set; }

        /// <summary>
        /// 電話番号
        /// </summary>
        public string Telno { get; set; }

        /// <summary>
        /// メールアドレス
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 役職コード
        /// </summary>
        public long OrgPosition { get; set; }

        /// <summary>
        /// エリアコード(UTMコード)
        /// </summary>
        public string OrgPostcode { get; set; }

        /// <summary>
        /// 優先グループコード（セキュリティ管理者コード)
        /// </summary>
        public string OrgSecman { get; set; }

        /// <summary>
        /// ロール名
        /// </summary>
        public string Rolename { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        public string Available { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public string Enabled { get; set; }

        /// <summary>
        /// 最終接続開始日
        /// </summary>
        public DateTime LastConStart { get; set; }

        /// <summary>
        /// 最終接続終了日
        /// </summary>
        public DateTime LastConEnd { get; set; }

        /// <summary>
        /// 使用端末名
        /// </summary>
        public string LastConHostname { get; set; }

        /// <summary>
        /// コンピュータNo更新回数
        /// </summary>
        public int LastUpdateCount { get; set; }

        /// <summary>
        /// コンピュータNo更新ユーザNo
        /// </summary>
        public int LastUpdateUsid { get; set; }

        /// <summary>
        /// コンピュータNo更新日
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// 同期フラグ
        /// </summary>
        public string Syncflag { get; set; }

        /// <summary>
        /// 同期日
        /// </summary>
        public DateTime Syncdate { get; set; }

        /// <summary>
        /// 表示許可
        /// </summary>
        public string Visibility { get; set; }

        /// <summary>
        /// パスワード変更日
        /// </summary>
        public DateTime PasswordDate { get; set; }

        /// <summary>
        /// ユーザ属性リスト
        /// </summary>
        [ResponseXmlList("user_property")]
        public List<UserPropertyData> UserProperty { get; set; }
    }
}
