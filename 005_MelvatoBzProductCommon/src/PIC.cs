/*
 * Builds and reads product authentication keys. mkpic reads two product property files, packs
 * product identity, version, release type, enabled-function bits and contract data into four
 * 64-bit words, and encodes them with NcCoding.Encode32. getPro, getFunc and ChangeFuncbit decode
 * keys with NcCoding.Decode32 and unpack or replace those words, while isFunc tests one function
 * bit. GetPRT and CvPRT convert the release type between text, number and enum. Invalid
 * definitions, and in getPro and getFunc undecodable keys, raise AbnormalEndException with code
 * 59.
 */
using System;
using System.Diagnostics;
using System.Reflection;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.BzProduct.Common
{
        public class PIC
        {

            /// <summary>
            /// 認証キーを作成して返す
            /// </summary>
            /// <param name="pdgrdFilePath">製品定義ファイル－固定分</param>
            /// <param name="pdptyFilePath">製品定義ファイル－製品毎</param>
            /// <returns>認証キー</returns>
            /// <exception cref="Melvato.Common.AbnormalEndException">認証キー生成に失敗</exception>
            public static string mkpic(string pdgrdFilePath, string pdptyFilePath)
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "Call mkpic({0},{1})", pdgrdFilePath, pdptyFilePath);

                // Both files are loaded into one property set, so every lookup below can see keys
                // from either file.
                PropertyConfigFile pcFile = new PropertyConfigFile("Product Property");
                pcFile.LoadProperty(pdgrdFilePath); //固定分
                pcFile.LoadProperty(pdptyFilePath); //製品毎

                //----------------------------------------
                // 機能のステータスを作る
                string[] funclist = pcFile.SearchKeys("Product.UseFunctional.");
                // Each name from SearchKeys is looked up under both prefixes. Its FunctionalBit
                // entry is a 1-based bit position, so position 3 with the use flag true sets value
                // 4 (1 << 2).
                ulong func = 0;
                foreach (string fstr in funclist)
                {
                    //機能定義の Bit数：定義通り 1 bit で表現される
                    int nbit = pcFile.GetPropertyAsInt("Product.FunctionalBit." + fstr, 0);
                    // A function without a positive bit position stops key creation, since the
                    // shift below needs nbit of at least 1.
                    if (nbit <= 0)
                    {
                        throw new AbnormalEndException(59, NcMessage.GetMessage("BZP-6047"));
                    }

                    //機能定義のステータス：使用することになっている
                    uint st = (uint) (pcFile.GetPropertyAsBool("Product.UseFunctional." + fstr, false) ? 1 : 0);

                    // A disabled function contributes 0 and leaves its bit clear. Functions
                    // sharing one position are OR-ed together.
                    func |= (ulong) st << (nbit - 1);
                }

                BzAgreementInfo aginfo = BzAgreementInfo.GetCurrent(pcFile);

                // Missing keys fall back to these defaults, which the check below rejects.
                // Identity fields default to 0, while level and minor default to -1, so level and
                // minor may legitimately be 0.
                int pc = pcFile.GetPropertyAsInt("Product.ID", 0);
                int gc = pcFile.GetPropertyAsInt("Product.GradeID", 0);
                int cv = pcFile.GetPropertyAsInt("Melvato.ConfigurationVersion", 0);
                // GetPRT gives 0 for a missing or unknown release type, which also fails the check
                // below.
                int prt = GetPRT(pcFile);
                int version = pcFile.GetPropertyAsInt("Product.Version", 0);
                int level = pcFile.GetPropertyAsInt("Product.Level", -1); //0 から
                int minor = pcFile.GetPropertyAsInt("Product.Minor", -1); //0 から

                if (pc <= 0 || gc <= 0
                    || version <= 0 || level < 0 || minor < 0
                    || cv <= 0 || prt <= 0)
                {
                    throw new AbnormalEndException(59, NcMessage.GetMessage("BZP-6047"));
                }

                // 先頭にNC形式使用表示コード
                long lwk = 121L;
                // Each field takes one byte above the fixed low byte: pc in bits 8-15, gc in
                // 16-23, cv in 24-31, prt in 32-39, version in 40-47, level in 48-55 and minor in
                // 56-63. Values are not masked, so a field above 255 overlaps the next byte;
                // getPro reads each byte back with & 0xff.
                ulong v1 = 0; //Version
                v1 = (ulong)minor; lwk = lwk | (long)(v1 << 56);
                v1 = (ulong)level; lwk = lwk | (long)(v1 << 48);
                v1 = (ulong)version; lwk = lwk | (long)(v1 << 40);
                v1 = (ulong)prt; lwk = lwk | (long)(v1 << 32);
                v1 = (ulong)cv; lwk = lwk | (long)(v1 << 24);
                v1 = (ulong)gc; lwk = lwk | (long)(v1 << 16);
                v1 = (ulong)pc; lwk = lwk | (long)(v1 << 8);

                // 次にBzNc形式使用表示コード
                ulong v2, lwk2 = 0x42; //B

                // Above the fixed low byte, this word holds the agreement type in bits 8-15, the
                // customer code from bit 16 and subscriptions from bit 40. getPro reads the last
                // two back as 24-bit fields.
                v2 = (ulong)aginfo.AgreementType; lwk2 |= (v2 << (8 * 1));
                v2 = (ulong)aginfo.CustomerCode; lwk2 |= (v2 << (8 * 2));
                v2 = (ulong)aginfo.Subscriptions; lwk2 |= (v2 << (8 * 5));

                // 次にNC形式使用表示コード（1）
                ulong v3, lwk3 = 0x31; //1

                // The contract start is stored as year offset * 100 + month in bits 8-23, so
                // offset 12 with month 7 gives 1207. Contract months follow from bit 24.
                v3 = (ulong)(aginfo.ContractStartDate.Year - 2000) * 100 + (ulong)aginfo.ContractStartDate.Month; lwk3 |= (v3 << 8);
                v3 = (ulong)aginfo.ContractMonths; lwk3 |= (v3 << (8 * 3));

                //Nc.Coding.Encode32に渡してnckeyを求める
                string nckey = NcCoding.Encode32(unchecked((ulong)lwk), func, lwk2, lwk3);

                // The words go to Encode32 in the order code word, function bits, agreement word,
                // contract word, and the decoding methods rely on that order.
                return nckey;
            }

            /// <summary>
            /// 製品区分の文字列表現から数値表現へ変換する 
            /// </summary>
            /// <param name="pf">製品定義ファイル</param>
            /// <returns>製品区分</returns>
            private static int GetPRT(PropertyConfigFile pf)
            {
                // Comparison is case-insensitive; a value StringUtil.IsNull accepts and any
                // unrecognised text both give 0.
                string key = pf.GetProperty("Product.Release.Type");
                if (NcLogger.ValidDebug())
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "Product.Release.Type = {0}", key);
                }

                if (StringUtil.IsNull(key))
                {
                    return 0;
                }
                else if (key.Equals("Normal", StringComparison.OrdinalIgnoreCase))
                {
                    return 10;
                }
                else if (key.Equals("Freemium", StringComparison.OrdinalIgnoreCase))
                {
                    return 20;
                }
                else if (key.Equals("NotForRelease", StringComparison.OrdinalIgnoreCase))
                {
                    return 30;
                }
                return 0;
            }

            /// <summary>
            /// 製品区分の数値表現から列挙型型表現へ変換する 
            /// </summary>
            /// <param name="pc">製品区分数値表現</param>
            /// <returns>製品区分</returns>
            internal static BzDefine.ProductReleaseType CvPRT(int pc)
            {
                if (NcLogger.ValidDebug())
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "CvPRT(pc = {0})", pc);
                }

                // This is the inverse of GetPRT for 10, 20 and 30. Every other number, including
                // the 0 that GetPRT returns for unknown text, maps to Test.
                switch (pc)
                {
                    case 10:
                        return BzDefine.ProductReleaseType.Normal;

                    case 20:
                        return BzDefine.ProductReleaseType.Freemium;

                    case 30:
                        return BzDefine.ProductReleaseType.NotForRelease;
                }
                return BzDefine.ProductReleaseType.Test;
            }

            /// <summary>
            /// 認証キーをデコードして返す
            /// </summary>
            /// <param name="nckey">認証キー</param>
            /// <param name="pc">出力引数 : 製品識別コード</param>
            /// <param name="gc">出力引数 : 製品グレードコード</param>
            /// <param name="ndbcv">出力引数 : ソフトの設定バージョン</param>
            /// <param name="adbcv">出力引数 : 給付対象データベースの設定バージョン</param>
            /// <param name="vi">出力引数 : 製品バージョン</param>
            /// <param name="aginfo">出力引数 : 製品契約情報</param>
            /// <exception cref="Melvato.Common.AbnormalEndException">認証キーのデコードに失敗</exception>
            public static void getPro(string nckey,
                                out int pc,
                                out int gc,
                                out int ndbcv,
                                out int adbcv,
                                out VersionInfo vi,
                                out BzAgreementInfo aginfo)
            {

                // Decode32 writes its third output into v3 and its fourth into v2, so v3 holds
                // mkpic's agreement word and v2 its contract word. The byte at bit 24 is returned
                // as ndbcv and the one at bit 32 as adbcv.
                ulong v, v1, v2, v3;

                //Nc.Coding.Decode32使用
                try
                {
                    NcCoding.Decode32(nckey, out v, out v1, out v3, out v2);
                }
                catch (NcInvalidArgumentException ign)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "製品識別コード値が不正です。詳細：{0}", ign.Message);
                    NcLogger.WriteException(ign);
                    // A key that fails to decode is logged and then reported as the same
                    // AbnormalEndException that mkpic uses.
                    throw new AbnormalEndException(59, NcMessage.GetMessage("BZP-6047"));
                }

                // code
                pc = unchecked((int)(v >> 8)) & 0xff;

                // grade
                gc = unchecked((int)(v >> 16)) & 0xff;

                //ndbcv
                ndbcv = unchecked((int)(v >> 24)) & 0xff;

                //adbcv
                adbcv = unchecked((int)(v >> 32)) & 0xff;

                // version
                int version = unchecked((int)(v >> 40)) & 0xff;
                int level = unchecked((int)(v >> 48)) & 0xff;
                int minor = unchecked((int)(v >> 56)) & 0xff;
                // Version, level and minor come from the bytes at bits 40, 48 and 56, matching
                // mkpic's layout.
                vi = new VersionInfo(version, level, minor);

                // 契約情報
                int agreementType = unchecked((int)(v3 >> 8)) & 0xff;
                int customerCode = unchecked((int)(v3 >> 16)) & 0xffffff;
                int subscriptions = unchecked((int)(v3 >> 40)) & 0xffffff;

                // This reverses mkpic's date packing: 1207 gives year offset 12 and month 7, and
                // the date is the first of that month. A month outside 1-12 makes the DateTime
                // constructor throw.
                int yearMonth = unchecked((int)(v2 >> 8)) & 0xffff;
                int year = yearMonth / 100;
                int month = yearMonth - year * 100;
                DateTime startDate = new DateTime(year + 2000, month, 1);
                int contractMonths = unchecked((int)(v2 >> 24)) & 0xff;

                // The agreement type byte is cast directly to the enum.
                aginfo = new BzAgreementInfo(
                                                (BzAgreementInfo.AgreementTypeCode)agreementType,
                                                customerCode,
                                                subscriptions,
                                                startDate,
                                                contractMonths
                                            );

            }

                /// <summary>
                /// 認証キーをデコードして機能ビットを返す
                /// </summary>
                /// <param name="nckey">認証キー</param>
                /// <returns>機能ビット</returns>

            public static ulong getFunc(string nckey)
            {
                try
                {
                    ulong v, v1, v2, v3;
                    NcCoding.Decode32(nckey, out v, out v1, out v2, out v3);

                    // Only the second decoded word, mkpic's function bits, is returned. Decode
                    // failures become AbnormalEndException, as in getPro.
                    return v1; //--- 機能ビットを返す
                }
                catch (NcInvalidArgumentException ign)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "製品識別コード値が不正です。詳細：{0}", ign.Message);
                    NcLogger.WriteException(ign);
                    throw new AbnormalEndException(59, NcMessage.GetMessage("BZP-6047"));
                }
            }

                /// <summary>
                /// デコード済みの機能ビットと機能名により当該機能が使えることになっているか調べる
                /// </summary>
                /// <param name="fbit">機能ビット</param>
                /// <param name="fkey">機能名</param>
                /// <returns>使えることになっているときは true</returns>
            public static bool isFunc(ulong fbit, string fkey)
            {
                //機能定義の Bit数：定義通り 0x01 bit で表現される
                int nbit = NcProperty.GetPropertyAsInt("Product.FunctionalBit." + fkey, -1);
                // Bit positions come from the global NcProperty settings, not from the key, and a
                // missing definition (default -1) throws. Positions are 1-based, as in mkpic.
                if (nbit < 0)
                {
                    if (NcLogger.ValidDebug())
                    {
                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "[isFuc] (\"{0}\"): ", fkey);
                    }

                    throw new AbnormalEndException(59, NcMessage.GetMessage("BZP-6047"));
                }

                // With nbit 3 the mask is 4, so fbit 5 gives true and fbit 3 gives false.
                return ((long)fbit & (1L << (nbit - 1))) != 0;
            }

            /// <summary>
            /// 機能ビットを操作した認証キーを作る
            /// </summary>
            /// <param name="pic">認証キー</param>
            /// <param name="newFuncbit">新しい機能ビット</param>
            /// <returns>機能ビットを置き換えた認証キー</returns>
            public static string ChangeFuncbit(string pic, ulong newFuncbit)
            {
                ulong v, v1, v2, v3; NcCoding.Decode32(pic, out v, out v1, out v2, out v3);
                // Only the second word is replaced and the other three are re-encoded unchanged.
                // Exceptions from Decode32 are not wrapped here, unlike getFunc and getPro.
                return NcCoding.Encode32(v, newFuncbit, v2, v3);
            }

        }// class PIC
}// namespace Melvato.BzProduct.Common
