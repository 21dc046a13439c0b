using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
	/// <summary>
	/// Function state report. FcFlag1 and FcFlag2 are nullable and stay null when not set, while
	/// the other numbers always carry a value, zero if left unset.
	/// </summary>
	public class FunctionStateRequestData
	{
        /// <summary> 機能番号 </summary>
        public Int64 FuncNo { get; set; }
        /// <summary> 実施No </summary>
        public int RunProcNo { get; set; }
        /// <summary> 要求No </summary>
        public int ReqNo { get; set; }
        /// <summary> スケジューラー登録 </summary>
        public bool SchFlag { get; set; }
        /// <summary> 機能内容 </summary>
        public string FcContent { get; set; }
        /// <summary> 機能状態 </summary>
        public int FcStatus { get; set; }
        /// <summary> 機能状態フラグ1 </summary>
        public int? FcFlag1 { get; set; }
        /// <summary> 機能状態フラグ2 </summary>
        public int? FcFlag2 { get; set; }
        /// <summary> 機能情報 </summary>
        public string FcInfo { get; set; }
	}
}
