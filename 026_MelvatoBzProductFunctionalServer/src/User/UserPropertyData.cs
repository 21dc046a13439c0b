namespace Melvato.BzProduct.Functional.ServerInterface.User {
    /// <summary>
    /// ユーザ属性情報
    /// </summary>
    public class UserPropertyData {

        /// <summary>
        /// KEY値
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// 値
        /// </summary>
        public string Value { get; set; }
    }
}
