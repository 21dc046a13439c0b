/*
 * Holds one code-master entry and plugs into BzBaseData by reporting the runtime type's name as
 * its model name and by resetting itself through reflection. ToString returns CdValue, so lists
 * show the display name.
 */
using System;
using System.Reflection;
using Melvato.Common;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    /// <summary>
    /// コードマスタ
    /// </summary>
    [Serializable()]
    public class CodeMstResponseData : BzBaseData
    {
        protected override string GetDataModelName()
        {
            return this.GetType().Name;
        }

        protected override void ClearInData()
        {
            // Defaults come from a fresh instance of the runtime type, so a subclass resets to its
            // own defaults; Activator throws, outside the try, if that type has no public
            // parameterless constructor.
            var type = this.GetType();
            // デフォルト値のExampleを作って
            var example = Activator.CreateInstance(type);
            foreach (var prop in type.GetProperties())
            {
                // デフォルト値で上書き
                try
                {
                    // A property with no setter or with index parameters throws here, and the
                    // empty catch lets the loop go on with the rest.
                    prop.SetValue(this, prop.GetValue(example, null), null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// コードIDなど
        /// </summary>
        public int CdNo { get; set; }

        /// <summary>
        /// 一覧出力フラグ
        /// trueだったら出力
        /// </summary>
        public bool ShowFlag { get; set; }

        /// <summary>
        /// コードマスタのコード単位でのユニーク
        /// </summary>
        public string CdCode { get; set; }

        /// <summary>
        /// 表示する際の実際の名称
        /// </summary>
        public string CdValue { get; set; }

        /// <summary>
        /// 同一のコードマスタ単位での表示順
        /// </summary>
        public int SortNum { get; set; }

        /// <summary>
        /// 表示名称を返す
        /// </summary>
        public override string ToString()
        {
            return CdValue;
        }
    }
}
