/*
 * Builds a request for the list of update modules: a choice of module type plus the versions to
 * compare, each tagged with the fixed package name "windows".
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Update
{
    /// <summary>
    /// 更新モジュール一覧取得 リクエストデータクラス
    /// </summary>
    public class UpdateModuleListRequest
    {
        /// <summary>
        /// 取得モジュール種別
        /// </summary>
        public enum MODULE_TYPE
        {
            /// <summary>
            /// 指定最新バージョン
            /// </summary>
            SPECIFIC_VERSION,           

            /// <summary>
            /// 全モジュール
            /// </summary>
            ALL_MODULE,

            /// <summary>
            /// 全適用バージョン以下
            /// </summary>
            OVER_CURRENT_VERSION = 3
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateModuleListRequest()
        {
            this.VersionInfoList = new List<VersionInfo>();
        }

        /// <summary>
        /// The constructor does not set this, so it starts as SPECIFIC_VERSION, the enum's zero
        /// value. ALL_MODULE is 1 and OVER_CURRENT_VERSION is 3, so 2 is skipped.
        /// </summary>
        public MODULE_TYPE Type { get; set; }

        [RequestXmlAttribute("version_info", HasChild = true)]
        public List<VersionInfo> VersionInfoList { get; set; }
    }

    public class VersionInfo
    {
        /// <summary>
        /// ウィンドウズ固定
        /// </summary>
        private const string PACKAGE_NAME = "windows";

        /// <summary>
        /// This is the only constructor, so every entry needs a version number and gets the fixed
        /// package name; PackageName can still be changed afterwards.
        /// </summary>
        public VersionInfo(long versionNo)
        {
            this.VersionNo = versionNo;
            this.PackageName = PACKAGE_NAME;
        }

        public long VersionNo { get; set; }
        public string PackageName { get; set; }
    }    
}
