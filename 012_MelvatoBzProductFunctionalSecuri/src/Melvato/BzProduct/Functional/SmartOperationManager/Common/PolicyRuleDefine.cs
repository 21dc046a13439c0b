/*
 * Turns policy rule keys into display text. GetRuleName maps a rule key to the text of a numbered
 * SEC- message, and GetRuleDisplayName maps a rule's integer setting to a label for the few keys
 * whose values are enumerations. Both methods get their text from NcMessage.GetMessage with a
 * culture. GetRuleName always uses NcCultureInfo.CurrentCulture, while GetRuleDisplayName uses a
 * culture the caller passes or, through its two-argument overload, that same current culture. Keys
 * are matched with ordinal, case-sensitive string equality. The class has no fields, so nothing is
 * cached or shared between calls.
 */
using System;

using System.Globalization;

using Melvato.Common;

namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// 動的ポリシー ルールの表示名定義
    /// </summary>
    public static class PolicyRuleDefine
    {
        /// <summary>
        /// ルール表示名を取得する
        /// </summary>
        /// <param name="key">ルールキー名</param>
        /// <returns>ルール表示名</returns>
        public static string GetRuleName(string key)
        {
            // The culture is read once per call and used for every lookup below; this method has
            // no culture parameter, so unlike GetRuleDisplayName a caller cannot ask for text in
            // another culture here.
            CultureInfo culture = NcCultureInfo.CurrentCulture;

            // Each key is tested by its own if, not an else-if chain, so every comparison down to
            // the return runs on every call, whether or not an earlier one matched. A null key
            // throws NullReferenceException here because Equals is called on it, and a key
            // differing only in letter case does not match.
            if (key.Equals("SE_SW_WEB_ProxyType"))
            {
                // The parameter itself is overwritten with the message text, so from here on the
                // later tests compare that text, not the original key, against the remaining key
                // names.
                key = NcMessage.GetMessage(culture, "SEC-6000");
            }
            if (key.Equals("SE_SW_WEB_ProxyHttpAddress"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6001");
            }
            if (key.Equals("SE_SW_WEB_ProxyHttpPort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6002");
            }
            if (key.Equals("SE_SW_WEB_ProxySecureAddress"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6003");
            }
            if (key.Equals("SE_SW_WEB_ProxySecurePort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6004");
            }
            if (key.Equals("SE_SW_WEB_ProxyFtpAddress"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6005");
            }
            if (key.Equals("SE_SW_WEB_ProxyFtpPort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6006");
            }
            if (key.Equals("SE_SW_WEB_ProxySocksAddress"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6007");
            }
            if (key.Equals("SE_SW_WEB_ProxySocksPort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6008");
            }
            if (key.Equals("SE_SW_WEB_ProxyShareHttp"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6009");
            }
            if (key.Equals("SE_SW_WEB_ProxyAutoConfigURL"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6010");
            }

            // Message IDs are neither in key order nor contiguous: most SE_SW_WEB_IE_ keys use
            // SEC-6011 to SEC-6040, but SE_SW_WEB_IE_CheckProxy uses SEC-6041 and the EnableHTTP2,
            // EnableSPDY3_0 and DoNotTrack keys use SEC-6510 to SEC-6512, so a new key needs its
            // own explicit ID rather than one inferred from its neighbours.
            if (key.Equals("SE_SW_WEB_IE_Check"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6011");
            }
            if (key.Equals("SE_SW_WEB_IE_AutoComplete"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6012");
            }
            if (key.Equals("SE_SW_WEB_IE_CheckProxy"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6041");
            }
            if (key.Equals("SE_SW_WEB_IE_EnableHTTP1_1"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6013");
            }
            if (key.Equals("SE_SW_WEB_IE_EnableHTTP2"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6510");
            }
            if (key.Equals("SE_SW_WEB_IE_EnableSPDY3_0"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6511");
            }
            if (key.Equals("SE_SW_WEB_IE_ProxyHttp1_1"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6014");
            }
            if (key.Equals("SE_SW_WEB_IE_AutoSearch"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6015");
            }
            if (key.Equals("SE_SW_WEB_IE_DOMStorage"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6016");
            }
            if (key.Equals("SE_SW_WEB_IE_DoNotTrack"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6512");
            }
            if (key.Equals("SE_SW_WEB_IE_WarnOnPostRedirect"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6017");
            }
            if (key.Equals("SE_SW_WEB_IE_PhishingFilter"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6018");
            }
            if (key.Equals("SE_SW_WEB_IE_SmartScreenFilter"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6019");
            }
            if (key.Equals("SE_SW_WEB_IE_UseSSL2"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6020");
            }
            if (key.Equals("SE_SW_WEB_IE_UseSSL3"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6021");
            }
            if (key.Equals("SE_SW_WEB_IE_UseTLS1"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6022");
            }
            if (key.Equals("SE_SW_WEB_IE_UseTLS1_1"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6023");
            }
            if (key.Equals("SE_SW_WEB_IE_UseTLS1_2"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6024");
            }
            if (key.Equals("SE_SW_WEB_IE_MemoryProtect"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6025");
            }
            if (key.Equals("SE_SW_WEB_IE_CertificateRevocation"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6026");
            }
            if (key.Equals("SE_SW_WEB_IE_CheckExeSignatures"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6027");
            }
            if (key.Equals("SE_SW_WEB_IE_XMLHTTP"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6028");
            }
            if (key.Equals("SE_SW_WEB_IE_ClearTemporaryFolder"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6029");
            }
            if (key.Equals("SE_SW_WEB_IE_LocalCDUnlock"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6030");
            }
            if (key.Equals("SE_SW_WEB_IE_LocalFileUnlock"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6031");
            }
            if (key.Equals("SE_SW_WEB_IE_DisableCachingOfSSLPages"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6032");
            }
            if (key.Equals("SE_SW_WEB_IE_RunInvalidSignatures"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6033");
            }
            if (key.Equals("SE_SW_WEB_IE_WarnonBadCertRecving"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6034");
            }
            if (key.Equals("SE_SW_WEB_IE_EnableNegotiate"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6035");
            }
            if (key.Equals("SE_SW_WEB_IE_ConfirmCertificationCancel"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6036");
            }
            if (key.Equals("SE_SW_WEB_IE_WarnonZoneCrossing"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6037");
            }
            if (key.Equals("SE_SW_WEB_IE_MixedContentBlockImages"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6038");
            }
            if (key.Equals("SE_SW_WEB_IE_CheckProxy"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6041");
            }
            if (key.Equals("SE_SW_WEB_IE_AutoCompleteSaveState"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6039");
            }
            if (key.Equals("SE_SW_WEB_IE_WebAuthSaveState"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6040");
            }

            // Keys with the SE_SW_WEB_FF_ prefix take SEC-6042 to SEC-6048, the range that
            // continues directly after the SEC-6041 used for SE_SW_WEB_IE_CheckProxy.
            if (key.Equals("SE_SW_WEB_FF_Check"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6042");
            }
            if (key.Equals("SE_SW_WEB_FF_SavePassword"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6043");
            }
            if (key.Equals("SE_SW_WEB_FF_UseSSL3"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6044");
            }
            if (key.Equals("SE_SW_WEB_FF_UseTLS"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6045");
            }
            if (key.Equals("SE_SW_WEB_FF_PersonalCert"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6046");
            }
            if (key.Equals("SE_SW_WEB_FF_CheckProxy"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6047");
            }
            if (key.Equals("SE_SW_WEB_FF_SavePasswordState"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6048");
            }

            // The SE_SW_WEB_ME_ keys use their own range, SEC-6520 to SEC-6525, separate from the
            // browser groups above.
            if (key.Equals("SE_SW_WEB_ME_Check"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6520");
            }
            if (key.Equals("SE_SW_WEB_ME_UseFlashPlayer"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6521");
            }
            if (key.Equals("SE_SW_WEB_ME_SavePassword"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6522");
            }
            if (key.Equals("SE_SW_WEB_ME_SaveFormInput"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6523");
            }
            if (key.Equals("SE_SW_WEB_ME_SendTrackingDeniedReports"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6524");
            }
            if (key.Equals("SE_SW_WEB_ME_ProtectBySmartScreen"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6525");
            }

            // The SE_SW_WEB_CE_ keys use SEC-6561 to SEC-6566 and are listed before the
            // SE_SW_WEB_GC_ keys, whose IDs SEC-6551 to SEC-6555 are lower, so the order of these
            // blocks does not follow the message numbering.
            if (key.Equals("SE_SW_WEB_CE_Sync"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6561");
            }
            if (key.Equals("SE_SW_WEB_CE_PasswordManager"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6562");
            }
            if (key.Equals("SE_SW_WEB_CE_TrackingPrevention"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6563");
            }
            if (key.Equals("SE_SW_WEB_CE_ConfigureDoNotTrack"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6564");
            }
            if (key.Equals("SE_SW_WEB_CE_SmartScreenEnabled"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6565");
            }
            if (key.Equals("SE_SW_WEB_CE_SmartScreenPuaEnabled"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6566");
            }
            if (key.Equals("SE_SW_WEB_GC_Check"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6551");
            }
            if (key.Equals("SE_SW_WEB_GC_Sync"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6552");
            }
            if (key.Equals("SE_SW_WEB_GC_SavePassword"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6553");
            }
            if (key.Equals("SE_SW_WEB_GC_SafeBrowsing"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6554");
            }
            if (key.Equals("SE_SW_WEB_GC_TrackingDenial"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6555");
            }

            // Keys with the SE_SW_MAI_ prefix map into SEC-6049 to SEC-6065, plus one ID outside
            // that range further down.
            if (key.Equals("SE_SW_MAI_Mail"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6049");
            }
            if (key.Equals("SE_SW_MAI_EnablePreview"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6050");
            }
            if (key.Equals("SE_SW_MAI_EnableSendHTML"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6051");
            }
            if (key.Equals("SE_SW_MAI_EnableReadHTML"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6052");
            }
            if (key.Equals("SE_SW_MAI_ReplyToOriginalFormat"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6053");
            }
            if (key.Equals("SE_SW_MAI_ServerSetting"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6054");
            }
            if (key.Equals("SE_SW_MAI_ProhibitAnotherServer"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6055");
            }
            if (key.Equals("SE_SW_MAI_EnableServerConnectPassSave"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6056");
            }
            if (key.Equals("SE_SW_MAI_BlockExtContent"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6062");
            }
            if (key.Equals("SE_SW_MAI_MacroLevel"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6063");
            }
            if (key.Equals("SE_SW_MAI_ObjectModelGuard"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6064");
            }
            if (key.Equals("SE_SW_MAI_OutlookAutoCompleteSaveState"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6065");
            }
            // This key uses SEC-6416, far from the other mail IDs, so looking for a mail key's
            // message by its range will not find this one.
            if (key.Equals("SE_SW_MAI_OutlookReadSignAsPlain"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6416");
            }
            // The receive and send server keys take SEC-6057 to SEC-6061, which fall between IDs
            // already used by the keys listed above them, because the blocks are ordered by key
            // and not by message number.
            if (key.Equals("SE_SW_MAI_ReceiveServerName"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6057");
            }
            if (key.Equals("SE_SW_MAI_ReceiveServerPort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6058");
            }
            if (key.Equals("SE_SW_MAI_ReceiveServerType"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6059");
            }
            if (key.Equals("SE_SW_MAI_SendServerName"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6060");
            }
            if (key.Equals("SE_SW_MAI_SendServerPort"))
            {
                key = NcMessage.GetMessage(culture, "SEC-6061");
            }

            // Returns the message text when a key matched, otherwise the key exactly as passed in.
            // For example, an unknown "SE_SW_FOO" comes back as "SE_SW_FOO", so callers can
            // display the result directly without a separate not-found check.
            return key;
        }

        /// <summary>
        /// Formats the value label in NcCultureInfo.CurrentCulture, the same culture GetRuleName
        /// uses, by delegating to the three-argument overload, which holds all the mapping and
        /// fallback rules.
        /// </summary>
        public static string GetRuleDisplayName(string key, int value)
        {
            return GetRuleDisplayName(key, value, NcCultureInfo.CurrentCulture);
        }

        /// <summary>
        /// ルール設定値表示名を取得する
        /// </summary>
        /// <param name="key">ルールキー名</param>
        /// <param name="value">ルール設定値</param>
        /// <returns>ルール設定値表示名</returns>
        public static string GetRuleDisplayName(string key, int value, CultureInfo messageCulture)
        {
            // Starts empty so that any key outside the six handled below returns an empty string
            // whatever the value. For example, ("SE_SW_MAI_MacroLevel", 2) gives an empty result
            // rather than "2", even though GetRuleName does have a name for that key.
            string name = "";
            // This is an else-if chain on a key that is never reassigned, so at most one branch
            // runs, unlike the independent ifs in GetRuleName; a null key throws
            // NullReferenceException on this first Equals call.
            if (key.Equals("SE_SW_WEB_ProxyType"))
            {
                // Each case label is an enum member cast to int, which keeps it a compile-time
                // constant usable in a switch. The numbers come from the ProxyType definition, so
                // changing those enum values changes which stored integers get which label.
                switch (value)
                {
                    case (int)ProxyType.UseDefaultSetting:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6066");
                        break;
                    case (int)ProxyType.Direct:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6067");
                        break;
                    case (int)ProxyType.Manual:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6068");
                        break;
                    case (int)ProxyType.Auto:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6069");
                        break;
                    default:
                        // Any integer that matches no enum member is shown as its decimal text, so
                        // 9 becomes "9". int.ToString() formats with the thread's current culture,
                        // not messageCulture, which can affect only the sign of a negative value.
                        name = value.ToString();
                        break;
                }
            }
            else if (key.Equals("SE_SW_WEB_IE_AutoComplete"))
            {
                // Only REMEMBER_USER_INPUT and SUGGEST_USER_INPUT have labels; any other stored
                // value falls to the default and is shown as a number, the same fallback each
                // remaining branch uses.
                switch (value)
                {
                    case (int)WebIeAutoComplete.REMEMBER_USER_INPUT:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6070");
                        break;
                    case (int)WebIeAutoComplete.SUGGEST_USER_INPUT:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6071");
                        break;
                    default:
                        name = value.ToString();
                        break;
                }
            }
            else if (key.Equals("SE_SW_WEB_IE_AutoSearch"))
            {
                // DO_NOT_SEARCH and DISPLAY_RESULTS are the only named values for this key, mapped
                // to SEC-6072 and SEC-6073.
                switch (value)
                {
                    case (int)WebIeAutoSearch.DO_NOT_SEARCH:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6072");
                        break;
                    case (int)WebIeAutoSearch.DISPLAY_RESULTS:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6073");
                        break;
                    default:
                        name = value.ToString();
                        break;
                }
            }
            else if (key.Equals("SE_SW_WEB_IE_PhishingFilter"))
            {
                // Three values are named here, SEC-6074 to SEC-6076; a value from another
                // enumeration with the same number would still get one of these labels, because
                // only the integer is compared.
                switch (value)
                {
                    case (int)WebIePhishingFilter.MANUALLY:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6074");
                        break;
                    case (int)WebIePhishingFilter.TURN_ON_QUICK_SCAN:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6075");
                        break;
                    case (int)WebIePhishingFilter.TURN_ON_MUST_SCAN:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6076");
                        break;

                    default:
                        name = value.ToString();
                        break;
                }
            }
            else if (key.Equals("SE_SW_WEB_FF_PersonalCert"))
            {
                // The two WebFirefoxPersonalCert members map to SEC-6077 and SEC-6078.
                switch (value)
                {
                    case (int)WebFirefoxPersonalCert.AUTO_SENT:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6077");
                        break;
                    case (int)WebFirefoxPersonalCert.DISPLAY_DIALOG:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6078");
                        break;
                    default:
                        name = value.ToString();
                        break;
                }
            }
            else if (key.Equals("SE_SW_WEB_CE_TrackingPrevention"))
            {
                // This branch decodes SE_SW_WEB_CE_TrackingPrevention with all four
                // WebChromeTrackingPrevention members, including UNSPECIFIED, into SEC-6571 to
                // SEC-6574. None of the SE_SW_WEB_GC_ keys has a value mapping, so their values
                // return an empty string.
                switch (value)
                {
                    case (int)WebChromeTrackingPrevention.UNSPECIFIED:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6571");
                        break;
                    case (int)WebChromeTrackingPrevention.BASIC:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6572");
                        break;
                    case (int)WebChromeTrackingPrevention.BALANCED:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6573");
                        break;
                    case (int)WebChromeTrackingPrevention.STRICT:
                        name = NcMessage.GetMessage(messageCulture, "SEC-6574");
                        break;
                    default:
                        name = value.ToString();
                        break;
                }
            }
            // Returns a message label, the value's digits for an unrecognized value of a handled
            // key, or an empty string for any other key.
            return name;
        }
    }
}
