/*
 * Contract for a field's numeric value: measuring characters, limiting length and maximum, parsing
 * and rendering text with casing, and filtering keys.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.CompoundPart
{
	/// <summary>
	/// IValueFormatter の概要の説明です。
	/// </summary>
	internal interface IValueFormatter
	{
		Size GetCharacterSize(Graphics g,Font font,CharacterCasing casing);
		int MaxFieldLength { get; }
		int MaxValue(int fieldLength);
		int Value(string text);
		string ValueText(int value,CharacterCasing casing);
		bool IsValidKey(KeyEventArgs e);
		string RegExString { get; }
	}
}
