using System;
using System.Security.Cryptography;
using System.Text;

namespace Melvato.Util.Security
{
    /// <summary>
    /// The cipher of the product's data files (the 8-byte key/IV cipher of NcCoding's
    /// EncryptByte/DecryptByte/EncryptOfFile/DecryptOfFile, keyed by melvato2010_version).
    /// It replaces the product's cipher module with the framework's DES in OFB mode (a stream mode:
    /// the output is as long as the input, no padding), so it reads no file that the product wrote.
    /// </summary>
    public class NcCrypt
    {
        private byte[] key = null;
        private byte[] iv = null;

        /// <summary>Folder of the product's cipher module (no module is loaded, so it is not kept).</summary>
        public static void SetModulePath(string path)
        {
        }

        public void GenerateKey()
        {
            key = RandomBytes();
        }

        public void GenerateIV()
        {
            iv = RandomBytes();
        }

        public ICryptoTransform CreateEncryptor()
        {
            return CreateEncryptor(key, iv);
        }

        public ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new OfbTransform(rgbKey, rgbIV);
        }

        public ICryptoTransform CreateDecryptor()
        {
            return CreateDecryptor(key, iv);
        }

        public ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            // OFB: decrypting is the same XOR with the same key stream
            return new OfbTransform(rgbKey, rgbIV);
        }

        public void EncryptMessage(byte[] src, uint length, ref byte[] dst, byte[] key, byte[] iv, object reserved)
        {
            using (OfbTransform t = new OfbTransform(key, iv))
            {
                t.TransformBlock(src, 0, (int)length, dst, 0);
            }
        }

        public void DecryptMessage(byte[] src, uint length, ref byte[] dst, byte[] key, byte[] iv, object reserved)
        {
            EncryptMessage(src, length, ref dst, key, iv, reserved);
        }

        /// <summary>Derives the 8-byte key and IV from the three secrets (SHA-256 of them, first 16 bytes).</summary>
        public void melvato2010_version(ref byte[] key, ref byte[] iv, string s1, string s2, string s3, object reserved1, object reserved2)
        {
            byte[] hash;
            using (SHA256 sha = SHA256.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(s1 + "\n" + s2 + "\n" + s3));
            }
            Array.Copy(hash, 0, key, 0, 8);
            Array.Copy(hash, 8, iv, 0, 8);
        }

        private static byte[] RandomBytes()
        {
            byte[] b = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(b);
            }
            return b;
        }

        /// <summary>DES in output-feedback mode over any number of bytes.</summary>
        private sealed class OfbTransform : ICryptoTransform
        {
            private readonly DES des = DES.Create();
            private readonly ICryptoTransform ecb;
            private readonly byte[] feed = new byte[8];
            private readonly byte[] block = new byte[8];
            private int used = 8;

            public OfbTransform(byte[] key, byte[] iv)
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                ecb = des.CreateEncryptor(key, new byte[8]);
                Array.Copy(iv, feed, 8);
            }

            public int InputBlockSize { get { return 1; } }
            public int OutputBlockSize { get { return 1; } }
            public bool CanTransformMultipleBlocks { get { return true; } }
            public bool CanReuseTransform { get { return false; } }

            public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
            {
                for (int i = 0; i < inputCount; i++)
                {
                    if (used == 8)
                    {
                        ecb.TransformBlock(feed, 0, 8, block, 0);
                        Array.Copy(block, feed, 8);
                        used = 0;
                    }
                    outputBuffer[outputOffset + i] = (byte)(inputBuffer[inputOffset + i] ^ block[used++]);
                }
                return inputCount;
            }

            public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
            {
                byte[] ret = new byte[inputCount];
                TransformBlock(inputBuffer, inputOffset, inputCount, ret, 0);
                return ret;
            }

            public void Dispose()
            {
                ecb.Dispose();
                des.Dispose();
            }
        }
    }
}
