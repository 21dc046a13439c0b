/*
 * Wraps one Encoding chosen by sniffing a sample of bytes, and forwards every Encoding member to
 * it, so an instance can stand in wherever an Encoding is expected. The static GetEncoding
 * overloads all lead into the sbyte[] overload. A file is read whole, a stream is read from its
 * current position and then rewound, and a byte array is copied bit for bit into signed bytes.
 * That overload asks the Windows MLang COM component for the most likely code page, and falls back
 * to Encoding.Default on empty input or on any failure. The detected encoding is fixed at
 * construction and is never evaluated again.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace Melvato.Util.Text.Encodings
{
    /// <summary>
    /// Represents an auto-detection encoding. 
    /// <![CDATA[
    /// byte[] bytes = File.ReadAllBytes("file.txt");
    /// string text = Encoding.GetEncoding(932).GetString(bytes); //mojibake
    /// byte[] bytes2 = new AutoDetectEncoding(bytes).GetBytes(text);
    /// string text2 = new AutoDetectEncoding(bytes).GetString(bytes2);//fix
    /// ]]>
    /// </summary>
    public sealed class AutoDetectEncoding : Encoding
    {
        public AutoDetectEncoding(byte[] bytes)
        {
            // Detection happens once here; later GetString or GetBytes calls reuse this result
            // whatever data they are given.
            this.autodetect = GetEncoding(bytes);
        }

        /// <summary>
        /// Clone uses this constructor to copy the already detected encoding without detecting
        /// again.
        /// </summary>
        private AutoDetectEncoding(Encoding encoding)
        {
            this.autodetect = encoding;
        }

        /// <summary>
        /// Both constructors overwrite this initializer, and GetEncoding() still maps a null value
        /// to Default.
        /// </summary>
        private Encoding autodetect = Default;

        public Encoding GetEncoding()
        {
            if (this.autodetect == null)
            {
                return Default;
            }
            else
            {
                return this.autodetect;
            }
        }

        /// <summary>
        /// Returns Default for null or empty input and for any exception thrown while creating or
        /// calling the COM object, so callers never see a detection error.
        /// </summary>
        public static Encoding GetEncoding(sbyte[] buf)
        {
            if (buf == null || buf.Length < 1)
            {
                return Default;
            }
            try
            {
                // get_lang is the capacity of the info array on input, one slot here, so only the
                // best-scoring candidate is requested; the call updates it by reference.
                int get_lang = 1;
                var buf_len = buf.Length;
                Interop.MultiLanguage.IMultiLanguage2 multilang = (Interop.MultiLanguage.IMultiLanguage2)new Interop.MultiLanguage.CMultiLanguageClass();
                Interop.MultiLanguage.tagDetectEncodingInfo[] info = new Interop.MultiLanguage.tagDetectEncodingInfo[get_lang];
                // The buffer is passed as a reference to its first element, which is why an empty
                // array must be rejected before this call; buf_len is also passed by reference.
                multilang.DetectInputCodepage(0, 0, ref buf[0], ref buf_len, ref info[0], ref get_lang);
                int result = (int)info[0].nCodePage;
                try
                {
                    // A failure to release is ignored, so a detection that already succeeded is
                    // still returned.
                    Marshal.FinalReleaseComObject(multilang);
                }
                catch { }
                // If Encoding.GetEncoding does not support the detected code page number, the
                // exception lands in the outer catch and Default is returned.
                return Encoding.GetEncoding(result);
            }
            catch
            {
                return Default;
            }
        }

        public static Encoding GetEncoding(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 1)
            {
                return Default;
            }
            // BlockCopy copies raw bits, so the byte 0xE3 becomes the sbyte -29; values are not
            // clamped or converted.
            sbyte[] buf = new sbyte[bytes.Length];
            Buffer.BlockCopy(bytes, 0, buf, 0, bytes.Length);
            return GetEncoding(buf);
        }

        public static Encoding GetEncoding(FileInfo file)
        {
            // A missing file and an unreadable file both give Default rather than an exception;
            // the whole file is read into memory.
            if (file.Exists)
            {
                try
                {
                    return GetEncoding(File.ReadAllBytes(file.FullName));
                }
                catch
                {
                    return Default;
                }
            }
            return Default;
        }

        public static Encoding GetEncoding(Stream stream)
        {
            // A count of -1 means read everything from the current position to the end.
            return GetEncoding(stream, -1);
        }

        public static Encoding GetEncoding(Stream stream, long count)
        {
            if (stream == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                long position = stream.Position;
                // The stream must support Length, Position and Seek. Example: with Length 100 and
                // Position 10, a count of 50 reads 50 bytes, while a count of -1 or 500 reads the
                // remaining 90.
                long capacity = stream.Length - position;
                int length = (int)(count > 0L ? Math.Min(count, capacity) : capacity);
                using (MemoryStream buf = new MemoryStream(length))
                {
                    // SetLength sizes the buffer so that GetBuffer exposes length writable bytes
                    // for Read.
                    buf.SetLength(length);
                    stream.Read(buf.GetBuffer(), 0, length);
                    // Seeking back to the saved position leaves the stream where the caller had
                    // it, so it can be read again with the detected encoding.
                    stream.Seek(position, SeekOrigin.Begin);
                    return GetEncoding(buf.ToArray());
                }
            }
            catch
            {
                // Errors reach the caller unchanged, unlike the other overloads, which turn
                // failures into Default.
                throw;
            }
        }

        public override Int32 CodePage
        {
            get { return this.GetEncoding().CodePage; }
        }

        public override Int32 WindowsCodePage
        {
            get { return this.GetEncoding().WindowsCodePage; }
        }

        public override String EncodingName
        {
            get { return this.GetEncoding().EncodingName; }
        }

        public override String WebName
        {
            get { return this.GetEncoding().WebName; }
        }

        public override String HeaderName
        {
            get { return this.GetEncoding().HeaderName; }
        }

        public override String BodyName
        {
            get { return this.GetEncoding().BodyName; }
        }

        public override Object Clone()
        {
            // The clone shares the detected encoding instance.
            return new AutoDetectEncoding(this.GetEncoding());
        }

        public override Byte[] GetPreamble()
        {
            return this.GetEncoding().GetPreamble();
        }

        public override Decoder GetDecoder()
        {
            return this.GetEncoding().GetDecoder();
        }

        public override Encoder GetEncoder()
        {
            return this.GetEncoding().GetEncoder();
        }

        public override String GetString(Byte[] bytes)
        {
            return this.GetEncoding().GetString(bytes);
        }

        public override String GetString(Byte[] bytes, Int32 index, Int32 count)
        {
            return this.GetEncoding().GetString(bytes, index, count);
        }

        public override Boolean Equals(Object value)
        {
            if (value == null)
            {
                return false;
            }
            // Two AutoDetectEncoding objects are equal when their detected encodings are equal.
            // Any other Encoding is compared with the detected one, so an instance equals a plain
            // Encoding for the code page it detected.
            if (value.GetType() == this.GetType())
            {
                return this.GetEncoding().Equals(((AutoDetectEncoding)value).GetEncoding());
            }
            if (value is Encoding)
            {
                return this.GetEncoding().Equals((Encoding)value);
            }
            return false;
        }

        public override Int32 GetHashCode()
        {
            // Hashes the detected encoding, which keeps hashing consistent with Equals.
            return this.GetEncoding().GetHashCode();
        }

        public override Int32 GetMaxCharCount(Int32 byteCount)
        {
            return this.GetEncoding().GetMaxCharCount(byteCount);
        }

        public override Int32 GetMaxByteCount(Int32 charCount)
        {
            return this.GetEncoding().GetMaxByteCount(charCount);
        }

        public override Int32 GetCharCount(Byte[] bytes, Int32 index, Int32 count)
        {
            return this.GetEncoding().GetCharCount(bytes, index, count);
        }

        public override Int32 GetByteCount(String s)
        {
            return this.GetEncoding().GetByteCount(s);
        }

        public override Int32 GetByteCount(Char[] chars, Int32 index, Int32 count)
        {
            return this.GetEncoding().GetByteCount(chars, index, count);
        }

        public override Char[] GetChars(Byte[] bytes)
        {
            return this.GetEncoding().GetChars(bytes);
        }

        public override Int32 GetChars(Byte[] bytes, Int32 byteIndex, Int32 byteCount, Char[] chars, Int32 charIndex)
        {
            return this.GetEncoding().GetChars(bytes, byteIndex, byteCount, chars, charIndex);
        }

        public override Byte[] GetBytes(String s)
        {
            return this.GetEncoding().GetBytes(s);
        }

        public override Int32 GetBytes(String s, Int32 charIndex, Int32 charCount, Byte[] bytes, Int32 byteIndex)
        {
            return this.GetEncoding().GetBytes(s, charIndex, charCount, bytes, byteIndex);
        }

        public override Byte[] GetBytes(Char[] chars)
        {
            return this.GetEncoding().GetBytes(chars);
        }

        public override Int32 GetBytes(Char[] chars, Int32 charIndex, Int32 charCount, Byte[] bytes, Int32 byteIndex)
        {
            return this.GetEncoding().GetBytes(chars, charIndex, charCount, bytes, byteIndex);
        }
    } //class //AutoDetectEncoding
}
