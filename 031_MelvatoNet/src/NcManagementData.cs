using System.IO;
using System.Reflection;
using Melvato.Common; 
namespace Melvato.Net
{
	/// <summary>
	/// 管理サーバ通信データ
	/// </summary>
	public class NcManagementData : NcBaseData
	{
		//管理コマンド
		private int mngCode = 0;
		
		/// <summary>
		///  データモデル
		///  シリアライズ、デシリアライズ処理で使用する
		/// </summary>
		protected override string GetDataModelName() {
			// The peer compares its model name with this one on read; a different value makes
			// deserialization return null.
			return "NcManagementData";
		}
		
		/// <summary>
		///  管理コマンドをセットする
		/// </summary>
		/// <param name="c">コマンド</param>
		public void SetMngCode(int c) {
			mngCode = c;
		}
		
		/// <summary>
		/// シリアライズ
		/// </summary>
		/// <param name="ms">MemoryStreamインスタンス</param>
		/// <param name="bwriter">BinaryWriterインスタンス</param>
		protected override void SerializationDataToBytes(MemoryStream ms, BinaryWriter bwriter) {
			MethodBase.GetCurrentMethod();
			//個別情報部送信
			bwriter.Write(ConvertToNet(mngCode));				//管理コマンド
		}

		protected override NcBaseData DeserializationBytesToData(MemoryStream ms, BinaryReader breader) {
			MethodBase.GetCurrentMethod();
			//個別情報受信
			mngCode = ConvertFromNet(breader.ReadInt32());	//管理コマンド
			// Null tells the base class to return this instance.
			return null;
		}

		protected override void ClearInData() {
			mngCode = 0;
		}
		
		protected override int GetGuessDataLengthOfSerialization() {
			// Matches the single 4-byte mngCode written by SerializationDataToBytes.
			return 4;
		}

	}
}
