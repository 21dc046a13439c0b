/*
 * Wraps one bool as a BzBaseData model so it can be carried in serialized messages. The base class
 * drives the overridden hooks to get the model name, reset the value, and write or read the body,
 * and the explicit casts convert to and from a plain bool.
 */
using System;
using System.IO;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// Bool型を保持する要素となる属性値のデータモデルです。
    /// </summary>
    [Serializable]
    public class BdBoolData : BzBaseData
    {
        /// <summary>保持するbool値</summary>
        private bool boolValue;

        /// <summary>ディフォルトコンストラクタ</summary>
        public BdBoolData() { }

        /// <summary>値付きのコンストラクタ</summary>
        public BdBoolData(bool val)
        {
            // ここではBoolValueプロパティにアクセスしない。
            this.boolValue = val;
        }

        /// <summary>
        /// このデータモデルが保持する要素となるbool値です。
        /// </summary>
        public bool BoolValue
        {
            get { return boolValue; }
            set { this.boolValue = value; }
        }

        /// <summary>モデル名を返します。</summary>
        /// <returns>モデル名</returns>
        protected override string GetDataModelName()
        {
            return "boolData";
        }

        /// <summary>データを除いた内容のデフォルト値に戻します。</summary>
        protected override void ClearInData()
        {
            // Clearing restores false, the same value a default-constructed instance holds.
            this.boolValue = false;
        }

        /// <summary>
        /// 明示的にboolからBdBoolDataへキャストします。
        /// </summary>
        /// <param name="value">bool型の値</param>
        /// <returns>BdBoolData</returns>
        public static explicit operator BdBoolData(bool value)
        {
            return new BdBoolData(value);
        }

        /// <summary>
        /// 明示的にBdBoolDataからboolへキャストします。
        /// </summary>
        /// <param name="value">BdBoolData</param>
        /// <returns>bool型の値</returns>
        public static explicit operator bool(BdBoolData value)
        {
            // Goes through the property, so casting a null BdBoolData throws
            // NullReferenceException instead of yielding false.
            return value.BoolValue;
        }

        #region ReqMessage

        /// <summary>この要素のデータをシリアライズします。</summary>
        protected override void SerializationDataToBytesBody(MemoryStream ms, BinaryWriter bwriter)
        {
            // BinaryWriter stores a bool as one byte, so the body is exactly one byte; the read
            // below and the length guess of 1 both depend on this.
            bwriter.Write(this.boolValue);
        }

        /// <summary>この要素のデータをデシリアライズします。</summary>
        protected override NcBaseData DeserializationBytesToDataBody(MemoryStream ms, BinaryReader breader)
        {
            // ReadBoolean consumes exactly the one byte written by SerializationDataToBytesBody,
            // leaving the stream positioned after this element.
            this.boolValue = breader.ReadBoolean();

            // エラー無し
            return null;
        }

        /// <summary>
        /// データ長の推測値を返します。
        /// </summary>
        /// <returns>データ長の推測値</returns>
        protected override int GetGuessDataLengthOfSerializationBody()
        {
            // Matches the single byte the body writes, so the guess is exact.
            return 1;
        }

        #endregion
    }
}
