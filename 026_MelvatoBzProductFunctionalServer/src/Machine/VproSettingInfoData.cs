/*
 * Carries one vPro setting record whose properties line up by name with the VPRO_SETTING_INFO
 * columns defined in TableDefines.
 */
namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    using Melvato.BzProduct.Common;

    /// <summary>
    /// Plain data holder with no logic or validation. Its int flags and ME connection fields are
    /// set and read by callers as they are, so each value keeps whatever range the caller gives it.
    /// </summary>
    public class VproSettingInfoData
    {
        #region Mcid

        /// <summary>
        /// Of all the properties here, only this one is tagged with `ResponseXml`, under the name
        /// "device_id" rather than its own property name. The flags and ME fields carry no such
        /// attribute.
        /// </summary>
        [ResponseXml("device_id")]
        public string Mcid { get; set; }

        #endregion Mcid

        #region TcpipFlag

        /// <summary>
        /// TCPIPパラメータ設定フラグ
        /// </summary>
        public int TcpipFlag { get; set; }

        #endregion TcpipFlag

        #region UseMcinfo

        /// <summary>
        /// ME特権情報利用フラグ
        /// </summary>
        public int UseMcinfo { get; set; }

        #endregion UseMcinfo

        #region UseSysAccount

        /// <summary>
        /// システムアカウント利用フラグ
        /// </summary>
        public int UseSysAccount { get; set; }

        #endregion UseSysAccount

        #region MeHostname

        /// <summary>
        /// ホスト名
        /// </summary>
        public string MeHostname { get; set; }

        #endregion MeHostname

        #region MeIpaddress

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string MeIpaddress { get; set; }

        #endregion MeIpaddress

        #region MeUsername

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string MeUsername { get; set; }

        #endregion MeUsername

        #region mePassword

        /// <summary>
        /// パスワード
        /// </summary>
        public string MePassword { get; set; }

        #endregion mePassword

        #region MeDomainname

        /// <summary>
        /// ドメイン名
        /// </summary>
        public string MeDomainname { get; set; }

        #endregion MeDomainname

        #region MeMacaddress

        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MeMacaddress { get; set; }

        #endregion MeMacaddress
    }
}
