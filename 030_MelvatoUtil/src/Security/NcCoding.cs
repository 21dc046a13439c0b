/*
 * Provides static helpers for several cipher and encoding schemes. Byte and string encryption goes
 * through NcCrypt with a key and IV derived from three secrets. A file format prefixes the data
 * with a 512-byte header that carries a hash, used to verify the output after decryption. Rijndael
 * string and file helpers take their key text from arguments, application properties or registry
 * values, and a password check compares hashed values. A serial format packs four ulong values
 * into a 76-character string with checksums. Unless passed in, key material is read on every call
 * from NcUtilProperty or the HKLM registry key, and the serial helpers share one static Random for
 * filler and prefix characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Melvato.Util.Security
{
    /// <summary>
    /// 暗号化・複合化によるライブラリクラス
    /// </summary>
    public static class NcCoding
    {
        /// <summary>
        /// RijndaelManaged操作の種類を示す
        /// </summary>        
        private enum RijndaelManagedAction
        {
            /// <summary>
            /// Selects the operation in RijndaelManagedAesFile (the two file values) and
            /// RijndaelManagedAesString (the two string values); neither method has a working
            /// branch for the other pair, so a mismatched value ends in their failure result, false
            /// or null.
            /// </summary>
            EncryptOfFile,
            DecryptOfFile,
            EncryptOfString,
            DecryptOfString
        }

        /// <summary>
        /// System.Random（シャッフル用）
        /// </summary>
        private static Random r = new Random(System.DateTime.Now.Second);

        // [署名用の設定]——Start=============================
        #region 基本文字表(64進数表記のためのモノ)
        private static int BASEXX = 40;
        /// <summary>
        /// Digit alphabet for the serial format: a character's index here is its digit value and
        /// BASEXX (40) is the radix, so the array must hold exactly BASEXX distinct characters.
        /// None of them appears in unusedChar or unusedChar2, which lets the decoder strip filler
        /// without losing digits; shuffleChar may overlap because its character is removed by
        /// position, not by value.
        /// </summary>
        private static char[] baseChar = new char[]
        {
            'P','D','Z','Q','B','Y','A','6','F','8',
            'd','o','q','b','a','f','i','G','x','K',
            '1','L','3','2','H','W','T','R','7','c',
            'e','g','h','t','r','S','5','j','N','9'
        };
        #endregion 基本文字表

        #region 不要文字表
        /// <summary>
        /// ランダム文字列表
        /// </summary>
        private static char[] unusedChar = new char[]
        {
            '0','O','U','V','I','M','u','v','z','m',
            'y','E','n','4','l','C','s','p','X','k',
            'w','J'
        };
        /// <summary>
        /// ランダム文字列表
        /// </summary>
        private static char[] unusedChar2 = new char[]
        {
            '$','%','@','#'
        };
        #endregion 不要文字表

        #region シャッフルキー表
        /// <summary>
        /// Candidates for the single character that ToBaseXX(ulong) appends before reversing, so it
        /// ends up first in each 16-character group and ToBaseXX(string) drops it unread.
        /// </summary>
        private static char[] shuffleChar = new char[]
        {
            'x','T','r','F','g','t','i','z','P','V'
        };
        #endregion シャッフルキー表
        // [署名用の設定]——End===============================

        #region For Melvato alpha.

        /// <summary>
        /// レジストリ用1
        /// </summary>
        private const string REGISTRY_A1 = "A1";

        /// <summary>
        /// レジストリ用2
        /// </summary>
        private const string REGISTRY_A2 = "A2";

        /// <summary>
        /// 暗号用バッファサイズ
        /// </summary>
        private const int CryptBuffSize = 4096;

        /// <summary>
        /// SHA384のハッシュサイズ（バイト）
        /// </summary>
        private const int HASH_SIZE = 48;

        /// <summary>
        /// カレントパスを設定する
        /// </summary>
        /// <param name="path"></param>
        public static void SetInstallPath(string path)
        {
            // Forwards the path to the static NcCrypt.SetModulePath; this class keeps no copy of
            // it.
            NcCrypt.SetModulePath(path);
        }

        /// <summary>
        /// 与えられた文字列をエンコードします。
        /// </summary>
        /// <param name="srcString">エンコード対象の文字列</param>
        /// <returns>エンコードされた文字列</returns> 
        public static string EncryptString(string srcString)
        {
            // Uses UTF-16 (Encoding.Unicode) bytes, so the text must come back through
            // DecryptString with the same encoding; a string encrypted through another Encoding
            // overload yields different bytes and will not round-trip through this pair.
            return EncryptString(srcString, Encoding.Unicode);
        }

        /// <summary>
        /// 与えられた文字列を暗号化します。
        /// </summary>
        /// <param name="srcString">エンコード対象の文字列</param>
        /// <param name="s1">暗号キー1</param>
        /// <param name="s2">暗号キー2</param>
        /// <param name="s3">暗号キー3</param>
        /// <returns>暗号文</returns>
        public static string EncryptString(string srcString, string s1, string s2, string s3)
        {
            // Same UTF-16 conversion as the one-argument overload, but the three secrets come from
            // the caller instead of the Crypt.Secret1..3 properties.
            return EncryptString(srcString, Encoding.Unicode, s1, s2, s3);
        }

        /// <summary>
        /// エンコードされた文字列をデコードします。
        /// </summary> 
        /// <returns>デコードされた文字列</returns> 
        public static string DecryptString(string encString)
        {
            // Expects Base64 produced by EncryptString(string); the decrypted bytes are read back
            // as UTF-16.
            return DecryptString(encString, Encoding.Unicode);
        }

        /// <summary>
        /// 与えられた文字を長さにしたパスワードの暗号化文字列のUnicode文字列を返却する
        /// </summary>
        /// <param name="value">暗号化する文字列</param>
        /// <returns>暗号化された文字列</returns> 
        public static string EncryptPolicyValue(string value)
        {
            // Null and empty values are rejected with ArgumentException before any registry
            // lookup.
            if (string.IsNullOrEmpty(value))
                throw new System.ArgumentException("The arguments are null. ");

            // Registry entries A1 and A2 serve as key and IV text; RijndaelManagedAesString turns
            // them into 16-byte arrays for the 128-bit case, and a null or empty value makes
            // GetCryptKey and GetCryptIV read the same entries again.
            string key1 = GetRegistry(REGISTRY_A1);
            string key2 = GetRegistry(REGISTRY_A2);

            // Returns null instead of throwing when preparation or encryption fails, because
            // RijndaelManagedAesString catches and logs its own errors.
            return NcCoding.EncryptOfStringAes128(value, key1, key2);
        }

        /// <summary>
        /// 与えられた文字を長さにしたパスワードの複合化文字列を返却する
        /// </summary>
        /// <param name="value">複合化する文字列</param>
        /// <returns>複合化された文字列</returns> 
        public static string DecryptPolicyValue(string value)
        {
            // Same argument rule as EncryptPolicyValue: null or empty input throws before any
            // decryption attempt.
            if (string.IsNullOrEmpty(value))
                throw new System.ArgumentException("The arguments are null. ");

            string retVal;
            try
            {
                // The registry reads sit inside the try, so any exception here, including one from
                // the registry, is logged and treated as a failed AES128 attempt rather than
                // thrown.
                string key1 = GetRegistry(REGISTRY_A1);
                string key2 = GetRegistry(REGISTRY_A2);
                retVal = NcCoding.DecryptOfStringAes128(value, key1, key2);
            }
            catch (System.Exception ex)
            {
                NcUtilLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "[Nc]DecryptOfStringAes128:{0}", ex.Message);
                // null marks the first attempt as failed so the AES256 fallback below runs.
                retVal = null;
            }

            // 空文字であればAES256でトライ
            if (string.IsNullOrEmpty(retVal))
            {
                // Reached when AES128 threw, returned null or produced an empty string. The
                // fallback uses the policy secrets from properties with the plain UTF-8
                // derivation, each resized to 32 bytes with a 256-bit block, and its result,
                // possibly null, is returned without further checks.
                NcUtilLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "[Nc]AES128で複合化できなかったため、AES256でトライ");

                retVal =
                    NcCoding.DecryptOfStringAes256(
                        value,
                        NcUtilProperty.GetProperty("Crypt.Policy.Secret1"),
                        NcUtilProperty.GetProperty("Crypt.Policy.Secret2"));
            }

            return retVal;
        }

        /// <summary>
        /// 与えられたDB接続パスワードの暗号化文字列を返却する
        /// </summary>
        /// <param name="value">暗号化する文字列</param>
        /// <returns>暗号化された文字列</returns> 
        public static string EncryptDBValue(string value)
        {
            // Null or empty input maps to an empty string, so the caller never receives a marker
            // without ciphertext.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // A leading '*' marks a value as already encrypted and it is returned as is, which
            // makes repeated calls idempotent; an asterisk elsewhere in the text does not count.
            if (value.Contains(@"*") && value.IndexOf('*') == 0)
                return value;

            // Key and IV text come from the DataAccess.UserID and DataAccess.Password properties
            // through the SHA-256 derivation: a 32-byte key, the IV hash folded to 16 bytes, and a
            // 128-bit block. If encryption fails the inner call returns null, and the
            // concatenation then yields just "*".
            return "*" + NcCoding.EncryptOfStringAes256_DB(
                value,
                NcUtilProperty.GetProperty("DataAccess.UserID"),
                NcUtilProperty.GetProperty("DataAccess.Password"));
        }

        /// <summary>
        /// 与えられたDB接続パスワードの複合化文字列を返却する
        /// </summary>
        /// <param name="value">複合化する文字列</param>
        /// <returns>複合化された文字列</returns> 
        public static string DecryptDBValue(string value)
        {
            // Mirrors EncryptDBValue: empty or null input gives an empty string.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Values without a leading '*' count as plain text and are returned unchanged, so
            // configuration may hold either form.
            if (!value.Contains(@"*") || value.IndexOf('*') != 0)
                return value;

            // TrimStart removes every leading asterisk, not only one, before the Base64 text is
            // decrypted with the same property-derived SHA-256 key and IV that EncryptDBValue
            // uses; a decryption failure returns null.
            return NcCoding.DecryptOfStringAes256_DB(
                value.TrimStart('*'),
                NcUtilProperty.GetProperty("DataAccess.UserID"),
                NcUtilProperty.GetProperty("DataAccess.Password"));
        }

        #endregion

        #region 文字列の暗号化・複合化

        /// <summary>
        /// 与えられた文字列を暗号化する。
        /// </summary>
        /// <param name="srcString">エンコード対象の文字列</param>
        /// <param name="enc">文字列に使用されているCharacter Encoding情報</param>
        /// <returns>エンコードされた文字列</returns> 
        public static string EncryptString(string srcString, Encoding enc)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();
            // 引数チェック
            if (string.IsNullOrEmpty(srcString))
            {
                throw new System.ArgumentException("The arguments are null. ");
            }

            // Converts with the caller's encoding, encrypts through EncryptByte with the
            // Crypt.Secret1..3 properties, and Base64-encodes the result so binary ciphertext can
            // travel as text.
            return Convert.ToBase64String(EncryptByte(enc.GetBytes(srcString)));
        }

        /// <summary>
        /// 与えられた文字列を暗号化する。
        /// </summary>
        /// <param name="srcString">エンコード対象の文字列</param>
        /// <param name="enc">文字列に使用されているCharacter Encoding情報</param>
        /// <param name="s1">暗号キー1</param>
        /// <param name="s2">暗号キー2</param>
        /// <param name="s3">暗号キー3</param>
        /// <returns>暗号文</returns>
        public static string EncryptString(string srcString, Encoding enc, string s1, string s2, string s3)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();
            // 引数チェック
            if (string.IsNullOrEmpty(srcString))
            {
                throw new System.ArgumentException("The arguments are null. ");
            }

            // Same as the overload above but with secrets from the caller, which must match those
            // later given to DecryptByte.
            return Convert.ToBase64String(EncryptByte(enc.GetBytes(srcString), s1, s2, s3));
        }

        /// <summary>
        /// 与えられた文字列をデコードする。
        /// </summary>
        /// <param name="encString">デコード対象の文字列</param>
        /// <param name="enc">文字列に使用されているCharacter Encoding情報</param>
        /// <returns>デコードされた文字列</returns>
        public static string DecryptString(string encString, Encoding enc)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();
            // 引数チェック
            if (string.IsNullOrEmpty(encString))
            {
                throw new System.ArgumentException("The arguments are null. ");
            }

            // FromBase64String throws FormatException on text that is not valid Base64; that
            // exception is not caught here.
            byte[] outBytes = DecryptByte(Convert.FromBase64String(encString));

            // The encoding must match the one used for encryption; a mismatch gives garbled text
            // rather than an error.
            return enc.GetString(outBytes);
        }

        #endregion 文字列の暗号化・複合化

        #region Byte配列のの暗号化・複合化

        /// <summary>
        /// 暗号化します
        /// </summary>
        /// <param name="srcBytes">暗号化する文字列のバイト配列</param>
        /// <returns>暗号化された文字列</returns> 
        public static byte[] EncryptByte(byte[] srcBytes)
        {
            // 引数チェック
            if (srcBytes == null)
            {
                // Only null is rejected; an empty array is passed on to NcCrypt.
                throw new System.ArgumentNullException("The arguments are null. ");
            }

            // The secrets are read from properties on every call, so a changed property takes
            // effect on the next call with no cached state.
            string s1 = NcUtilProperty.GetProperty("Crypt.Secret1");
            string s2 = NcUtilProperty.GetProperty("Crypt.Secret2");
            string s3 = NcUtilProperty.GetProperty("Crypt.Secret3");

            // 暗号文にして返す
            return EncryptByte(srcBytes, s1, s2, s3);
        }

        /// <summary>
        /// エンコードされた文字列(Byte配列)をデコードする。
        /// </summary>
        /// <param name="srcBytes">デコード対象のString</param> 
        /// <returns>デコードされた文字列</returns>
        public static byte[] DecryptByte(byte[] srcBytes)
        {
            // 引数チェック
            if (srcBytes == null)
            {
                throw new System.ArgumentNullException("The arguments are null. ");
            }

            // Must read the same three properties as EncryptByte(byte[]) for a round trip to work.
            string s1 = NcUtilProperty.GetProperty("Crypt.Secret1");
            string s2 = NcUtilProperty.GetProperty("Crypt.Secret2");
            string s3 = NcUtilProperty.GetProperty("Crypt.Secret3");

            // 暗号文にして返す
            return DecryptByte(srcBytes, s1, s2, s3);
        }

        /// <summary>
        /// 暗号化します
        /// <para>Unicodeでアクセス可能なbyteの暗号文字列Byte配列を返却する</para>
        /// </summary>
        /// <param name="srcBytes">エンコード対象の文字列Byte配列</param>
        /// <param name="s1">暗号キー1</param>
        /// <param name="s2">暗号キー2</param>
        /// <param name="s3">暗号キー3</param>
        /// <returns>暗号文</returns>
        public static byte[] EncryptByte(byte[] srcBytes, string s1, string s2, string s3)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            // 引数チェック 
            if (StringUtil.IsNull(s1) || StringUtil.IsNull(s2) || StringUtil.IsNull(s2))
            {
                throw new NcFileOperationException("Encrypted information is not specified.");
            }

            // 引数チェック  
            byte[] key = null;
            byte[] iv = null;
            // The encryption and decryption overloads both build the key and IV through this same
            // call, so a round trip needs the same three secrets on both sides.
            NcCoding.MakeKeyIV(s1, s2, s3, out key, out iv);

            // The output buffer is allocated at the input length and passed by reference, so the
            // returned array is whatever ret refers to after NcCrypt returns.
            byte[] ret = new byte[srcBytes.Length];
            NcCrypt cr = new NcCrypt();
            cr.EncryptMessage(srcBytes, (uint)srcBytes.Length, ref ret, key, iv, null);

            return ret;
        }

        /// <summary>
        /// 暗号化された文字列Byte配列を元のバイト列に戻して返す
        /// </summary> 
        /// <param name="srcBytes">デコード対象のString</param>
        /// <param name="s1">暗号キー1</param>
        /// <param name="s2">暗号キー2</param>
        /// <param name="s3">暗号キー3</param>
        /// <returns>デコードされた文字列</returns>
        public static byte[] DecryptByte(byte[] srcBytes, string s1, string s2, string s3)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();
            // 引数チェック
            if (StringUtil.IsNull(s1) || StringUtil.IsNull(s2) || StringUtil.IsNull(s2))
            {
                throw new NcFileOperationException("Encrypted information is not specified.");
            }

            byte[] key = null;
            byte[] iv = null;
            NcCoding.MakeKeyIV(s1, s2, s3, out key, out iv);

            // Same sizing rule as EncryptByte: a buffer of the input length, handed to NcCrypt by
            // reference.
            byte[] ret = new byte[srcBytes.Length];
            NcCrypt cr = new NcCrypt();
            cr.DecryptMessage(srcBytes, (uint)srcBytes.Length, ref ret, key, iv, null);

            return ret;
        }

        #endregion Byte配列のの暗号化・複合化

        #region ファイルの暗号化・複合化

        /// <summary>
        /// ファイルを暗号化して別ファイルに保存します
        /// </summary>
        /// <param name="srcFilePath">暗号化するファイルのパス</param>
        /// <param name="dstFilePath">暗号化後ファイルのパス</param>
        public static void EncryptOfFile(string srcFilePath, string dstFilePath)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            // ファイルの存在チェック
            if (!FileUtil.ExistFile(srcFilePath))
            {
                // Fails before any key work or output file creation, so a missing source leaves
                // the destination untouched.
                throw new NcFileOperationException(StringUtil.Format("'{0}' Not found.", srcFilePath));
            }

            // Reads the same Crypt.Secret1..3 properties as EncryptByte, so files and byte arrays
            // share one key and IV.
            string s1 = NcUtilProperty.GetProperty("Crypt.Secret1");
            string s2 = NcUtilProperty.GetProperty("Crypt.Secret2");
            string s3 = NcUtilProperty.GetProperty("Crypt.Secret3");

            if (StringUtil.IsNull(s1) || StringUtil.IsNull(s2) || StringUtil.IsNull(s2))
            {
                throw new NcFileOperationException("Encrypted information is not specified.");
            }

            // 暗号化・複合化にて使用する暗号キー情報を初期化する
            byte[] key = null;
            byte[] iv = null;
            // The NcCrypt key and IV go to FileUtil.CreateEncryptBinaryWriter below; DecryptOfFile
            // must derive them from the same properties.
            NcCoding.MakeKeyIV(s1, s2, s3, out key, out iv);

            NcUtilLogger.Debug(mse, "[Nc] Enc \"{0}\"->\"{1}\"", srcFilePath, dstFilePath);

            // Read by the finally block: it stays false on any failure so the partly written
            // destination is deleted.
            bool normal = false;

            FileStream target = null;
            FileStream outStream = null;

            try
            {
                // 暗号化のバッファを作る
                byte[] buff = new byte[CryptBuffSize];
                // Hash of the plain source, stored in the header so decryption can verify the
                // restored bytes.
                byte[] hash = FileUtil.GetHashSHA256(srcFilePath);

                NcUtilLogger.Debug(mse, "[Nc] Enc Hash Length={0}", hash.Length);

                // The destination is opened with write-through and wrapped by FileUtil in an
                // encrypting writer, so everything written to bw, header included, is encrypted.
                target = FileUtil.OpenWriteFileStreamWithWriteThrough(dstFilePath);
                BinaryWriter bw = FileUtil.CreateEncryptBinaryWriter(target, key, iv);

                // The source is read plain; its hash was already taken before it was opened here.
                outStream = FileUtil.OpenReadFileStream(srcFilePath);
                BinaryReader br = new BinaryReader(outStream);

                // ランダムの乱数を用意
                Random rnd = new Random();
                // Fills the first 512 bytes with random values; only the marker bytes, the length
                // field and the hash overwrite parts of it, so the rest of the header is noise.
                for (int ii = 0; ii < 512; ii++)
                {
                    buff[ii] = (byte)rnd.Next();
                }

                // 見分けのためのひとつの記号を入れる
                buff[1] = 0x24;
                // With the line above, these set fixed marker bytes at offsets 1, 2, 5 and 63; the
                // decrypting code in this class reads only the length field and the hash, not
                // these markers.
                buff[2] = 0x51;
                buff[5] = 0x40;
                buff[63] = 0xff;

                // ハッシュのサイズを入れる
                buff[10] = (byte)((hash.Length & 0xFF000000) >> 24);
                // With the line above, these store hash.Length big-endian at offsets 10 to 13,
                // which PickoutHashData reads back; a length of 32, for example, is stored as 0,
                // 0, 0, 32. Offsets 14 to 16 stay random.
                buff[11] = (byte)((hash.Length & 0x00FF0000) >> 16);
                buff[12] = (byte)((hash.Length & 0x0000FF00) >> 8);
                buff[13] = (byte)(hash.Length & 0x000000FF);

                // ハッシュを入れる
                int ostart = 17;
                // Hash bytes start at offset 17 and must end before offset 512 to stay inside the
                // header, which holds for any hash of up to 495 bytes.
                for (int ii = 0; ii < hash.Length; ii++)
                {
                    buff[ostart] = hash[ii];
                    ostart++;
                }

                // 512バイトを放り込む
                NcUtilLogger.Debug(mse, "[Nc] Enc Write Hash Length={0}", 512);

                // The first read lands right after the header at offset 512 with room for 4096 -
                // 512 = 3584 bytes, so the header and the first data block go out in one write.
                int start = 512;
                int len = NcCoding.CryptBuffSize - start;

                // ファイルを書いていく
                long count = 0;
                while (true)
                {
                    // BinaryReader.Read may return fewer bytes than requested; 0 means end of
                    // file.
                    int readlen = br.Read(buff, start, len);
                    if (readlen <= 0)
                        break;

                    // Only the first pass has start > 0, and adding it makes the write cover
                    // header plus data: a 1000-byte source gives one write of 1512 bytes. For an
                    // empty source the loop ends on the first read, so nothing is written, not
                    // even the header.
                    if (start > 0)
                    {
                        readlen += start;
                    }

                    NcUtilLogger.Debug(mse, "[Nc] Enc Write {0} bytes", readlen);
                    bw.Write(buff, 0, readlen);

                    count += readlen;

                    // Later passes use the whole buffer from offset 0.
                    start = 0;
                    len = NcCoding.CryptBuffSize;
                }

                // Closing the writer before setting normal means an error raised while closing
                // still counts as failure and leads to deletion of the output.
                bw.Close();
                normal = true;

                // 512 + バイトを放り込む
                NcUtilLogger.Debug(mse, "[Nc] Enc => 512 + {0} bytes", count);
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(mse, "[Nc] Enc IO Error: {0}", ex.Message);
                // Every failure is rethrown as NcFileOperationException wrapping the cause; the
                // finally block still runs and removes the destination.
                throw new NcFileOperationException("Failed to encrypt the file. ", ex);
            }
            finally
            {
                // クローズ
                if (target != null)
                    target.Dispose();
                if (outStream != null)
                    outStream.Dispose();

                if (!normal)
                {
                    try
                    {
                        // A deletion error is logged as a warning and swallowed so it does not
                        // replace the exception already in flight.
                        FileUtil.DeleteFile(dstFilePath);
                    }
                    catch (Exception ex2)
                    {
                        NcUtilLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "EncryptOfFile() ファイル削除失敗 {0}", ex2.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// ファイルを複合化して別ファイルに保存します
        /// </summary>
        /// <param name="srcFilePath">復号化するファイルのパス</param>
        /// <param name="dstFilePath">複合化したファイルのパス</param>
        public static bool DecryptOfFile(string srcFilePath, string dstFilePath)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            // Returns true only if the hash in the header equals the hash of the written output;
            // on false, or on any exception, the finally block deletes the output file.
            string s1 = NcUtilProperty.GetProperty("Crypt.Secret1");
            string s2 = NcUtilProperty.GetProperty("Crypt.Secret2");
            string s3 = NcUtilProperty.GetProperty("Crypt.Secret3");

            if (StringUtil.IsNull(s1) || StringUtil.IsNull(s2) || StringUtil.IsNull(s2))
            {
                throw new NcFileOperationException("Encrypted information is not specified.");
            }

            // 暗号化・複合化にて使用する暗号キー情報を初期化する
            byte[] key = null;
            byte[] iv = null;
            NcCoding.MakeKeyIV(s1, s2, s3, out key, out iv);

            bool normal = false;

            FileStream outFileStream = null;
            FileStream fileStream = null;

            try
            {
                // 出力ファイル
                outFileStream = FileUtil.OpenWriteFileStream(dstFilePath);
                // The output is plain; only the input goes through the decrypting reader created
                // below with the NcCrypt key and IV.
                BinaryWriter bw = new BinaryWriter(outFileStream);

                // 暗号化されたファイルを開く
                fileStream = FileUtil.OpenReadFileStream(srcFilePath);

                // あわせて暗号化・複合化 オブジェクトを生成する
                BinaryReader crypto = FileUtil.CreateDecryptBinaryReader(fileStream, key, iv);

                // Stays null until the header has been parsed; this null check makes the header
                // skip happen exactly once.
                byte[] hash = null;

                byte[] buff = new byte[NcCoding.CryptBuffSize];
                long count = 0;
                int start = 0;
                while (true)
                {
                    // The decrypting reader can return short reads, so the running count, not the
                    // length of a single read, decides when 512 bytes have arrived.
                    int len = crypto.Read(buff, 0, NcCoding.CryptBuffSize);
                    if (len <= 0)
                        break;

                    count += len;

                    // Chunks read while the running total is below 512 are not written. The first
                    // chunk that brings the total to 512 or more is taken to begin with the
                    // header: PickoutHashData parses it from offset 0 and its first 512 bytes are
                    // skipped. A single 1512-byte read, for example, writes bytes 512 to 1511, the
                    // 1000 data bytes.
                    if (count >= 512)
                    {
                        if (hash == null)
                        {
                            hash = NcCoding.PickoutHashData(buff);

                            start = 512;
                            len -= 512;
                        }
                        else
                        {
                            // After the header, each chunk is written whole from offset 0.
                            start = 0;
                        }

                        bw.Write(buff, start, len);
                    }
                }

                // The output is closed before hashing so the hash covers every written byte;
                // closing the reader then closes the stream it wraps.
                outFileStream.Close();
                crypto.Close();

                // ハッシュを計算して比較する
                byte[] outHash = FileUtil.GetHashSHA256(dstFilePath);

                // A mismatch returns false and leaves normal false, so the finally block deletes
                // the output.
                normal = ByteUtil.CompareBytes(hash, outHash);
                return normal;
            }
            catch (IOException ex)
            {
                // Only IOException is wrapped; other exception types propagate unchanged, and in
                // both cases the output is deleted because normal is still false.
                NcUtilLogger.Error(mse, "[Nc] Dec IO Error: {0}", ex.Message);
                throw new NcFileOperationException("Failed to decrypt. ", ex);
            }
            finally
            {
                if (outFileStream != null)
                    outFileStream.Dispose();
                if (fileStream != null)
                    fileStream.Dispose();

                if (!normal)
                {
                    try
                    {
                        FileUtil.DeleteFile(dstFilePath);
                    }
                    catch (Exception ex2)
                    {
                        NcUtilLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "EncryptOfFile() ファイル削除失敗 {0}", ex2.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// ファイルを複合化して MemoryStream に返します
        /// </summary>
        /// <param name="srcFilePath">暗号化ファイルパス</param>
        /// <returns>複合化した MemoryStream</returns>
        public static Stream DecryptOfFile(string srcFilePath)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            // Same header format and verification as the file-to-file overload, but the plain
            // bytes go into a MemoryStream that the caller receives and must dispose; a hash
            // mismatch throws instead of returning false.
            string s1 = NcUtilProperty.GetProperty("Crypt.Secret1");
            string s2 = NcUtilProperty.GetProperty("Crypt.Secret2");
            string s3 = NcUtilProperty.GetProperty("Crypt.Secret3");

            if (StringUtil.IsNull(s1) || StringUtil.IsNull(s2) || StringUtil.IsNull(s2))
            {
                throw new NcFileOperationException("Encrypted information is not specified.");
            }

            // 暗号化・複合化にて使用する暗号キー情報を初期化する
            byte[] key = null;
            byte[] iv = null;
            NcCoding.MakeKeyIV(s1, s2, s3, out key, out iv);

            MemoryStream ms = null;
            FileStream fileStream = null;

            try
            {
                // 出力
                ms = new MemoryStream((int)FileUtil.GetFileSize(srcFilePath));
                // The MemoryStream is expandable, so the capacity taken from the encrypted file
                // size is only a starting size.
                BinaryWriter bw = new BinaryWriter(ms);

                // 暗号化されたファイルを開く
                fileStream = FileUtil.OpenReadFileStream(srcFilePath);

                // あわせて暗号化・複合化 オブジェクトを生成する
                BinaryReader crypto = FileUtil.CreateDecryptBinaryReader(fileStream, key, iv);

                byte[] hash = null;

                byte[] buff = new byte[NcCoding.CryptBuffSize];
                long count = 0;
                int start = 0;
                while (true)
                {
                    int len = crypto.Read(buff, 0, NcCoding.CryptBuffSize);
                    if (len <= 0)
                        break;

                    count += len;

                    if (count >= 512)
                    {
                        if (hash == null)
                        {
                            hash = NcCoding.PickoutHashData(buff);

                            start = 512;
                            len -= 512;
                        }
                        else
                        {
                            start = 0;
                        }

                        bw.Write(buff, start, len);
                    }
                }

                // Position is reset to 0 before the hash pass and again before returning, so the
                // caller gets the stream at its first byte whatever the hash pass left behind.
                ms.Position = 0;
                crypto.Close();

                // ハッシュを計算して比較する
                byte[] outHash = FileUtil.GetHashSHA256(ms);

                if (ByteUtil.CompareBytes(hash, outHash))
                {
                    ms.Position = 0;

                    NcUtilLogger.Trace(mse, "[Nc] 復号化されたメモリサイズ = {0:N0} bytes", ms.Length);
                    return ms;
                }
                else
                {
                    throw new NcFileOperationException("Failed to verify the decryption. ");
                }
            }
            catch (IOException ex)
            {
                NcUtilLogger.Error(mse, "[Nc] Dec IO Error: {0}", ex.Message);
                throw new NcFileOperationException("Failed to decrypt. ", ex);
            }
            finally
            {
                // Only the file is disposed here; on success the MemoryStream belongs to the
                // caller.
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }

        /// <summary>
        /// ファイルを複合化して string で返します（バイナリファイルには使用しないこと）
        /// </summary>
        /// <param name="srcFilePath">暗号化ファイルパス</param>
        /// <returns>複合化した String</returns>
        public static string DecryptToStringOfFile(string srcFilePath)
        {
            // UTF-8 is the default text encoding for decrypted files.
            return DecryptToStringOfFile(srcFilePath, Encoding.UTF8);
        }

        /// <summary>
        /// ファイルを複合化して string で返します（バイナリファイルには使用しないこと）
        /// </summary>
        /// <param name="srcFilePath">暗号化ファイルパス</param>
        /// <param name="encoding">変換して文字列化する方の文字コード</param>
        /// <returns>複合化した String</returns>
        public static string DecryptToStringOfFile(string srcFilePath, Encoding encoding)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            int baseSize = NcCoding.CryptBuffSize;
            try
            {
                // The file size only presets the StringBuilder capacity; if reading it fails, the
                // 4096 buffer size stays as the starting capacity.
                baseSize = (int)FileUtil.GetFileSize(srcFilePath);
            }
            catch (Exception)
            {
                
            }

            StringBuilder buff = new StringBuilder(baseSize);

            // DecryptOfFile runs before the try, so its own NcFileOperationException, a
            // verification failure included, reaches the caller without the wrapping and logging
            // below.
            StreamReader sr = new StreamReader(NcCoding.DecryptOfFile(srcFilePath), encoding);
            try
            {
                while (true)
                {
                    string s = sr.ReadLine();
                    if (s == null)
                        break;

                    // AppendLine writes Environment.NewLine after every line, so original line
                    // endings are normalized and a final newline is added even when the file had
                    // none: text "a", line feed, "b" comes back as "a", NewLine, "b", NewLine.
                    buff.AppendLine(s);
                }
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(mse, "[Nc] Dec Error: {0} {1}", StringUtil.GetClassName(ex), ex.Message);
                throw new NcFileOperationException("Failed to decrypt. ", ex);
            }
            finally
            {
                // Disposing the reader also disposes the MemoryStream returned by DecryptOfFile.
                sr.Dispose();
            }

            return buff.ToString();
        }

        /// <summary>
        /// ファイルから512バイトの文字列を拾って、そのハッシュ値を返す
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] PickoutHashData(byte[] data)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            int i = 0;
            int size = 0;

            // Rebuilds the big-endian 32-bit length that EncryptOfFile stored at offsets 10 to 13;
            // bytes 0, 0, 1, 4 give (1 << 8) | 4 = 260.
            i = data[10];
            i <<= 24;
            size |= i;

            i = data[11];
            i <<= 16;
            size |= i;

            i = data[12];
            i <<= 8;
            size |= i;

            i = data[13];
            size |= i;

            NcUtilLogger.Debug(mse, "[Nc] Dec Hash Length={0}", size);

            // The hash is copied from offset 17 onward, matching EncryptOfFile, so data must hold
            // at least 17 + size bytes or the copy throws IndexOutOfRangeException.
            byte[] ret = new byte[size];
            int start = 17;
            for (int ii = 0; ii < size; ii++)
            {
                ret[ii] = data[start];
                start++;
            }

            return ret;
        }

        #endregion ファイルの暗号化・複合化

        #region パスワードの暗号化/認証

        /// <summary>
        /// Hashes the UTF-8 bytes of the password with SHA-384 (48 bytes) and prefixes the hex text
        /// with a fixed four-character tag, giving 4 + 96 = 100 characters when ToHexString emits
        /// two characters per byte, the length VerifyPassword demands. A null password throws from
        /// GetBytes.
        /// </summary>
        public static string EncryptionPassword(string inputPasswd)
        {
            byte[] bInputpasswd = System.Text.UTF8Encoding.UTF8.GetBytes(inputPasswd);
            SHA384Managed sha = new SHA384Managed();
            byte[] outsha = sha.ComputeHash(bInputpasswd);

            return StringUtil.Format("{0}{1}", "DF33", ByteUtil.ToHexString(outsha));
        }

        /// <summary>
        /// Checks a password against a value made by EncryptionPassword, with the stored value's
        /// prefix choosing the path: one prefix accepts any input with only a warning, values
        /// lacking the hash prefix or of the wrong length are refused, and otherwise the 96 hex
        /// characters after the prefix are compared with the hash of the input.
        /// </summary>
        public static bool VerifyPassword(string inputPasswd, string encPasswd)
        {
            if (encPasswd.StartsWith("DA42"))
            {
                NcUtilLogger.Warning(
                    System.Reflection.MethodBase.GetCurrentMethod(),
                    "VerifyPassword()：パスワード無指定");
                return true;
            }
            else if (!encPasswd.StartsWith("DF33"))
            {
                NcUtilLogger.Warning(
                    System.Reflection.MethodBase.GetCurrentMethod(),
                    "VerifyPassword()：不当なパスワードチェックが行われている");
                return false;
            }
            else if (encPasswd.Length != (HASH_SIZE * 2) + 4)
            {
                NcUtilLogger.Warning(
                    System.Reflection.MethodBase.GetCurrentMethod(),
                    "VerifyPassword()：不当なパスワードチェックが行われている");
                return false;
            }

            // SHAを抜き出す
            encPasswd = encPasswd.Substring(4, HASH_SIZE * 2);

            // Both sides drop the four-character prefix and compare only the hex digest;
            // string.Compare is case-sensitive, so the stored hex must use the letter case that
            // ByteUtil.ToHexString produces.
            string a = EncryptionPassword(inputPasswd).Substring(4, HASH_SIZE * 2);
            string b = encPasswd;

            if (string.Compare(a, b) == 0)
                return true;

            // 指定なしならTrueにする
            string dmypasswd = EncryptionPassword(NcUtilProperty.GetProperty("Default.NonPasswordString")).Substring(4, (HASH_SIZE * 2));
            return string.Compare(dmypasswd, encPasswd) == 0;
        }

        #endregion パスワードの暗号化/認証

        #region 言語依存のインスタンスの取得

        /// <summary>
        /// キーを作成する
        /// </summary>
        /// <param name="s1">暗号キー1</param>
        /// <param name="s2">暗号キー2</param>
        /// <param name="s3">暗号キー3</param>
        /// <param name="key">出力のキー（8バイト）</param>
        /// <param name="iv">出力のIV（8バイト）</param>
        public static void MakeKeyIV(string s1, string s2, string s3, out byte[] key, out byte[] iv)
        {
            // Key and IV are allocated at 8 bytes each and passed by reference to NcCrypt, so the
            // callers get whatever NcCrypt leaves in them.
            key = new byte[8];
            iv = new byte[8];

            NcCrypt cr = new NcCrypt();
            cr.melvato2010_version(ref key, ref iv, s1, s2, s3, null, null);
        }
        #endregion 言語依存のインスタンスの取得

        #region シリアル番号系

        public static string Encode32(ulong l1, ulong l2, ulong l3, ulong l4)
        {
            // Output layout, 76 characters: a random character, six checksum characters with a
            // literal 'N' at index 3, then four 16-character groups, each preceded by '-'.
            // Positions 1, 2, 4, 5, 6 and 7 hold CheckSum1(group 2), CheckSum2(group 3),
            // CheckSum1(group 1), CheckSum2(group 2), CheckSum1(group 4) and CheckSum2(group 1),
            // the exact pairs Decode32 checks.
            StringBuilder sb = new StringBuilder(40);

            // 数を32進数に換算して文字列にする
            string s1 = ToBaseXX(l1);

            // Each group mixes random filler with the digits, so encoding the same four numbers
            // twice gives different strings; the checksums are taken over these exact group texts,
            // filler included.
            string s2 = ToBaseXX(l2);
            string s3 = ToBaseXX(l3);
            string s4 = ToBaseXX(l4);

            // Index 0 is random, a digit or a filler character, and Decode32 never reads it.
            sb.Append(getRandChar());
            sb.Append(CheckSum1(s2));
            sb.Append(CheckSum2(s3));
            sb.Append('N');
            sb.Append(CheckSum1(s1));
            sb.Append(CheckSum2(s2));

            sb.Append(CheckSum1(s4));
            sb.Append(CheckSum2(s1));

            sb.Append("-");
            sb.Append(s1);
            sb.Append("-");
            sb.Append(s2);
            sb.Append("-");
            sb.Append(s3);
            sb.Append("-");
            sb.Append(s4);

            return sb.ToString();
        }

        public static void Decode32(string targetStr, out ulong l1, out ulong l2, out ulong l3, out ulong l4)
        {
            // Length 76 follows from Encode32: 8 prefix characters plus four times a dash and a
            // 16-character group, 8 + 4 × 17 = 76.
            if (targetStr.Length != 76)
            {
                throw new NcInvalidArgumentException("The character string is not 76 bytes. ");
            }

            if (targetStr[3] != 'N')
            {
                throw new NcInvalidArgumentException("The incorrect character string is specified.");
            }

            // チェックサムを読む
            char C1 = targetStr[1];
            char C2 = targetStr[2];

            char C3 = targetStr[4];
            char C4 = targetStr[5];

            char C5 = targetStr[6];
            char C6 = targetStr[7];

            // チェックサム以外の文字列を取得
            string s2 = targetStr.Substring(9, 16);
            // Groups start at 9, 26, 43 and 60, each 16 characters long, skipping the dashes at 8,
            // 25, 42 and 59; locals s2 to s5 hold groups 1 to 4, and the dash positions themselves
            // are not checked.
            string s3 = targetStr.Substring(26, 16);
            string s4 = targetStr.Substring(43, 16);
            string s5 = targetStr.Substring(60, 16);

            // Each check compares a stored character with the checksum recomputed over the same
            // group text Encode32 used, and any mismatch throws before a number is returned.
            if (C1 != CheckSum1(s3))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 1");
            }

            if (C2 != CheckSum2(s4))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 2");
            }

            if (C3 != CheckSum1(s2))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 3");
            }

            if (C4 != CheckSum2(s3))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 4");
            }

            if (C5 != CheckSum1(s5))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 5");
            }

            if (C6 != CheckSum2(s2))
            {
                throw new NcInvalidArgumentException("The character string is incorrect. 6");
            }

            // Each group becomes its number again by skipping its first character and dropping
            // filler.
            l1 = ToBaseXX(s2);
            l2 = ToBaseXX(s3);
            l3 = ToBaseXX(s4);
            l4 = ToBaseXX(s5);
        }

        /// <summary>
        /// CheckSum1を生成する
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static char CheckSum1(string s)
        {
            // Adds the UTF-16 code values of all characters and keeps bits 9 to 11 of the sum,
            // since masking with 0x0EF0 and shifting by 8 leaves (sum >> 8) & 0x0E, an even value
            // from 0 to 14. A sum of 1000 (0x3E8) masks to 0x2E0 and shifts to 2, so baseChar[2]
            // is returned.
            int sum = 0;
            for (int ii = 0; ii < s.Length; ii++)
            {
                sum = sum + s[ii];
            }
            sum = (sum & 0x0EF0) >> 8;

            // Values from 0 to 14 pass the modulo by 40 unchanged, so the checksum character is
            // baseChar at that even index.
            int mod = sum % NcCoding.BASEXX;
            if (mod < 0 && NcCoding.BASEXX < mod)
                mod = 0;

            return NcCoding.convertHexXX((ulong)mod);
        }

        /// <summary>
        /// CheckSum2を生成する
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static char CheckSum2(string s)
        {
            int sum = 0;
            for (int ii = 0; ii < s.Length; ii++)
            {
                sum = sum + s[ii];
            }

            // Keeps bits 0 to 3 and bit 7 of the character sum, a value from 0 to 143, then
            // reduces it modulo 40. A sum of 1000 (0x3E8) & 0x8F = 0x88 = 136, and 136 % 40 = 16,
            // so baseChar[16] is returned.
            sum &= 0x008F;

            int mod = sum % NcCoding.BASEXX;
            if (mod < 0 && NcCoding.BASEXX < mod)
                mod = 0;

            return NcCoding.convertHexXX((ulong)mod);
        }

        /// <summary>
        /// Reads a string value from HKEY_LOCAL_MACHINE under the application key given by
        /// NcUtilEnvironment.GetAppRegistry; entries A1 and A2 serve as key and IV text for the
        /// registry-based AES helpers.
        /// </summary>
        private static string GetRegistry(string entry)
        {
            // レジストリから暗号化鍵を取得する
            return
                RegistryUtil.GetString(
                    RegistryUtil.Hkey.LOCAL_MACHINE,
                    NcUtilEnvironment.GetAppRegistry(),
                    entry);
        }

        #endregion シリアル番号系

        #region 内部処理 Shuffle

        /// <summary>
        /// 64進数の表記の文字列を数値に変更する
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static ulong ToBaseXX(string s)
        {
            // 最初の１文字目はスキップ
            char skip = s.Substring(0, 1)[0];
            // The first character is the shuffle key that ToBaseXX(ulong) placed first; it is
            // removed without being checked.
            s = s.Remove(0, 1);

            // 不要文字を除去する
            s = NcCoding.cutUnusedChar(s);

            // After filler removal only digit characters should remain, read with the rightmost as
            // least significant. Remaining text "DZ" gives 1 × 40 + 2 = 42, since 'D' and 'Z' sit
            // at indexes 1 and 2 of baseChar.
            ulong ret = 0;

            int n = 0;
            for (int ii = s.Length - 1; ii >= 0;)
            {
                // A character outside baseChar counts as 0 rather than failing, so catching a
                // mistyped digit is left to the checksum checks in Decode32.
                ulong a = NcCoding.convertLongXX(s[ii]);

                ret += a * (ulong)System.Math.Pow((double)BASEXX, (double)n);

                ii--;
                n++;
            }

            return ret;
        }

        /// <summary>
        /// 10進数を64進数に変更する
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private static string ToBaseXX(ulong num)
        {
            // Builds the group in reverse: digits least significant first with filler mixed in,
            // the shuffle key appended last, then the whole text reversed so the shuffle key comes
            // first and the digits read most significant first.
            StringBuilder sb = new StringBuilder();

            // シリアルから文字列を生成する
            NcCoding.convertBaseXX(sb, num);

            // ここで不要文字を入れる
            while (sb.Length <= 14)
            {
                // Filler is added until the text has 15 characters. A ulong has at most 13 base-40
                // digits, so at least two filler characters always go in, and the group is always
                // 16 characters once the shuffle key is added. A chosen index divisible by 7,
                // including 0, appends at the end; any other index inserts before that character.
                int start = NcCoding.r.Next(0, sb.Length);

                // 7文字か14文字のときは最後につける
                if (start % 7 == 0)
                {
                    sb.Append(NcCoding.getUnusedChar());
                }
                else
                {
                    sb.Insert(start, NcCoding.getUnusedChar());
                }
            }

            // 最後に１文字足す
            char c = getShuffleKey();
            // Appended at the end so the reversal below moves it to the front, where
            // ToBaseXX(string) expects to skip it.
            sb.Append(c);

            return StringUtil.Reverse(sb.ToString());
        }

        /// <summary>
        /// 64進数変換を行う・再帰
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="num"></param>
        private static void convertBaseXX(StringBuilder sb, ulong num)
        {
            // Zero produces "0", which is a filler character rather than a digit, so the decoder
            // strips it and reads the empty digit string as 0.
            if (num <= 0)
            {
                sb.Append("0");
                return;
            }

            // Appends the least significant digit first, and the recursion or the single-digit
            // shortcut below appends the higher ones. For 42: baseChar[2] is appended, then the
            // quotient 1 is below 40 and baseChar[1] follows, low digit to high.
            ulong nm = num / (ulong)NcCoding.BASEXX;
            ulong m = num % (ulong)NcCoding.BASEXX;

            sb.Append(NcCoding.convertHexXX(m));

            if (nm <= 0)
                return;

            if (nm < (ulong)NcCoding.BASEXX)
            {
                sb.Append(NcCoding.convertHexXX(nm));
                return;
            }

            convertBaseXX(sb, nm);
        }

        /// <summary>
        /// 値から64進数表記の表にある文字へ変換する
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private static char convertHexXX(ulong n)
        {
            // Indexes baseChar directly; callers pass values below 40, and anything larger throws
            // IndexOutOfRangeException.
            return baseChar[n];
        }

        /// <summary>
        /// 文字から64進数を引く
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private static ulong convertLongXX(char c)
        {
            // Linear search over the 40 digits; the index found is the digit value.
            for (int ii = 0; ii < baseChar.Length; ii++)
            {
                if (c == baseChar[ii])
                    return (ulong)ii;
            }

            // ありえねーっていう文字なら0
            return 0;
        }

        /// <summary>
        /// 不要文字を１文字返す
        /// </summary>
        /// <returns></returns>
        private static char getUnusedChar()
        {
            // Draws from the shared static Random, which is seeded once from the current second
            // when the class is initialized.
            int index = NcCoding.r.Next(0, unusedChar.Length - 1);
            return unusedChar[index];
        }

        /// <summary>
        /// 不要文字を除去する
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string cutUnusedChar(string s)
        {
            // Keeps, in order, every character that is in neither unusedChar nor unusedChar2.
            StringBuilder sb = new StringBuilder();

            if (true)
            {
                string s1 = s;
                for (int ii = 0; ii < s1.Length; ii++)
                {
                    char c1 = s1[ii];

                    if (!NcCoding.isUnusedChar(c1))
                    {
                        sb.Append(c1);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 全てのリスト
        /// <para>16進数表の３文字と非表記文字２つのランダム文字を１つ返す</para>
        /// </summary>
        /// <returns></returns>
        private static char getRandChar()
        {
            // Chooses the table by the parity of a random number, then picks a character from it;
            // the result only fills index 0 of an Encode32 string.
            int r1 = NcCoding.r.Next(1, 928120);
            if (r1 % 2 == 0)
            {
                int index = NcCoding.r.Next(0, baseChar.Length - 1);
                return baseChar[index];
            }
            else
            {
                int index = NcCoding.r.Next(0, unusedChar.Length - 1);
                return unusedChar[index];
            }
        }

        /// <summary>
        /// シャッフルキーを返す
        /// </summary>
        /// <returns></returns>
        private static char getShuffleKey()
        {
            // The choice has no effect on decoding because this character is skipped by position.
            int index = NcCoding.r.Next(0, shuffleChar.Length - 1);
            return shuffleChar[index];
        }

        /// <summary>
        /// 不必要な記号かどうか
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool isUnusedChar(char c)
        {
            // Scans both filler tables; the characters of unusedChar2 are never produced by
            // getUnusedChar but are still stripped, so they may appear in input without changing
            // the value.
            for (int ii = 0; ii < unusedChar.Length; ii++)
            {
                if (c == unusedChar[ii])
                    return true;
            }

            for (int ii = 0; ii < unusedChar2.Length; ii++)
            {
                if (c == unusedChar2[ii])
                    return true;
            }

            return false;
        }

        #endregion 内部処理 Shuffle

        #region AES128/GM-KEY対応

        /// <summary>
        /// Chooses where DecryptOfStringAes128 and DecryptOfFileAes128 fetch key and IV text. The
        /// later names are aliases with the same numeric values, so a comparison against
        /// REGISTRY_A1_A2 also matches Local and PdzxMove; any value other than 0 or 2 falls to the
        /// policy-property branch in those methods.
        /// </summary>
        public enum SecretKeyPlace
        {
            REGISTRY_A1_A2 = 0,
            NCPROPERTY_SECRET1_SECRET2 = 2,
            NCPROPERTY_POLICY_SECRET1_SECRET2 = 3,

            // Other spellings used by callers.
            Local = REGISTRY_A1_A2,
            PdzxMove = REGISTRY_A1_A2,
            Location2 = NCPROPERTY_SECRET1_SECRET2,
            Ep = NCPROPERTY_POLICY_SECRET1_SECRET2,
        }

        /// <summary>
        /// 文字列をAESで暗号化する
        /// 暗号キーは暗号モジュール内に保存する
        /// </summary>
        /// <param name="target">暗号化する文字列</param>
        /// <returns>暗号化した文字列</returns>
        public static string EncryptOfStringAes128(string target)
        {
            // Passing no key and IV makes GetCryptKey and GetCryptIV fall back to registry entries
            // A1 and A2.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.EncryptOfString, 128, target);
        }

        /// <summary>
        /// 文字列を暗号化する
        /// 暗号キーは指定した文字列を使用する
        /// </summary>
        /// <param name="target">暗号化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>暗号化した文字列</returns>
        public static string EncryptOfStringAes128(string target, string key, string iv)
        {
            // Key and IV text are UTF-8 encoded, then zero-padded or XOR-folded to 16 bytes each;
            // the result is Base64, or null on failure.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.EncryptOfString, 128, target, key, iv);
        }

        /// <summary>
        /// 文字列をAESで複合化する
        /// 暗号キーは暗号モジュール内に保存されているものを使用する
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes128(string target)
        {
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 128, target);
        }

        /// <summary>
        /// 文字列を複合化する
        /// 指定した場所に保存されている鍵を使用する
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <param name="keyPlace">指定場所のenum</param> 
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes128(string target, SecretKeyPlace keyPlace)
        {
            string key;
            string iv;

            // Only the values 0 and 2 are tested explicitly; every other value, including an
            // undefined cast, uses the policy secrets.
            if (keyPlace == SecretKeyPlace.REGISTRY_A1_A2)
            {
                key = GetRegistry(REGISTRY_A1);
                iv = GetRegistry(REGISTRY_A2);
            }
            else if (keyPlace == SecretKeyPlace.NCPROPERTY_SECRET1_SECRET2)
            {
                key = NcUtilProperty.GetProperty("Crypt.Secret1");
                iv = NcUtilProperty.GetProperty("Crypt.Secret2");
            }
            else
            {
                key = NcUtilProperty.GetProperty("Crypt.Policy.Secret1");
                iv = NcUtilProperty.GetProperty("Crypt.Policy.Secret2");
            }

            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 128, target, key, iv);
        }

        /// <summary>
        /// 文字列を複合化する
        /// ※AESではなくGM-KEYで暗号化したファイルを複合化する衣装のメソッドのため、使用しごと
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes128(string target, string key, string iv)
        {
            // Uses the same derivation as EncryptOfStringAes128(string, string, string), so both
            // must get identical key and IV text; any error is logged and gives null.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 128, target, key, iv);
        }

        /// <summary>
        /// 文字列をAESで暗号化する
        /// 暗号キーは暗号モジュール内に保存する
        /// </summary>
        /// <param name="target">暗号化する文字列</param>
        /// <returns>暗号化した文字列</returns>
        public static string EncryptOfStringAes256(string target)
        {
            // 256 sets both key size and block size to 256 bits, with key and IV resized to 32
            // bytes each from the registry values.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.EncryptOfString, 256, target);
        }

        /// <summary>
        /// 文字列を暗号化する
        /// 暗号キーは指定した文字列を使用する
        /// </summary>
        /// <param name="target">暗号化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>暗号化した文字列</returns>
        public static string EncryptOfStringAes256(string target, string key, string iv)
        {
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.EncryptOfString, 256, target, key, iv);
        }

        /// <summary>
        /// 文字列を暗号化する
        /// 暗号キーは指定した文字列を使用する
        /// データベース接続を行う場合はこちらを使用する
        /// </summary>
        /// <param name="target">暗号化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>暗号化した文字列</returns>
        public static string EncryptOfStringAes256_DB(string target, string key, string iv)
        {
            // The trailing true selects the SHA-256 derivation with a 128-bit block, unlike
            // EncryptOfStringAes256(string, string, string), so text encrypted by one cannot be
            // decrypted by the other.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.EncryptOfString, 256, target, key, iv, true);
        }

        /// <summary>
        /// 文字列をAESで複合化する
        /// 暗号キーは暗号モジュール内に保存されているものを使用する
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes256(string target)
        {
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 256, target);
        }

        /// <summary>
        /// 文字列を複合化する
        /// 暗号キーは指定した文字列を使用する
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes256(string target, string key, string iv)
        {
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 256, target, key, iv);
        }

        /// <summary>
        /// 文字列を複合化する
        /// 暗号キーは指定した文字列を使用する
        /// データベース接続を行う場合はこちらを使用する
        /// </summary>
        /// <param name="target">複合化する文字列</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>複合化した文字列</returns>
        public static string DecryptOfStringAes256_DB(string target, string key, string iv)
        {
            // Must be paired with EncryptOfStringAes256_DB, since the plain 256 overload derives a
            // different key and IV and uses a 256-bit block.
            return NcCoding.RijndaelManagedAesString(RijndaelManagedAction.DecryptOfString, 256, target, key, iv, true);
        }

        /// <summary>
        /// ファイルをAESで暗号化する
        /// 暗号キーは暗号モジュール内に保存する
        /// </summary>
        /// <param name="sourcePath">暗号化するファイルのパス</param>
        /// <param name="destPath">暗号化したファイルのパス</param>
        /// <returns>成功ならばtrue、失敗ならばfalse</returns>
        public static bool EncryptOfFileAes128(string sourcePath, string destPath)
        {
            // Null key and IV select the registry-based key material; the result is false on any
            // failure, and a failed run deletes the destination.
            return NcCoding.RijndaelManagedAesFile(RijndaelManagedAction.EncryptOfFile, 128, sourcePath, destPath, null, null);
        }

        /// <summary>
        /// ファイルをAESで暗号化する
        /// 暗号キーは指定した文字列を使用する
        /// </summary>
        /// <param name="sourcePath">暗号化するファイルのパス</param>
        /// <param name="destPath">暗号化したファイルのパス</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>成功ならばtrue、失敗ならばfalse</returns>
        public static bool EncryptOfFileAes128(string sourcePath, string destPath, string key, string iv)
        {
            return NcCoding.RijndaelManagedAesFile(RijndaelManagedAction.EncryptOfFile, 128, sourcePath, destPath, key, iv);
        }

        /// <summary>
        /// ファイルをAESで複合化する
        /// 暗号キーは暗号モジュール内に保存されているものを使用する
        /// </summary>
        /// <param name="sourcePath">複合化するファイルのパス</param>
        /// <param name="destPath">複合化したファイルのファイルのパス</param>
        /// <returns>成功ならばtrue、失敗ならばfalse</returns>
        public static bool DecryptOfFileAes128(string sourcePath, string destPath)
        {
            return NcCoding.RijndaelManagedAesFile(RijndaelManagedAction.DecryptOfFile, 128, sourcePath, destPath, null, null);
        }

        /// <summary>
        /// ファイルをAESで複合化する
        /// 暗号鍵を指定する
        /// </summary>
        /// <param name="sourcePath">複合化するファイルのパス</param>
        /// <param name="destPath">複合化したファイルのファイルのパス</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>成功ならばtrue、失敗ならばfalse</returns>
        public static bool DecryptOfFileAes128(string sourcePath, string destPath, string key, string iv)
        {
            return NcCoding.RijndaelManagedAesFile(RijndaelManagedAction.DecryptOfFile, 128, sourcePath, destPath, key, iv);
        }

        /// <summary>
        /// ファイルをAESで複合化する
        /// 指定した場所の暗号キーを使用する
        /// </summary>
        /// <param name="sourcePath">複合化するファイルのパス</param>
        /// <param name="keyPlace">指定場所のenum</param>
        /// <returns>複合化した Stream</returns>
        public static Stream DecryptOfFileAes128(string sourcePath, NcCoding.SecretKeyPlace keyPlace)
        {
            string key;
            string iv;

            // Same key-source choice as DecryptOfStringAes128(string, SecretKeyPlace), but the
            // file is decrypted into a stream with the 128-bit, non-SHA derivation.
            if (keyPlace == NcCoding.SecretKeyPlace.REGISTRY_A1_A2)
            {
                key = GetRegistry(REGISTRY_A1);
                iv = GetRegistry(REGISTRY_A2);
            }
            else if (keyPlace == NcCoding.SecretKeyPlace.NCPROPERTY_SECRET1_SECRET2)
            {
                key = NcUtilProperty.GetProperty("Crypt.Secret1");
                iv = NcUtilProperty.GetProperty("Crypt.Secret2");
            }
            else
            {
                key = NcUtilProperty.GetProperty("Crypt.Policy.Secret1");
                iv = NcUtilProperty.GetProperty("Crypt.Policy.Secret2");
            }

            return NcCoding.DecryptOfFileAes128(sourcePath, key, iv);
        }

        /// <summary>
        /// ファイルをAESで複合化する
        /// 暗号鍵を指定する
        /// </summary>
        /// <param name="sourcePath">複合化するファイルのパス</param>
        /// <param name="strKey">鍵</param>
        /// <param name="strIv">IV</param>
        /// <returns>複合化した Stream</returns>
        public static Stream DecryptOfFileAes128(string sourcePath, string strKey, string strIv)
        {
            MethodBase mse = MethodBase.GetCurrentMethod();

            // セットアップ
            RijndaelManaged aes;
            byte[] key;
            byte[] iv;
            // A setup failure throws here, unlike the string helpers, which return null.
            if (!NcCoding.PrepareRijndaelManaged(128, strKey, strIv, out aes, out key, out iv, false))
            {
                // 失敗したら止める
                throw new NcFileOperationException("Failed to PrepareRijndaelManaged.");
            }

            MemoryStream ms = null;
            FileStream target = null;
            BinaryReader outStream = null;
            CryptoStream crypto = null;
            try
            {
                // 出力
                ms = new MemoryStream((int)FileUtil.GetFileSize(sourcePath));
                // The file is read through a CryptoStream in read mode, so decrypted bytes go
                // straight into the MemoryStream; there is no header or hash check as in
                // DecryptOfFile.
                BinaryWriter bw = new BinaryWriter(ms);

                // ファイルのオープン
                using (target = FileUtil.OpenReadFileStream(sourcePath))
                using (crypto = new CryptoStream(target, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                using (outStream = new BinaryReader(crypto, Encoding.Default))
                {
                    byte[] buff = new byte[NcCoding.CryptBuffSize];
                    while (true)
                    {
                        int readSize = outStream.Read(buff, 0, NcCoding.CryptBuffSize);
                        if (readSize <= 0)
                            break;

                        bw.Write(buff, 0, readSize);
                    }
                }

                // The using blocks have closed the file and the CryptoStream, which processes the
                // final block; the MemoryStream stays open and rewound for the caller, who owns
                // it.
                ms.Position = 0;
                return ms;
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(
                    MethodBase.GetCurrentMethod(),
                    "DecryptOfFileAes128()で例外が発生。例外内容 = {0}",
                    ex.ToString());

                // Any exception is logged in full and wrapped in NcFileOperationException.
                throw new NcFileOperationException("Failed to decrypt. ", ex);
            }
        }

        /// <summary>
        /// ファイルからハッシュ値を算出する
        /// </summary>
        /// <param name="srcPath">ファイルのパス</param>
        /// <returns>ハッシュ値を算出したファイルのパス</returns>
        public static string ComputeHashSHA512(string srcPath)
        {
            byte[] arrhashValue;
            // FileShare.ReadWrite lets the hash be taken while another process has the file open
            // for writing. The result is the Base64 text of the 64-byte digest, 88 characters
            // long.
            using (FileStream fs = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (SHA512Managed sha512 = new SHA512Managed()) 
                {
                    arrhashValue = sha512.ComputeHash(fs);
                }
                fs.Close();
            }
            return Convert.ToBase64String(arrhashValue);
        }

        /// <summary>
        /// 文字列をAESを使って暗号化する。
        /// </summary>
        /// <param name="action">暗号化するか、複合化するか</param>
        /// <param name="size">入力の文字列</param>
        /// <param name="moji">暗号化した文字列、或いは複合化した文字列。失敗は空文字</param>
        /// <returns>true / false</returns>
        private static string RijndaelManagedAesString(RijndaelManagedAction action, int size, string moji)
        {
            return NcCoding.RijndaelManagedAesString(action, size, moji, null, null);
        }

        /// <summary>
        /// 文字列をAESを使って暗号化する。
        /// </summary>
        /// <param name="action">暗号化するか、複合化するか</param>
        /// <param name="size">鍵のサイズ。128 or 256</param>
        /// <param name="moji">暗号化した文字列、或いは複合化した文字列。失敗は空文字</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>処理が成功すればtrue</returns>
        private static string RijndaelManagedAesString(RijndaelManagedAction action, int size, string moji, string key, string iv)
        {
            return NcCoding.RijndaelManagedAesString(action, size, moji, key, iv, false);
        }

        /// <summary>
        /// 文字列をAESを使って暗号化する。
        /// </summary>
        /// <param name="action">暗号化するか、複合化するか</param>
        /// <param name="size">鍵のサイズ。128 or 256</param>
        /// <param name="moji">暗号化した文字列、或いは複合化した文字列。失敗は空文字</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <param name="isSHA256">キーからSHA256の値を作成するときはtrueを指定する</param>
        /// <returns>処理が成功すればtrue</returns>
        private static string RijndaelManagedAesString(RijndaelManagedAction action, int size, string moji, string key, string iv, bool isSHA256)
        {
            // セットアップ
            RijndaelManaged aes;
            byte[] byKey;
            byte[] byIv;
            // Null or empty key and IV text fall back to the registry values inside GetCryptKey
            // and GetCryptIV. A failed preparation returns null, the same value a failed transform
            // gives, so callers cannot tell the two apart.
            if (!NcCoding.PrepareRijndaelManaged(size, key, iv, out aes, out byKey, out byIv, isSHA256))
            {
                // 失敗したら止める
                return null;
            }

            byte[] cret = null;
            byte[] source = null;

            ICryptoTransform enc = null;
            try
            {
                switch (action)
                {
                    case RijndaelManagedAction.EncryptOfString:
                        // 暗号化の処理
                        source = System.Text.Encoding.UTF8.GetBytes(moji);
                        // RijndaelManaged defaults to CBC mode with PKCS7 padding, so the
                        // ciphertext is padded to whole blocks, and TransformFinalBlock handles
                        // the whole input in one call. With a 128-bit block, 5 bytes of UTF-8
                        // become 16 bytes, then 24 Base64 characters.
                        enc = aes.CreateEncryptor(byKey, byIv);
                        cret = enc.TransformFinalBlock(source, 0, source.Length);
                        return System.Convert.ToBase64String(cret);

                    case RijndaelManagedAction.DecryptOfString:
                        // 複合化の処理
                        source = System.Convert.FromBase64String(moji);
                        // Invalid Base64 or a failed transform throws inside the try and ends in
                        // the logged null result.
                        enc = aes.CreateDecryptor(byKey, byIv);
                        cret = enc.TransformFinalBlock(source, 0, source.Length);
                        return System.Text.Encoding.UTF8.GetString(cret);
                }
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(
                    MethodBase.GetCurrentMethod(),
                    "RijndaelManagedAesString()で例外が発生。例外内容 = {0}",
                    ex.ToString());
            }
            finally
            {
                if (enc != null)
                    enc.Dispose();
            }

            // Reached only after an exception or an action value that matches neither case.
            return null;
        }

        /// <summary>
        /// ファイルをAESで暗号化する
        /// </summary>
        /// <param name="action">暗号化するか、複合化するか</param>
        /// <param name="size">鍵のサイズ。128 or 256</param>
        /// <param name="sourcePath">暗号化/複合化するファイルのパス</param>
        /// <param name="destPath">暗号化/複合化したファイルのパス</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>処理が成功すればtrue</returns>
        private static bool RijndaelManagedAesFile(RijndaelManagedAction action, int size, string sourcePath, string destPath, string strKey, string strIv)
        {
            bool ret = false;

            // セットアップ
            RijndaelManaged aes;
            byte[] key;
            byte[] iv;
            // Both null selects registry key material; if only one is null the second branch runs,
            // and GetCryptKey or GetCryptIV still fills that one from the registry.
            if (strKey == null && strIv == null)
            {
                // 文言なしが与えられたら暗号鍵を指定しない
                if (!NcCoding.PrepareRijndaelManaged(size, out aes, out key, out iv))
                {
                    // 失敗したら止める
                    return false;
                }
            }
            else
            {
                // 与えられてたら暗号キー使って暗号化・複合化を行う
                if (!NcCoding.PrepareRijndaelManaged(size, strKey, strIv, out aes, out key, out iv, false))
                {
                    // 失敗したら止める
                    return false;
                }
            }

            CryptoStream crypto = null;
            FileStream target = null;
            FileStream outStream = null;

            // Compares the path text case-insensitively and returns before the try, so the finally
            // cleanup cannot delete the destination, which here would be the source file.
            if (string.Compare(sourcePath, destPath, true) == 0)
            {
                NcUtilLogger.Error(
                    MethodBase.GetCurrentMethod(),
                    "RijndaelManagedAesFile() 対象ファイルと出力ファイルが同一パスで指定されている。");

                return ret;
            }

            try
            {
                target = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
                // Output is opened with write-through; in both directions the CryptoStream sits on
                // the output side in write mode, so source bytes are transformed as they are
                // written.
                outStream = FileUtil.OpenWriteFileStreamWithWriteThrough(destPath);

                switch (action)
                {
                    case RijndaelManagedAction.EncryptOfFile:
                        // 暗号化の処理
                        crypto = new CryptoStream(outStream, aes.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                        break;

                    case RijndaelManagedAction.DecryptOfFile:
                        // 複合化の処理
                        crypto = new CryptoStream(outStream, aes.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                        break;
                }

                // The using statements dispose in reverse order: the CryptoStream first, which
                // flushes its final block, then the output and input files; the CryptoStream must
                // be disposed before the output file so that last block reaches the file.
                using (target)
                using (outStream)
                using (crypto)
                {
                    CopyStream(target, crypto);
                }

                // Set only after the streams are closed, so an error during the final flush still
                // leaves ret false.
                ret = true;
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(
                    MethodBase.GetCurrentMethod(),
                    "RijndaelManagedAesFile()で例外が発生。例外内容 = {0}",
                    ex.ToString());
            }
            finally
            {
                // Covers the case where an exception struck before the using block took ownership
                // of the streams.
                if (crypto != null)
                    crypto.Dispose();
                if (outStream != null)
                    outStream.Dispose();
                if (target != null)
                    target.Dispose();

                if (!ret)
                {
                    try
                    {
                        // Any failure removes the partial destination; a deletion error is only
                        // logged as a warning.
                        FileUtil.DeleteFile(destPath);
                    }
                    catch (Exception ex2)
                    {
                        NcUtilLogger.Warning(
                            System.Reflection.MethodBase.GetCurrentMethod(),
                            "RijndaelManagedAesFile() ファイル削除失敗 {0}",
                            ex2.ToString());
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// RijndaelManagedクラスのオブジェクトを生成及びセットアップする
        /// </summary>
        /// <param name="aes">RijndaelManagedオブジェクト</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>処理が成功すればtrue</returns>
        private static bool PrepareRijndaelManaged(int size, out RijndaelManaged aes, out byte[] key, out byte[] iv)
        {
            // Null key and IV make GetCryptKey and GetCryptIV read the registry entries.
            return NcCoding.PrepareRijndaelManaged(size, null, null, out aes, out key, out iv, false);
        }

        /// <summary>
        /// RijndaelManagedクラスのオブジェクトを生成及びセットアップする
        /// </summary>
        /// <param name="aes">RijndaelManagedオブジェクト</param>
        /// <param name="key">鍵</param>
        /// <param name="iv">IV</param>
        /// <returns>処理が成功すればtrue</returns>
        private static bool PrepareRijndaelManaged(int size, string key, string iv, out RijndaelManaged aes, out byte[] byKey, out byte[] byiv, bool isSHA256)
        {
            aes = null;
            byKey = null;
            byiv = null;

            try
            {
                // 鍵とIVを事前に作る
                byKey = GetCryptKey(key, isSHA256);
                // Key and IV bytes are built before the RijndaelManaged object, so a registry or
                // encoding failure is caught below and reported as false.
                byiv = GetCryptIV(iv, isSHA256);

                aes = new RijndaelManaged();
                // The KeySize and BlockSize setters throw for sizes RijndaelManaged does not
                // support (128, 192 and 256 bits are accepted), which ends in the catch and false.
                aes.KeySize = size;
                aes.BlockSize = size;
                aes.FeedbackSize = size;

                // The SHA-256 path always uses a 128-bit block with a 32-byte key and a 16-byte
                // IV, whatever key size was requested. The other path resizes both to size / 8
                // bytes, 16 each for 128 and 32 each for 256, because the IV must match the block
                // size, which here follows size.
                if (isSHA256)
                {
                    // 鍵とIVを生成する
                    aes.BlockSize = 128;
                    byKey = ResizeBytesArray(byKey, 32);
                    byiv = ResizeBytesArray(byiv, 16);
                }
                else
                {
                    aes.BlockSize = size;
                    byKey = ResizeBytesArray(byKey, size / 8);
                    byiv = ResizeBytesArray(byiv, size / 8);
                }

                return true;
            }
            catch (Exception ex)
            {
                NcUtilLogger.Error(
                    MethodBase.GetCurrentMethod(),
                    "PrepareRijndaelManaged() 準備中にエラーが発生。例外 = {0}",
                    ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// 鍵を作成して返す
        /// </summary>
        /// <param name="key">鍵の元</param>
        /// <param name="isSHA256">合わせてSHA256でハッシュをかけるときはtrueにする</param>
        /// <returns>鍵</returns>
        private static byte[] GetCryptKey(string key, bool isSHA256)
        {
            // Null or empty text falls back to registry entry A1; if that is null too, the UTF-8
            // conversion throws and the caller's catch turns it into failure.
            if (string.IsNullOrEmpty(key))
                key = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, NcUtilEnvironment.GetAppRegistry(), REGISTRY_A1);

            byte[] ret;
            if (isSHA256)
            {
                // SHA-256 gives 32 bytes whatever the text length, which ResizeBytesArray keeps as
                // is for a 32-byte key.
                using (SHA256Managed sha256 = new SHA256Managed())
                {
                    ret = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
                }
            }
            else
            {
                return System.Text.Encoding.UTF8.GetBytes(key);
            }

            return ret;
        }

        /// <summary>
        /// IVを作成して返す
        /// </summary>
        /// <param name="iv">IVの元</param>
        /// <param name="isSHA256">合わせてSHA256でハッシュをかけるときはtrueにする</param>
        /// <returns>IV</returns>
        private static byte[] GetCryptIV(string iv, bool isSHA256)
        {
            // Same as GetCryptKey but with registry entry A2 as the fallback; the 32-byte SHA-256
            // output is later folded to 16 bytes.
            if (string.IsNullOrEmpty(iv))
                iv = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, NcUtilEnvironment.GetAppRegistry(), REGISTRY_A2);


            byte[] ret;
            if (isSHA256)
            {
                using (SHA256Managed sha256 = new SHA256Managed())
                {
                    ret = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(iv));
                }
            }
            else
            {
                return System.Text.Encoding.UTF8.GetBytes(iv);
            }

            return ret;
        }

        /// <summary>
        /// バイト配列のサイズを合わせる
        /// </summary>
        /// <param name="bytes">対象</param>
        /// <param name="newSize">新しいサイズ</param>
        /// <returns>作成したバイト配列</returns>
        private static byte[] ResizeBytesArray(byte[] bytes, int newSize)
        {
            byte[] newBytes = new byte[newSize];
            // Shorter input is copied and padded with zero bytes: a 5-byte key resized to 16
            // leaves bytes 5 to 15 at zero.
            if (bytes.Length <= newSize)
            {
                for (int ii = 0; ii < bytes.Length; ii++)
                {
                    newBytes[ii] = bytes[ii];
                }
            }
            else
            {
                // Longer input is folded by XOR, byte i landing on index i modulo newSize. A
                // 32-byte SHA-256 value folded to 16 gives newBytes[j] = h[j] ^ h[j + 16]; a
                // 20-byte key folded to 16 gives k[0..3] ^ k[16..19] followed by k[4..15]
                // unchanged.
                int c = 0;
                for (int ii = 0; ii < bytes.Length; ii++)
                {
                    newBytes[c++] ^= bytes[ii];
                    if (c >= newBytes.Length)
                        c = 0;
                }
            }

            return newBytes;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; it neither flushes nor closes either
        /// stream and leaves that to the caller's using blocks.
        /// </summary>
        private static void CopyStream(Stream source, Stream target)
        {
            byte[] buff = new byte[NcCoding.CryptBuffSize];

            int readSize = 0;

            while ((readSize = source.Read(buff, 0, NcCoding.CryptBuffSize)) > 0)
            {
                target.Write(buff, 0, readSize);
            }
        }

        #endregion AES128/GM-KEY対応
    }
}
