/*
 * Holds one process-wide policy mechanism and passes key lookups to it. GetValue returns null
 * until RegistPolicyMechanism has been called, and any later registration replaces the earlier
 * one.
 */
namespace Melvato.Util {
    /// <summary>
    /// ユーティリティーのポリシーを制御するクラスです。
    /// </summary>
    public class NcUtilPolicy : NcUtilObject {

        private static IPolicyMechanism npolicy = null;

        public static void RegistPolicyMechanism( IPolicyMechanism ply ) {
            npolicy = ply ;
        }

        /// <summary>
        /// プロパティ付き構成要素から取得します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns></returns>
        public static string GetValue( string key ) {
            if( npolicy == null ) {
                return null ;
            }
            return npolicy.GetValue( key ) ;
        }
    }
}
