namespace Melvato.Common
{
	/// <summary>
	/// フレームワーク上で動作するプログラム（NbAppProgram / NbServiceProgram）を表すインターフェースです。
	/// </summary>
	public interface INbProgram
	{
	}
}
