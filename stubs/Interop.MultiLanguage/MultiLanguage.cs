// Stands in for the COM interop assembly Interop.MultiLanguage (generated on Windows from the type
// library of mlang.dll, the MLang code page detector). It declares only what Melvato.Util's
// AutoDetectEncoding calls; the slots before DetectInputCodepage keep the vtable order of
// IMultiLanguage2 and are not called. Where COM or MLang is missing (Mono on Linux), creating
// CMultiLanguageClass throws and AutoDetectEncoding falls back to the default encoding.
using System;
using System.Runtime.InteropServices;

namespace Interop.MultiLanguage
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagDetectEncodingInfo
    {
        public uint nLangID;
        public uint nCodePage;
        public int nDocPercent;
        public int nConfidence;
    }

    [ComImport, Guid("DCCFC164-2B38-11D2-B7EC-00C04F8F5D9A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMultiLanguage2
    {
        void GetNumberOfCodePageInfo();
        void GetCodePageInfo();
        void GetFamilyCodePage();
        void EnumCodePages();
        void GetCharsetInfo();
        void IsConvertible();
        void ConvertString();
        void ConvertStringToUnicode();
        void ConvertStringFromUnicode();
        void ConvertStringReset();
        void GetRfc1766FromLcid();
        void GetLcidFromRfc1766();
        void EnumRfc1766();
        void GetRfc1766Info();
        void CreateConvertCharset();
        void ConvertStringInIStream();
        void ConvertStringToUnicodeEx();
        void ConvertStringFromUnicodeEx();
        void DetectCodepageInIStream();

        void DetectInputCodepage([In] uint dwFlag, [In] uint dwPrefWinCodePage, [In] ref sbyte pSrcStr, [In, Out] ref int pcSrcSize, [In, Out] ref tagDetectEncodingInfo lpEncoding, [In, Out] ref int pnScores);
    }

    [ComImport, Guid("275C23E2-3747-11D0-9FEA-00AA003F8646")]
    public class CMultiLanguageClass
    {
    }
}
