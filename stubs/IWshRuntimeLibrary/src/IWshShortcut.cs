// Stand-in for the Windows Script Host COM interface IWshShortcut (wshom.ocx, WScript.Shell .lnk files).
namespace IWshRuntimeLibrary
{
	/// <summary>A shell shortcut: the members the product sets before Save().</summary>
	public interface IWshShortcut
	{
		string FullName { get; }
		string TargetPath { get; set; }
		string WorkingDirectory { get; set; }
		int WindowStyle { get; set; }
		string IconLocation { get; set; }
		void Save();
	}
}
