/*
 * Switches which of several dialog panels is shown and checks text input. The panel methods work
 * on a list owned by the caller and go by position in that list. The Get methods return the
 * position of the first visible panel, or of the first panel of a given type, and return the list
 * count when nothing matches. The Enable methods give client data to the panel at one position and
 * show it, and hide every other panel. The text checks are separate yes/no tests, and the class
 * keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Melvato.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{

    public class BzDlgFunc
    {
        /// <summary>
        /// Panel type codes from 1 to 13, each one different. GetUserControlTypeReference compares
        /// them with a panel's UserControlType, so two panels with the same code cannot be told
        /// apart by type.
        /// </summary>
        public const int UC_ENVTAB = 1;
        public const int UC_SUBNEXTSETTING = 2;
        public const int UC_EXTSINGLE = 3;
        public const int UC_SUBMBLIST = 4;
        public const int UC_EXTME = 5;
        public const int UC_EXTMEPARTTITION = 6;
        public const int UC_EXTCONFIGDTAIL = 7;
        public const int UC_SUBPASSWORD = 8;
        public const int UC_SUBLOGONPANEL = 9;
        public const int UC_SUBPOWERPOLICYLIST = 10;
        public const int UC_SUBHISPEED = 11;
        public const int UC_SUBEXTRA = 12;
        public const int UC_SUBUNINSTALL = 13;

        /// <summary>
        /// 起動ポイント設定 (UControlExtME) の右側パネルの種類。値は右側パネル一覧の位置。
        /// </summary>
        public enum BzControlUserControlType : int
        {
            /// <summary>パーティション (UControlExtMEPartition)</summary>
            UCE_EN = 0,
            /// <summary>環境タブ (UControlExtMETab)</summary>
            UCE_TAB = UC_ENVTAB,
            /// <summary>オリジナルディスク選択時に表示するパネル (= パーティション)</summary>
            UCE_ORIGINAL = UCE_EN,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzDlgFunc()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "BzDlgFunc");
            InitializeData();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeData");
        }

        /// <summary>
        /// 表示中のコントロールが見つからない場合は件数を返す
        /// </summary>
        /// <param name="baseList"></param>
        /// <returns></returns>
        public int GetEnableUserControlIndex(List<UControlBase> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetEnableUserControlIndex");

            // i is declared outside the loop so its value is still there after break. When no
            // panel is visible, the loop runs to the end and i equals count, which the caller must
            // treat as not found.
            int i;
            int count = baseList.Count;
            for ( i = 0; i < count; i++)
            {
                if (baseList[i].Visible == true)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// 表示中のコントロールが見つからない場合は件数を返す
        /// </summary>
        /// <param name="baseList"></param>
        /// <returns></returns>
        public int GetEnableUserControlReferenceIndex(List<UControlBaseReference> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetEnableUserControlReferenceIndex");

            int i;
            int count = baseList.Count;
            for (i = 0; i < count; i++)
            {
                if (baseList[i].Visible == true)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// If focusIndex is not a position in the list, every panel is hidden. For example, with
        /// four panels and focusIndex 2, panel 2 gets clientData and is shown, and panels 0, 1 and
        /// 3 are hidden.
        /// </summary>
        public void EnableUserControl(int focusIndex, BzClientData clientData, ref List<UControlBase> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "EnableUserControl");

            for (int i = 0; i < baseList.Count; i++)
            {
                if (i == focusIndex)
                {
                    // The panel gets the client data before it becomes visible, so it already
                    // holds the current data when it appears.
                    baseList[i].SetBzClientData(clientData);
                    baseList[i].Visible = true;
                    baseList[i].Show();
                }
                else
                {
                    baseList[i].Visible = false;
                    baseList[i].Hide();
                }
            }
        }

        /// <summary>
        /// Works like EnableUserControl, but the selected panel gets the client data by reference
        /// through SetReference and not through SetBzClientData.
        /// </summary>
        public void EnableUserControlReference(int selectIndex, ref BzClientData clientData, ref List<UControlBaseReference> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "EnableUserControlReference");

            for (int i = 0; i < baseList.Count; i++)
            {
                if (i == selectIndex)
                {
                    baseList[i].SetReference(ref clientData);
                    baseList[i].Visible = true;
                    baseList[i].Show();
                }
                else
                {
                    baseList[i].Visible = false;
                    baseList[i].Hide();
                }
            }
        }

        /// <summary>
        /// 全て非表示
        /// </summary>
        /// <param name="baseList"></param>
        public void HiddenUserControlReference(BzClientData clientData , ref List<UControlBaseReference> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "HiddenUserControlReference");

            // Only Hide is called here; the Visible flag is not set to false the way it is in
            // EnableUserControlReference. clientData is not read.
            foreach (UControlBaseReference userControl in baseList)
            {
                userControl.Hide();
            }
        }

        /// <summary>
        /// 存在しない場合は件数を返す
        /// </summary>
        /// <param name="userControlType"></param>
        /// <param name="baseList"></param>
        /// <returns></returns>
        public int GetUserControlTypeReference( int userControlType , List<UControlBaseReference> baseList)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetUserControlTypeReference");

            // index counts positions as the loop goes, so the first match wins. For example, with
            // types [1, 3, 1], a search for 1 returns 0. If nothing matches, the loop ends with
            // index equal to the list count.
            int index = 0;
            foreach ( UControlBaseReference userControl in baseList )
            {
                if ( userControlType == userControl.UserControlType )
                {
                    return index;
                }
                index++;
            }
            return index;
        }

        /// <summary>
        /// パスワードチェック
        /// 
        /// パスが空か、一致してない場合はtrue:False
        /// </summary>
        /// <param name="pass1"></param>
        /// <param name="pass2"></param>
        /// <returns></returns>
        public bool IsNotSamePass(string pass1, string pass2)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsNotSamePass");

            // An empty or null first password counts as not the same before any comparison is
            // made, so two empty values still return true.
            if (string.IsNullOrEmpty(pass1) == true)
            {
                return true;
            }

            // Equals compares the text exactly, case and all. pass2 may be null, which simply
            // counts as a mismatch.
            if (pass1.Equals(pass2) == false)
            {
                return true;
            }

            return false;
        }

        public bool IsStringBlankOnly(string blankText)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsStringBlankOnly");

            // blankText must not be null, because Trim is called on it. A string of only
            // whitespace trims to empty and returns true.
            blankText = blankText.Trim();
            if (string.IsNullOrEmpty(blankText) == true)
            {
                return true;
            }

            return false;
        }

        public bool IsStringBlankHead(string blankText)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsStringBlankHead");

            // Checks index 0 only when the string has characters, so an empty string returns
            // false.
            if (blankText.Length > 0 && Char.IsWhiteSpace(blankText, 0))
            {
                return true;
            }

            return false;
        }

        public bool IsStringComma(string commaText)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsStringComma");
            // True when the text contains a comma anywhere.
            string comma = ",";
            if ( commaText.IndexOf(comma) != -1 )
            {
                return true;
            }
            return false;
        }

        public bool IsKanji(string kanjiText)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IsKanji");

            // Code page 932 is Shift_JIS, so the text is checked as the bytes of that encoding.
            byte[] bStr = Encoding.GetEncoding(932).GetBytes(kanjiText);
            int i;

            for (i = 0; i < bStr.Length; i++)
            {
                // 0x81 to 0x9F and 0xE0 to 0xFC are the Shift_JIS lead-byte ranges of double-byte
                // characters. A hit on either range returns true.
                if (((bStr[i] > 0x80) && (bStr[i] < 0xA0)) || ((bStr[i] > 0xDF) && (bStr[i] < 0xFD)))
                {
                    return true;
                }
                // Any byte outside printable ASCII (0x20 to 0x7E) also returns true. This covers
                // control characters and half-width katakana (0xA1 to 0xDF). In the end, only text
                // made entirely of printable ASCII returns false.
                if (bStr[i] < 0x20 || bStr[i] > 0x7E)
                {
                    return true;
                }
            }
            return false;
        }
    }



}
