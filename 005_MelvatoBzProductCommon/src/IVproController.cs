using System;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// vPro（Intel AMT）制御コントローラのインターフェースです。
    /// 実装クラスはポリシー「/BzProduct/VproController」で指定し、
    /// BzEnvironment.GetVproController が生成します。
    /// 各操作は 0 を成功とする戻り値コードを返します。
    /// </summary>
    public interface IVproController
    {
        /// <summary>電源ON</summary>
        /// <param name="useMachineName">true：マシン名で接続（IPアドレス未設定）／false：IPアドレスで接続</param>
        /// <param name="machineName">マシン名</param>
        /// <param name="ipAddress">IPv4アドレス</param>
        /// <param name="userName">AMT認証ユーザー名</param>
        /// <param name="password">AMT認証パスワード（未設定時は null）</param>
        /// <param name="option">接続オプション</param>
        /// <param name="timeout">タイムアウト</param>
        /// <returns>結果コード（0：成功）</returns>
        uint PowerOn(bool useMachineName, string machineName, Ipv4Address ipAddress, string userName, string password, string option, int timeout);

        /// <summary>電源OFF</summary>
        uint PowerOff(bool useMachineName, string machineName, Ipv4Address ipAddress, string userName, string password, string option, int timeout);

        /// <summary>電源リセット</summary>
        uint Reset(bool useMachineName, string machineName, Ipv4Address ipAddress, string userName, string password, string option, int timeout);

        /// <summary>電源状態確認</summary>
        /// <param name="powerState">電源状態</param>
        /// <returns>結果コード（0：成功）</returns>
        uint PowerCheck(bool useMachineName, string machineName, Ipv4Address ipAddress, string userName, string password, string option, int timeout, ref uint powerState);

        /// <summary>結果コードに対応するメッセージ</summary>
        string GetMeErrorMessage(uint errorCode);
    }
}
