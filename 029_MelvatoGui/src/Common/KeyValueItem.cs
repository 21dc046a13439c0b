/*
 * Pairs a display string with either a numeric or a string key. Each constructor fixes which kind
 * of key is in use, and ToString returns the display string so list controls show it.
 */
namespace Melvato.Gui.Common
{
	/// <summary>
	/// キーと表示文字列の組を表す
	/// </summary>
	internal class KeyValueItem
	{
		private long longKey;
		private string stringKey;
		private string stringValue;
		/// <summary>
		/// Set only by the constructors; the LongKey and StringKey setters do not change it.
		/// </summary>
		private bool isLongKey;

		public KeyValueItem(long key,string value)
		{
			longKey = key;
			stringValue = value;
			isLongKey = true;
		}

		public KeyValueItem(string key,string value)
		{
			stringKey = key;
			stringValue = value;
			isLongKey = false;
		}

		public long LongKey
		{
			get { return longKey; }
			set { longKey = value; }
		}

		public string StringKey
		{
			get { return stringKey; }
			set { stringKey = value; }
		}

		public string StringValue
		{
			get { return stringValue; }
			set { stringValue = value; }
		}

		public bool IsLongKey
		{
			get { return isLongKey; }
		}

		public override string ToString()
		{
			return stringValue;
		}
	}
}
