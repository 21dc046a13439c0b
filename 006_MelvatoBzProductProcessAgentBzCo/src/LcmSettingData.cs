namespace Melvato.BzProduct.Process.Agent.BzConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using Melvato.Common;

    /// <summary>
    /// Log Control Module 用設定ファイル情報 (SKCONFIG.DLL の LCM 設定、INI 形式のテキスト)。
    /// BzClientData と同じく、ファイルパスまたはバッファから読み込み、ファイルパスまたはバッファへ書き込む。
    /// セクションとキーは読み込んだテキストのものをそのまま保持する。
    /// </summary>
    [Serializable]
    public class LcmSettingData
    {
        /// <summary>
        /// セクション名 → (キー名 → 値)。読み込んだ順に保持する。
        /// </summary>
        protected List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections;

        public LcmSettingData()
        {
            this.InitializeData();
        }

        public void InitializeData()
        {
            sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        }

        /// <summary>
        /// 保持しているセクションとキーの値
        /// </summary>
        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Sections
        {
            get { return sections; }
        }

        /// <summary>
        /// 設定情報を読み込む
        /// </summary>
        /// <param name="pathOrBuffer">INI ファイルのパスまたはバッファ。</param>
        /// <param name="isBuffer">バッファの場合 true。</param>
        /// <returns>0:成功、それ以外:エラーコード</returns>
        public int Read(string pathOrBuffer, bool isBuffer)
        {
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            string text;
            if (isBuffer)
            {
                text = pathOrBuffer;
            }
            else
            {
                try
                {
                    text = File.ReadAllText(pathOrBuffer);
                }
                catch (Exception ex)
                {
                    NcLogger.Error(methodBase, "File.ReadAllText() fails. {0}", ex.Message);
                    return BzReturnCode.ERR_FILEIO;
                }
            }

            InitializeData();
            if (text == null)
            {
                return 0;
            }

            List<KeyValuePair<string, string>> current = null;
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new List<KeyValuePair<string, string>>();
                    sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(line.Substring(1, line.Length - 2), current));
                    continue;
                }

                int eq = line.IndexOf('=');
                if (current == null || eq <= 0)
                {
                    continue;
                }
                current.Add(new KeyValuePair<string, string>(line.Substring(0, eq), line.Substring(eq + 1)));
            }

            return 0;
        }

        /// <summary>
        /// 設定情報を書き込む
        /// </summary>
        /// <param name="pathOrBuffer">INI ファイルのパスまたはバッファ。</param>
        /// <param name="isBuffer">バッファの場合 true。</param>
        /// <returns>0:成功、それ以外:エラーコード</returns>
        public int Write(ref StringBuilder pathOrBuffer, bool isBuffer)
        {
            MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            int iRetCode = 0;

            // ファイルに書き込む場合
            if (isBuffer == false)
            {
                try
                {
                    // 書き込む前に、一度ファイルストリームを作成して、ファイルサイズを0にする
                    FileStream fStream = new FileStream(pathOrBuffer.ToString(), FileMode.Create, FileAccess.Write);
                    fStream.Close();
                }
                catch (Exception)
                {
                    NcLogger.Error(methodBase, "FileStream() fails.");
                }
            }

            foreach (var section in sections)
            {
                foreach (var entry in section.Value)
                {
                    if (BzClientData_Util.WriteData(ref pathOrBuffer, isBuffer, section.Key, entry.Key, entry.Value) != 0)
                    {
                        NcLogger.Error(methodBase, "BzClientData_Util.WriteData() fails. [{0}] {1}", section.Key, entry.Key);
                        iRetCode = BzReturnCode.ERR_FILEIO;
                    }
                }
            }

            return iRetCode;
        }
    }
}
