// Stand-in for the Windows Script Host COM class WshShellClass (WScript.Shell) of wshom.ocx.
// CreateShortcut returns a shortcut that Save() writes as a freedesktop.org desktop entry
// at the given path, the form of shortcut a Linux desktop reads.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
	/// <summary>WScript.Shell: only shortcut creation.</summary>
	public class WshShellClass
	{
		/// <summary>Returns a shortcut object for the file at <paramref name="pathLink"/>.</summary>
		public object CreateShortcut(string pathLink)
		{
			return new WshShortcut(pathLink);
		}

		private class WshShortcut : IWshShortcut
		{
			public WshShortcut(string fullName)
			{
				FullName = fullName;
				WindowStyle = 1;
			}

			public string FullName { get; private set; }
			public string TargetPath { get; set; }
			public string WorkingDirectory { get; set; }
			public int WindowStyle { get; set; }
			public string IconLocation { get; set; }

			public void Save()
			{
				var icon = IconLocation ?? string.Empty;
				var comma = icon.LastIndexOf(',');
				if (comma >= 0)
				{
					icon = icon.Substring(0, comma);
				}
				var text = new StringBuilder();
				text.Append("[Desktop Entry]\n");
				text.Append("Type=Application\n");
				text.Append("Name=").Append(Path.GetFileNameWithoutExtension(FullName)).Append('\n');
				text.Append("Exec=\"").Append(TargetPath).Append("\"\n");
				if (!string.IsNullOrEmpty(WorkingDirectory))
				{
					text.Append("Path=").Append(WorkingDirectory).Append('\n');
				}
				if (icon.Length > 0)
				{
					text.Append("Icon=").Append(icon).Append('\n');
				}
				File.WriteAllText(FullName, text.ToString(), new UTF8Encoding(false));
			}
		}
	}
}
