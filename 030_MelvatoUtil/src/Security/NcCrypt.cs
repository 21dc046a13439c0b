using System;
using System.Security.Cryptography;

namespace Melvato.Util.Security
{
    /// <summary>
    /// The product's cipher core (the 8-byte key/IV cipher of the .pdz files and of NcCoding's
    /// EncryptByte/DecryptByte/EncryptOfFile/DecryptOfFile, keyed by melvato2010_version).
    /// It is not part of this build: the programs read their settings from the plain .properties and .xml
    /// files, and no job needs this cipher. Every operation refuses with NotSupportedException, which the
    /// callers' own error handling reports.
    /// </summary>
    public class NcCrypt
    {
        private const string NOT_AVAILABLE = "NcCrypt: the product's cipher core is not available in this build; use the plain .properties/.xml files.";

        private static string modulePath = null;

        /// <summary>Folder of the cipher module (kept; the module itself is not loaded).</summary>
        public static void SetModulePath(string path)
        {
            modulePath = path;
        }

        public static string ModulePath
        {
            get { return modulePath; }
        }

        public void GenerateKey()
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public void GenerateIV()
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public ICryptoTransform CreateEncryptor()
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public ICryptoTransform CreateDecryptor()
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public void EncryptMessage(byte[] src, uint length, ref byte[] dst, byte[] key, byte[] iv, object reserved)
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        public void DecryptMessage(byte[] src, uint length, ref byte[] dst, byte[] key, byte[] iv, object reserved)
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }

        /// <summary>Derives the key and IV of the product's files from three secrets: refused.</summary>
        public void melvato2010_version(ref byte[] key, ref byte[] iv, string s1, string s2, string s3, object reserved1, object reserved2)
        {
            throw new NotSupportedException(NOT_AVAILABLE);
        }
    }
}
