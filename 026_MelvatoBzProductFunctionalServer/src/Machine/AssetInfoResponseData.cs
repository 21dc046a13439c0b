using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--アセット情報レスポンス用
    //-------------------------------------------------------------------------
    public class AssetInfoResponseData
    {
        /// <summary>	管理者ユーザNo </summary>
        public Int64 McAdminUserNo { get; set; }
        /// <summary>	管理者ユーザ名 </summary>
        public string McAdminUserName { get; set; }
        /// <summary>	管理者グループNo </summary>
        public Int64 McAdminGroupNo { get; set; }
        /// <summary>	管理者グループ名 </summary>
        public string McAdminGroupName { get; set; }
    }
}
