namespace Melvato.Net
{
    /// <summary>
    /// ストリーム1つ分の情報
    /// </summary>
    internal class Win32StreamInfo
    {
        public Win32StreamInfo(string name, long size)
        {
            Name = name;
            Size = size;
        }

        /// <summary>ストリーム名（「:名前:$DATA」の形）</summary>
        public string Name { get; private set; }

        /// <summary>ストリームのサイズ</summary>
        public long Size { get; private set; }
    }
}
