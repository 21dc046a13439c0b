/*
 * Turns a password into a hex string and back with Rijndael, using a key and IV derived from fixed
 * strings in this class. Anything EncryptData produces can therefore be reversed by DecryptData.
 * Encryption runs UTF-16 bytes through the cipher and then into lowercase hex. Decryption parses
 * the hex, runs the cipher, and reads the result as UTF-16 text. Both public methods replace the
 * ref string in place, and SmtpConfigReader uses DecryptData to recover the SMTP password.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Melvato.Common
{
    public static class PasswordUtil
    {
        /// <summary>
        /// 暗号鍵の元となる文字列
        /// </summary>
        private static readonly string KEY_SOURCE = "REPLACE_WITH_KEY";

        /// <summary>
        /// 初期化ベクトルの元となる文字列
        /// </summary>
        private static readonly string IV_SOURCE = "IV_PLACEHOLDER";

        /// <summary>
        /// パスワード暗号化
        /// </summary>
        /// <param name="password">暗号化されたパスワード</param>
        public static void EncryptData(ref string password)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "EncryptData start");

            //暗号化を行う
            RijndaelManaged rj = new RijndaelManaged();
            rj.GenerateKey();
            rj.GenerateIV();

            // 暗号鍵を作成する。超簡易暗号化として使用する
            //（Key はAESの仕様で16、24、または32バイトでなければなりません。）
            byte[] responseKey = Encoding.Default.GetBytes(KEY_SOURCE);

            // ivを作成する
            byte[] ivArray = GenerateIV(IV_SOURCE, 16);

            // 暗号化する
            password = GetEncryptData(password, ivArray, responseKey, ref rj);

            // On success the ref argument now holds the hex ciphertext. If an exception is thrown,
            // it keeps its original value.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "EncryptData end");
            rj = null;
        }

        /// <summary>
        /// パスワード複合化
        /// </summary>
        /// <param name="password">復号化されたパスワード</param>
        public static void DecryptData(ref string password)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "DecryptData start");

            //復号化を行う
            RijndaelManaged rj = new RijndaelManaged();
            rj.GenerateKey();
            rj.GenerateIV();

            // 暗号鍵を復号化用に作成する。超簡易暗号化として使用する
            //（Key はAESの仕様で16、24、または32バイトでなければなりません。）
            byte[] responseKey = Encoding.Default.GetBytes(KEY_SOURCE);

            // ivを作成する
            byte[] ivArray = GenerateIV(IV_SOURCE, 16);

            // 複合化する
            password = GetDecryptData(password, ivArray, responseKey, ref rj);

            // On success the ref argument holds the plain password. A wrong key, wrong IV or
            // malformed hex throws before it is replaced.
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "DecryptData end");
        }

        /// <summary>
        /// ivを作成する。
        /// 文字列をencode（漢字対策）後指定バイト長にする、足りないところは0x01で埋める
        /// 超簡易暗号化　ivで暗号化解除ができてしまう
        /// </summary>
        /// <param name="seed">元となる文字列</param>
        /// <param name="length">長さ</param>
        /// <returns></returns>
        internal static byte[] GenerateIV(string seed, int length)
        {
            // 文字列をencodeして16バイトにする。
            byte[] newBytes = Encoding.Unicode.GetBytes(seed);

            // 足りないところは0x01で埋める。
            byte[] results = new byte[length];
            // Copies the UTF-16LE bytes of seed, truncates them to length, and pads any shortfall
            // with 0x01. For example, seed "AB" with length 6 gives 41 00 42 00 01 01. Because the
            // output depends only on seed, DecryptData rebuilds the same IV that EncryptData used.
            for (int i = 0; i < length; i++)
            {
                if (newBytes.Length <= i)
                {
                    results[i] = 0x01;
                }
                else
                {
                    results[i] = newBytes[i];
                }
            }

            return results;
        }

        /// <summary>
        /// AES復号化
        /// </summary>
        /// <param name="orgValue">復号化元の値</param>
        /// <param name="ivArray">初期化ベクトル</param>
        /// <param name="responseKey">暗号鍵</param>
        /// <param name="rj">AES暗号化クラス</param>
        /// <returns></returns>
        private static string GetDecryptData(string orgValue, byte[] ivArray, byte[] responseKey, ref RijndaelManaged rj)
        {
            // 復号化
            using (MemoryStream stream = new MemoryStream())
            {
                // The key bytes come from KEY_SOURCE through Encoding.Default, so their length
                // follows the system's default code page. CreateDecryptor throws if that length is
                // not one Rijndael accepts.
                using (CryptoStream cs = new CryptoStream(stream, rj.CreateDecryptor(responseKey, ivArray), CryptoStreamMode.Write))
                {
                    byte[] orgBuf = FromHexString(orgValue);
                    cs.Write(orgBuf, 0, orgBuf.Length);
                    // With RijndaelManaged's default PKCS7 padding, a wrong key, a wrong IV or
                    // corrupted input usually fails the padding check here and throws
                    // CryptographicException.
                    cs.FlushFinalBlock();

                    // ToArray is read after FlushFinalBlock so that the last block is included.
                    // The array holds the decrypted UTF-16 bytes.
                    byte[] encryptedBytes = stream.ToArray();

                    // 復号化したものを返却
                    return Encoding.Unicode.GetString(encryptedBytes);
                }
            }
        }

        /// <summary>
        /// 16進数表記文字列をbyte[]にして返す
        /// </summary>
        /// <param name="str">変換したいstring</param>
        /// <returns>変換したbyte配列</returns>
        private static byte[] FromHexString(string str)
        {
            // 長さの半分配列を作る
            var len = str.Length / 2;
            // Integer division drops a trailing odd character. "0aff" gives {0x0A, 0xFF}, and
            // "abc" gives {0xAB}. A pair that is not hex makes Convert.ToByte throw
            // FormatException.
            var buf = new byte[len];

            // 変換開始
            var offset = 0;
            for (var i = 0; i < len; i++)
            {
                // strを先頭から2文字ずつ取得して、byteに変換する。
                buf[i] = Convert.ToByte(str.Substring(offset, 2), 16);
                offset += 2;
            }
            return buf;
        }

        /// <summary>
        /// AES暗号化
        /// </summary>
        /// <param name="orgValue">暗号化元の値</param>
        /// <param name="ivArray">初期化ベクトル</param>
        /// <param name="responseKey">暗号鍵</param>
        /// <param name="rj">暗号化クラス</param>
        /// <returns></returns>
        private static string GetEncryptData(string orgValue, byte[] ivArray, byte[] responseKey, ref RijndaelManaged rj)
        {
            // 暗号化
            using (MemoryStream stream = new MemoryStream())
            {
                // Uses the same key and IV derivation as decryption, which is what makes the round
                // trip work.
                using (CryptoStream cs = new CryptoStream(stream, rj.CreateEncryptor(responseKey, ivArray), CryptoStreamMode.Write))
                {
                    // UTF-16 here must match the Encoding.Unicode decoding in GetDecryptData.
                    byte[] orgBuf = Encoding.Unicode.GetBytes(orgValue);
                    cs.Write(orgBuf, 0, orgBuf.Length);
                    cs.FlushFinalBlock();
                    // With the default 16-byte block and PKCS7 padding, a 5-character password is
                    // 10 bytes. It is padded to one block, which gives 32 hex characters.
                    return ToHexString(stream.ToArray());
                }
            }
        }

        /// <summary>
        /// バイト配列を16進数表記文字列に変換
        /// </summary>
        /// <param name="bytes">変換したいbyte配列</param>
        /// <returns>変換した文字列</returns>
        private static string ToHexString(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var n in bytes)
            {
                // Pads small values so every byte becomes exactly two lowercase characters: 0x0A
                // becomes "0a" and 0xFF becomes "ff". FromHexString depends on these fixed
                // two-character pairs.
                if (n < 16)
                {
                    sb.Append('0');
                }
                sb.Append(Convert.ToString(n, 16));
            }
            return sb.ToString();
        }
    }
}
