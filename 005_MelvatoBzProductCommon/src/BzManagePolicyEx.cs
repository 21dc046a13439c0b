/*
 * Reads policy settings from the shared policyXml document and turns its items into strings,
 * numbers, flags and typed list records; it can also write a new policy document and encrypt it.
 * Scalar lookups go through GetPolicyInfoValue and the private GetPolicyValue. Each of these takes
 * the rwLockPolicy reader lock, calls CheckCanReadFile and builds an XPath from CheckPrefixString.
 * The typed getters and the GetUserDic… and GetDTK… list readers are built on top of those two
 * lookups. A list is an item with a given Name and a List attribute of 'True'; its Value holds the
 * element count, and the elements are further items named like Name.1.Code. Terminate closes the
 * document and then calls BzManagePolicyDic.Terminate, whose result it returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;


namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 運用ポリシー管理クラス
    /// </summary>
    public static class BzManagePolicyEx
    {
        /// <summary>
        /// Closes the loaded policy document first and then hands over to
        /// BzManagePolicyDic.Terminate, whose result becomes the return value. A null policyXml is
        /// skipped, so the call also works when nothing was ever loaded. Any exception from either
        /// step is logged and turned into false instead of being thrown.
        /// </summary>
        public static bool Terminate(bool both)
        {
            try
            {
                if (policyXml != null)
                {
                    policyXml.Close();
                }

                return BzManagePolicyDic.Terminate();
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                // The exception is logged twice: in full through WriteException, and as a one-line
                // error that carries only its message.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 運用ポリシーのファイルパスを返します。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="ncc">コンポーネント</param>
        /// <returns>運用ポリシーのファイルパス</returns>
        /// <remarks type="note">
        ///  運用ポリシー（エージェント）： PROGRAMDATA/Pref/Policy/#ポリシーID#/#バージョン#
        ///  運用ポリシー（管理コンソール）： ユーザーアプリケーションデータ/Manage/Policy/#ポリシーID#/#バージョン#
        ///  運用ポリシー（その他）： PROGRAMDATA/Manage/Policy/#ポリシーID#/#バージョン#
        /// </remarks>
        private static string returnFilePath(string policyId, string version, Melvato.Common.NcComponent ncc)
        {
            // Starts empty, but every branch below assigns it, so the returned path always has a
            // base directory.
            string dirPath = string.Empty;

            // The first test wins. Whenever NcManager.IsRunAgentComponent is true the agent layout
            // is used, even if ncc names the console. For policyId "P1" and version "3" on the
            // agent, the result is the ProgramData directory joined with Pref\Policy and P1\3.
            if (ncc.Equals(NcComponent.EasyAgent) || NcManager.IsRunAgentComponent)
            {
                dirPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref\\Policy", policyId + "\\" + version);
            }
            else if (ncc.Equals(NcComponent.ManagementConsole))
            {
                // Only the management console uses the per-user application data directory. Every
                // other non-agent component uses the machine-wide ProgramData directory with the
                // Manage\Policy subfolder.
                dirPath = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, "Manage\\Policy", policyId + "\\" + version);
            }
            else if (ncc.Equals(NcComponent.ManagementAgent))
            {
                // ManagementAgent and the fallback branch below build the same
                // ProgramData\Manage\Policy path, so both give identical results for the same id
                // and version.
                dirPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Manage\\Policy", policyId + "\\" + version);
            }
            else
            {
                dirPath = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Manage\\Policy", policyId + "\\" + version);
            }
            // The chosen directory is logged at debug level before it is returned. That log line
            // is the only trace of which branch was taken.
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "InitializePath = {0}", dirPath);
            return dirPath;
        }

        private static string returnFilePath(string policyId, Melvato.Common.NcComponent ncc)
        {
            // Without an explicit version, the path is built for ManagePolicyNewestVersion, so the
            // result follows whatever that value currently holds.
            return returnFilePath(policyId, BzManagePolicyEx.ManagePolicyNewestVersion, ncc);
        }


        /// <summary>
        /// 運用ポリシー管理情報の指定された値を返します。
        /// </summary>
        /// <param name="xPath">XPath</param>
        /// <param name="attribute">属性名</param>
        /// <returns>指定された値</returns>
        /// <remarks type="note">
        ///  引数「xPath」が空文字列の場合は最上位ノード（ManagePolicy）を取得する。
        /// </remarks>
        private static string GetPolicyInfoValue(string xPath, string attribute)
        {
            // Every failure path ends in the catch below and yields null. That includes a reader
            // lock not granted within 60000 ms (AcquireReaderLock then throws), a failed
            // CheckCanReadFile and an error from the XPath lookup. Callers therefore cannot tell a
            // missing attribute from an unreadable document.
            try
            {
                //排他制御：マルチスレッドアクセス対策
                rwLockPolicy.AcquireReaderLock(60000);

                // Called while the reader lock is held, so the readiness check and the lookup that
                // follows see the same state of policyXml.
                CheckCanReadFile();

                // The expression is the prefixed path, then '/@', then the attribute name.
                // GetPolicyInfoID, for example, asks for the prefixed '/Info' path followed by
                // '/@ID'.
                string value = policyXml.GetNodeValue(
            CheckPrefixString(xPath) + "/@" + attribute
            );

                // Values that StringUtil.IsNull reports as empty are turned into null, so an empty
                // attribute and an absent one look the same to callers.
                if (StringUtil.IsNull(value))
                {
                    return null;
                }
                else
                {
                    return value;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // 排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }
        /// <summary>
        /// 情報IDを返します。
        /// </summary>
        /// <returns>情報IDの値。</returns>
        public static string GetPolicyInfoID()
        {
            // The three Info getters read the same Info element and differ only in the attribute
            // name. Each returns null when its attribute is absent or the document cannot be read.
            return GetPolicyInfoValue("/Info", "ID");
        }

        /// <summary>
        /// 情報バージョンを返します。
        /// </summary>
        /// <returns>情報バージョンの値。</returns>
        public static string GetPolicyInfoVersion()
        {
            return GetPolicyInfoValue("/Info", "Version");
        }

        /// <summary>
        /// 情報名を返します。
        /// </summary>
        /// <returns>情報名の値。</returns>
        public static string GetPolicyInfoName()
        {
            return GetPolicyInfoValue("/Info", "Name");
        }

        /// <summary>
        /// 項目情報の指定された値を返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="attribute">属性名</param>
        /// <param name="flg">項目が無い場合空文字列を返すかのフラグ</param>
        /// <returns>指定された値</returns>
        private static string GetPolicyValue(string xPath, string key, string attribute, bool flg)
        {
            // Looks up one item by its Name attribute and returns another attribute of that item.
            // The flg argument matters only when the lookup succeeds with an empty result: true
            // gives an empty string and false gives null.
            try
            {
                //排他制御：マルチスレッドアクセス対策
                rwLockPolicy.AcquireReaderLock(60000);

                CheckCanReadFile();

                // For key 'Timeout', the expression is the prefixed xPath followed by
                // [@Name='Timeout'], then '/@' and the requested attribute name. The key is placed
                // inside single quotes as written.
                string value = policyXml.GetNodeValue(
            CheckPrefixString(xPath) + "[@" + "Name" + "='" + key + "']/@" + attribute
            );

                // The debug line rebuilds the same prefixed path, so the logged expression matches
                // the query just run and shows the fetched value beside it.
                NcLogger.Debug(MethodBase.GetCurrentMethod(),
                    string.Format(
                        "取得しようとしているXPathと取得結果：{0}[@{1}='{2}']/@{3}  =  {4}"
                        , CheckPrefixString(xPath), "Name", key, attribute, value
                        )
                    );

                if (StringUtil.IsNull(value))
                {
                    // The DTK list readers pass true here, so their absent string fields become
                    // empty strings instead of null.
                    if (flg)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return value;
                }
            }
            catch (Exception)
            {
                // This branch ignores flg. A caller that passed true can still receive null when
                // the lock, the readiness check or the lookup fails.
                return null;
            }
            finally
            {
                //排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }
        private static string GetPolicyValue(string xPath, string key, string attribute)
        {
            // Defaults flg to false, so an absent value comes back as null.
            return GetPolicyValue(xPath, key, attribute, false);
        }

        /// <summary>
        /// 項目情報（値）の指定された値を返します。（バージョン1.0で使用予定）
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="attribute">属性名</param>
        /// <returns>指定された値</returns>
        /// <remarks type="note">
        ///  バージョン1.0で使用予定。
        /// </remarks>
        public static string GetPolicyValue(string key, string attribute)
        {
            // Every public lookup searches under the item path that CheckXPath builds from
            // ManagePolicyItem and conditionFlag. conditionFlag therefore decides which set of
            // items all the public getters read.
            return GetPolicyValue(BzManagePolicyEx.CheckXPath(BzManagePolicyEx.ManagePolicyItem, conditionFlag), key, attribute);
        }

        /// <summary>
        /// 項目値を返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>値。</returns>
        public static string GetPolicyValue(string key)
        {
            // Shorthand for the Value attribute of the item named key. Returns null if the item or
            // the attribute is absent.
            return GetPolicyValue(key, ManagePolicyItemValue);
        }

        public static string GetPolicyValue(string key, string attribute, bool flg)
        {
            // Uses the same item path as the two-argument form but passes flg through, so an
            // absent value can be returned as an empty string.
            return GetPolicyValue(BzManagePolicyEx.CheckXPath(BzManagePolicyEx.ManagePolicyItem, conditionFlag), key, attribute, flg);
        }
        public static string GetPolicyValue(string key, bool flg)
        {
            // Reads the Value attribute with the caller's choice for absent values. The DTK list
            // readers call this with true.
            return GetPolicyValue(key, ManagePolicyItemValue, flg);
        }

        /// <summary>
        /// 項目値を指定した型で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>Bool値。項目がなければfalseとする。</returns>
        public static bool GetPolicyValueAsBool(string key, string attribute)
        {
            // An absent value raises NcFileOperationException inside the try. The catch below
            // catches it and throws a second NcFileOperationException whose message ends in '[2]'
            // plus the first message, so callers always see the wrapped form. Text that is present
            // is converted by StringUtil.ToBool, with ManagePolicyItemDefValueBool given as its
            // fallback.
            try
            {
                // Uses the lookup that returns null for absent values, so an absent attribute
                // reaches the IsNull test below and raises the exception.
                string value = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
                if (StringUtil.IsNull(value))
                {
                    throw new NcFileOperationException("ManagePolicy.xml[key=" + key + " attribute=" + attribute + "] GetPolicyValueAsBool() failed.");
                }
                return StringUtil.ToBool(value, ManagePolicyItemDefValueBool);
            }
            catch (Exception ex)
            {
                // Every exception, including the one thrown just above, is replaced by
                // NcFileOperationException. The original type is lost, and only its message
                // survives inside the new text.
                throw new NcFileOperationException("ManagePolicy.xml[key=" + key + " attribute=" + attribute + "] GetPolicyValueAsBool() failed.[2]" + ex.Message);
            }
        }
        /// <summary>
        /// 項目値を指定した型で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>Bool値。項目がなければfalseとする。</returns>
        public static bool GetPolicyValueAsBool(string key)
        {
            // Reads the Value attribute as a bool. Throws NcFileOperationException when the item
            // or its Value is absent.
            return GetPolicyValueAsBool(key, ManagePolicyItemValue);
        }

        /// <summary>
        /// 項目値を指定した型で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>Bool値。項目がなければfalseとする。</returns>
        public static bool IsValid(string key)
        {
            // GetPolicyValueAsBool wraps every failure in NcFileOperationException. This catch
            // therefore covers absent items, lock timeouts and unreadable documents alike, and
            // each of them gives false with a warning.
            try
            {
                return GetPolicyValueAsBool(key, ManagePolicyItemValid);
            }
            catch (NcFileOperationException)
            {
                // The warning names both the key and the Valid attribute name, so an absent Valid
                // flag can be traced in the log.
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "ManagePolicy.xml[key={0} attribute={1}]は存在しません", key, ManagePolicyItemValid.ToString());
                return false;
            }
        }

        /// <summary>
        /// 項目値を指定した型で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>Number値。項目がなければ0とする。</returns>
        public static int GetPolicyValueAsInt(string key, string attribute)
        {
            // An absent attribute throws NcFileOperationException directly, without the wrapping
            // that GetPolicyValueAsBool uses. The list readers depend on this: an absent count or
            // Code ends their loop through their own catch.
            string value = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
            if (StringUtil.IsNull(value))
            {
                throw new NcFileOperationException("ManagePolicy.xml[key=" + key + " attribute=" + attribute + "] GetPolicyValueAsInt() failed.");
            }
            // Text that is present is converted with ManagePolicyItemDefValueInt as the fallback,
            // so only an absent or empty value throws here.
            return NumberUtil.ToInt(value, ManagePolicyItemDefValueInt);
        }

        /// <summary>
        /// 項目値を指定した型で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>Number値。項目がなければ0とする。</returns>
        public static int GetPolicyValueAsInt(string key)
        {
            // Reads the Value attribute as an int. The list readers use it to get element counts,
            // such as 3 on a list item with three entries.
            return GetPolicyValueAsInt(key, ManagePolicyItemValue);
        }

        /// <summary>
        /// 項目値をDoubleで返します
        /// </summary>
        /// <param name="key"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static double GetPolicyValueAsDouble(string key, string attribute)
        {
            double value = 0;
            // An absent value throws NcFileOperationException, like the int reader. Text that is
            // present but does not parse returns 0, not a configured default.
            string str = GetPolicyValue(CheckXPath(ManagePolicyItem, conditionFlag), key, attribute);
            if (StringUtil.IsNull(str))
            {
                throw new NcFileOperationException("ManagePolicy.xml[key=" + key + " attribute=" + attribute + "] GetPolicyValueAsDouble() failed.");
            }

            // Double.TryParse without a format provider follows the current culture. '1.5' parses
            // as 1.5 where the decimal separator is a dot, but may be read differently where the
            // dot is a group separator.
            if (Double.TryParse(str, out value) == false)
            {
                return 0;
            }
            return value;
        }

        public static double GetPolicyValueAsDouble(string key)
        {
            return GetPolicyValueAsDouble(key, ManagePolicyItemValue);
        }
        /// <summary>
        /// 警告レベルを返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>値。</returns>
        public static int GetAlert(string key)
        {
            // Reads the Alert attribute as an int. An item without Alert throws
            // NcFileOperationException instead of returning a level.
            return GetPolicyValueAsInt(key, ManagePolicyItemAlert);
        }

        /// <summary>
        /// 属性の値一覧を取得します。
        /// </summary>
        /// <returns>XPathに合致するすべての要素の値。</returns>
        private static string[] GetAttributeValues(string key, string targetAttrName)
        {
            // Collects targetAttrName from every node that matches the prefixed path, passing null
            // for the three filter arguments of policyXml.GetAttributeValues. A lock timeout, a
            // failed readiness check and a lookup error all give null, the same as no match.
            try
            {
                //排他制御：マルチスレッドアクセス対策
                rwLockPolicy.AcquireReaderLock(60000);

                CheckCanReadFile();

                string[] keys = policyXml.GetAttributeValues(CheckPrefixString(key), null, null, null, targetAttrName);

                // A null from the lookup is passed on unchanged. Callers must cope with null as
                // well as with an empty array.
                if (keys == null)
                {
                    return null;
                }

                return keys;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // 排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 項目の全属性をまとめて返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>項目データ。取得できなければnull。</returns>
        public static BzManagePolicyData GetPolicyValueData(string key)
        {
            // Holds a reader lock for the whole record, so the seven reads below come from one
            // consistent document. Each of those reads acquires the lock again. ReaderWriterLock
            // allows this on the same thread by counting recursive reader acquisitions, and each
            // inner finally releases only its own count.
            try
            {
                //排他制御：マルチスレッドアクセス対策
                rwLockPolicy.AcquireReaderLock(60000);

                CheckCanReadFile();

                // Any read that throws abandons the whole record. Serial, Valid, Alert and List go
                // through typed readers that throw when absent, and the catch then returns null
                // even if the other fields were found.
                BzManagePolicyData data = new BzManagePolicyData();

                data.Serial = GetPolicyValueAsInt(key, BzManagePolicyEx.ManagePolicyItemSerial);
                // Version, Name and Value use the string lookup that does not throw, so they may
                // be null in an otherwise complete record.
                data.Version = GetPolicyValue(key, BzManagePolicyEx.ManagePolicyItemVersion);
                data.Name = GetPolicyValue(key, BzManagePolicyEx.ManagePolicyItemName);
                data.Valid = GetPolicyValueAsBool(key, BzManagePolicyEx.ManagePolicyItemValid);
                data.Alert = GetPolicyValueAsInt(key, BzManagePolicyEx.ManagePolicyItemAlert);
                data.List = GetPolicyValueAsBool(key, BzManagePolicyEx.ManagePolicyItemList);
                data.Value = GetPolicyValue(key, BzManagePolicyEx.ManagePolicyItemValue);

                return data;
            }
            catch
            {
                // The bare catch returns null without any log entry, so the reason for a null
                // record is not recorded anywhere.
                return null;
            }
            finally
            {
                // 排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// 全項目を返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzManagePolicyData> GetPolicyValueDataList()
        {
            // Returns a list in every case. After a failure it holds the rows built before the
            // exception, and an unreadable document gives an empty list rather than null.
            List<BzManagePolicyData> falseList = new List<BzManagePolicyData>();

            try
            {
                //排他制御：マルチスレッドアクセス対策
                rwLockPolicy.AcquireReaderLock(60000);

                CheckCanReadFile();

                // Gathers the Name attribute of every item on the current item path, then resolves
                // each name as a key. If no names come back, the foreach over the null array
                // throws, and the catch turns that into the empty list.
                string[] list = GetAttributeValues(CheckXPath(ManagePolicyItem, conditionFlag), ManagePolicyItemName);

                foreach (string rowItem in list)
                {
                    // A row whose typed attributes are absent comes back as null and is still
                    // added, so the list can contain null entries.
                    BzManagePolicyData row = GetPolicyValueData(rowItem);
                    falseList.Add(row);
                }

                return falseList;
            }
            catch
            {
                return falseList;
            }
            finally
            {
                // 排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsReaderLockHeld)
                {
                    rwLockPolicy.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// リスト型の項目値を配列で返します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>値。リスト型でないか件数が0件の場合はnull。</returns>

        public static string[] GetPolicyValues(string key)
        {
            // A list item stores its element count in Value, and each element is a separate item
            // named key.1, key.2 and so on. For key 'Ext' with Value 3, this reads 'Ext.1',
            // 'Ext.2' and 'Ext.3'. When the List attribute is not true, null is returned without
            // reading the count.
            if (IsEnablePolicyList(key))
            {
                // Throws NcFileOperationException if the list item has no Value. The exception is
                // not caught here and reaches the caller.
                int iNum = GetPolicyValueAsInt(key);
                // A count of zero gives null rather than an empty array, so a declared but empty
                // list and a non-list look the same to callers.
                if (iNum == 0)
                {
                    return null;
                }
                // A negative count makes this allocation throw OverflowException, which also
                // propagates to the caller.
                string[] sValues = new string[iNum];
                for (int iLoop = 0; iLoop < iNum; iLoop++)
                {
                    // Element numbers in the keys start at 1 while the array starts at 0, hence
                    // iLoop + 1. An absent element leaves null in its slot.
                    sValues[iLoop] = GetPolicyValue(key + "." + (iLoop + 1));
                }
                return sValues;
            }
            else
            {
                return null;
            }
        }

        public static int[] GetPolicyValuesAsInt(string key)
        {
            // Uses the same key layout as GetPolicyValues, but every element must be present. An
            // absent 'key.n' throws NcFileOperationException out of this method instead of leaving
            // a gap.
            if (IsEnablePolicyList(key))
            {
                int iNum = GetPolicyValueAsInt(key);
                if (iNum == 0)
                {
                    return null;
                }
                int[] iValues = new int[iNum];
                for (int iLoop = 0; iLoop < iNum; iLoop++)
                {
                    iValues[iLoop] = GetPolicyValueAsInt(key + "." + (iLoop + 1));
                }
                return iValues;
            }
            else
            {
                return null;
            }
        }

        public static bool[] GetPolicyValuesAsBool(string key)
        {
            // The bool counterpart. Each element goes through GetPolicyValueAsBool, so an absent
            // one surfaces as the wrapped NcFileOperationException with the '[2]' message.
            if (IsEnablePolicyList(key))
            {
                int iNum = GetPolicyValueAsInt(key);
                if (iNum == 0)
                {
                    return null;
                }
                bool[] iValues = new bool[iNum];
                for (int iLoop = 0; iLoop < iNum; iLoop++)
                {
                    iValues[iLoop] = GetPolicyValueAsBool(key + "." + (iLoop + 1));
                }
                return iValues;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds a dictionary list by name and returns its item name together with its element
        /// count. When the list is absent, its count is zero or any exception occurs, it returns
        /// default(KeyValuePair&lt;string, int&gt;), whose Key is null and Value is 0, so callers
        /// can test Value alone.
        /// </summary>
        public static KeyValuePair<string, int> GetUserDic(string dicName)
        {
            KeyValuePair<string, int> pair = new KeyValuePair<string, int>();
            int num = 0;
            string key = string.Empty;
            string boolString = "True";

            try
            {
                // The filter requires both the Name and a List attribute equal to the text 'True'.
                // The attribute read back is Name itself, so a hit returns dicName and a miss is
                // handled as null; this is how existence is tested.
                key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + dicName + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                // XPath string comparison is case-sensitive, so a List flag written in lower case
                // does not match the first query. A second query is tried before the method gives
                // up.
                if (key == null)
                {
                    // 小文字対応
                    boolString = "true";

                    key = policyXml.GetNodeValue(
                        CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + dicName + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                        );

                    if (key == null)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                        return pair;
                    }
                }

                // The element count is the Value of the list item. If it is absent, the exception
                // is caught below and the default pair is returned.
                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return pair;
                }
                // Reached only with a found name and a non-zero count. A list whose Value is 4
                // gives (name, 4), and a negative count is passed through unchanged.
                pair = new KeyValuePair<string, int>(key, num);
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the requested list name and swallowed. That includes
                // the one raised when policyXml is null.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", dicName, ex.Message));
            }
            return pair;
        }

        /// <summary>
        /// 例外BIOSリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicBiosExcModel> GetUserDicBiosExcModel()
        {
            // Returns the entries read so far in every case. A missing list or a zero count gives
            // an empty list, and an exception during an element read returns the partly filled
            // list after logging.
            List<BzMPDicBiosExcModel> falseList = new List<BzMPDicBiosExcModel>();
            int num = 0;
            // Only the capitalised 'True' flag is matched in this reader. Unlike GetUserDic, there
            // is no second query for the lower-case text.
            string boolString = "True";
            // One builder is reused for every key. Each ToString result is taken before the lookup
            // runs, and setting Length to 0 afterwards empties the builder for the next key.
            StringBuilder sb = new StringBuilder();

            try
            {
                // Matches the item whose Name is MPDICNAMEBIOSEXCMODEL and whose List is 'True'.
                // Its Name is read back and used as the prefix of every element key.
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEBIOSEXCMODEL + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null) { NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない"); return falseList; }

                // The list item's Value is the element count. If it is absent, the
                // NcFileOperationException lands in the catch and an empty list is returned.
                num = GetPolicyValueAsInt(key);

                if (num == 0) { NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key); return falseList; }

                // Elements are numbered from 1. For a count of 2, the loop visits key.1 and key.2.
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicBiosExcModel dicBiosExcModel = new BzMPDicBiosExcModel();
                    // For element 2 the key is the list name followed by '.2.Code'. Code is
                    // mandatory: the int reader throws when it is absent, which ends the loop
                    // early through the catch.
                    dicBiosExcModel.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    // Explanation and Model use the string lookup that does not throw, so they
                    // become null when absent.
                    dicBiosExcModel.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicBiosExcModel.Model = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Model").ToString());
                    sb.Length = 0;
                    // The Valid sub-key comes from the ManagePolicyItemValid constant. An absent
                    // or unreadable flag throws the wrapped exception and stops the loop.
                    dicBiosExcModel.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicBiosExcModel);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BiosExcModel", ex.Message));
            }
            return falseList;
        }


        /// <summary>
        /// ハードディスク除外ハードディスク機種リスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicHardDiskExcModel> GetUserDicHardDiskExcModel()
        {
            // Uses the same element layout as the BIOS list, looked up under
            // MPDICNAMEHARDDISKEXCMODEL. Each element yields Code, Explanation, Model and Valid.
            List<BzMPDicHardDiskExcModel> falseList = new List<BzMPDicHardDiskExcModel>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEHARDDISKEXCMODEL + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                // No matching list item returns the empty list after a trace entry. Only the log
                // distinguishes this case from an empty list.
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                // The count from the list's Value drives the loop. Any exception from an element
                // read ends it, and the entries added so far are returned.
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicHardDiskExcModel dicHardDiskExcModel = new BzMPDicHardDiskExcModel();
                    dicHardDiskExcModel.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicHardDiskExcModel.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicHardDiskExcModel.Model = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Model").ToString());
                    sb.Length = 0;
                    dicHardDiskExcModel.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicHardDiskExcModel);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "HardDiskExcModel", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// スクリーンセーバー除外ハードディスク機種リスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicScreenSaverExcModel> GetUserDicScreenSaverExcModel()
        {
            // Reads the same four fields as the other model lists but builds keys by plain string
            // concatenation. Element 1's Code key is therefore the list name followed by
            // '.1.Code', exactly as the builder produces elsewhere.
            List<BzMPDicScreenSaverExcModel> falseList = new List<BzMPDicScreenSaverExcModel>();
            int num = 0;
            string boolString = "True";

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMESCREENSAVEREXCMODEL + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicScreenSaverExcModel dicScreenSaverExcModel = new BzMPDicScreenSaverExcModel();
                    dicScreenSaverExcModel.Code = GetPolicyValueAsInt(key + "." + cnt + ".Code");
                    dicScreenSaverExcModel.Explanation = GetPolicyValue(key + "." + cnt + ".Explanation");
                    dicScreenSaverExcModel.Model = GetPolicyValue(key + "." + cnt + ".Model");
                    // The Valid sub-key here is the literal text 'Valid', where the other model
                    // lists append ManagePolicyItemValid. Both lists read the same item only while
                    // those two names agree.
                    dicScreenSaverExcModel.Valid = GetPolicyValueAsBool(key + "." + cnt + ".Valid");

                    falseList.Add(dicScreenSaverExcModel);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "ScreenSaverExcModel", ex.Message));
            }
            return falseList;
        }


        /// <summary>
        /// WSUSダウンロード対象ナレッジリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicWsusIdsKnowledge> GetUserDicWsusIdsKnowledge()
        {
            // Reads the list named by MPDICNAMEWSUSIDSKNOWLEDGE. Each element has Code,
            // Explanation, KBArticleID and Valid under key.n.
            List<BzMPDicWsusIdsKnowledge> falseList = new List<BzMPDicWsusIdsKnowledge>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEWSUSIDSKNOWLEDGE + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicWsusIdsKnowledge dicWsusIdsKnowledge = new BzMPDicWsusIdsKnowledge();
                    dicWsusIdsKnowledge.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicWsusIdsKnowledge.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    // KBArticleID is kept as the text found, without numeric checks. Absent values
                    // become null rather than ending the read.
                    dicWsusIdsKnowledge.KBArticleID = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("KBArticleID").ToString());
                    sb.Length = 0;
                    dicWsusIdsKnowledge.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicWsusIdsKnowledge);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusIdsKnowledge", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// WSUSダウンロード除外ナレッジリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicWsusExcKnowledge> GetUserDicWsusExcKnowledge()
        {
            // Same structure as GetUserDicWsusIdsKnowledge, differing only in the list name
            // MPDICNAMEWSUSEXCKNOWLEDGE and the record type. A change to the layout of one usually
            // belongs in the other too.
            List<BzMPDicWsusExcKnowledge> falseList = new List<BzMPDicWsusExcKnowledge>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEWSUSEXCKNOWLEDGE + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicWsusExcKnowledge dicWsusExcKnowledge = new BzMPDicWsusExcKnowledge();
                    dicWsusExcKnowledge.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicWsusExcKnowledge.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicWsusExcKnowledge.KBArticleID = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("KBArticleID").ToString());
                    sb.Length = 0;
                    dicWsusExcKnowledge.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicWsusExcKnowledge);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcKnowledge", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// WSUSダウンロード除外カテゴリリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicWsusExcCategory> GetUserDicWsusExcCategory()
        {
            // Each element carries Code, Category, MsrcSeverity, Explanation and Valid. Only Code
            // and Valid go through throwing readers, so only they can abort the read.
            List<BzMPDicWsusExcCategory> falseList = new List<BzMPDicWsusExcCategory>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEWSUSEXCCATEGORY + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicWsusExcCategory dicWsusExcCategory = new BzMPDicWsusExcCategory();
                    dicWsusExcCategory.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicWsusExcCategory.Category = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Category").ToString());
                    sb.Length = 0;
                    // MsrcSeverity is stored as the text found, and absent entries give null.
                    dicWsusExcCategory.MsrcSeverity = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("MsrcSeverity").ToString());
                    sb.Length = 0;
                    dicWsusExcCategory.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicWsusExcCategory.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicWsusExcCategory);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "WsusExcCategory", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 必須アプリケーションリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicRequiredApplication> GetUserDicRequiredApplication()
        {
            // Reads entries in two layouts. An entry without ItemNum is the flat form, whose
            // fields sit directly under key.n. An entry with ItemNum holds that many sub-entries
            // under key.n.m.
            List<BzMPDicRequiredApplication> falseList = new List<BzMPDicRequiredApplication>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEREQUIREDAPPLICATION + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicRequiredApplication dicReqAppList = new BzMPDicRequiredApplication();
                    dicReqAppList.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicReqAppList.AlarmLevel = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("AlarmLevel").ToString());
                    sb.Length = 0;
                    dicReqAppList.Title = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Title").ToString());
                    sb.Length = 0;
                    dicReqAppList.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;
                    // ItemNum is fetched with the lookup that returns null for absent values, so
                    // its absence can be detected. An empty attribute is also reported as null and
                    // is therefore treated as the flat form.
                    var itemNum = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("ItemNum").ToString());
                    sb.Length = 0;

                    // The detail list is always created, so flat-form entries carry an empty
                    // ReqAppList rather than null.
                    dicReqAppList.ReqAppList = new List<BzMPDicRequiredApplicationDetail>();

                    // ItemNumを取得できなかった場合は、旧ポリシーと判定し、個別の値を適切に設定する。
                    if (itemNum == null)
                    {
                        // In the flat form, element 1's fields come from key.1.ItemType,
                        // key.1.FileName and so on. None of these reads throws, so absent ones
                        // stay null.
                        dicReqAppList.ItemType = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("ItemType").ToString());
                        sb.Length = 0;
                        dicReqAppList.FileName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("FileName").ToString());
                        sb.Length = 0;
                        dicReqAppList.FileVersion = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("FileVersion").ToString());
                        sb.Length = 0;
                        dicReqAppList.LastDate = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("LastDate").ToString());
                        sb.Length = 0;
                        dicReqAppList.LastTime = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("LastTime").ToString());
                        sb.Length = 0;
                        dicReqAppList.RegKey = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("RegKey").ToString());
                        sb.Length = 0;
                        dicReqAppList.RegSubKey = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("RegSubKey").ToString());
                        sb.Length = 0;
                        dicReqAppList.RegValueName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("RegValueName").ToString());
                        sb.Length = 0;
                        dicReqAppList.RegType = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("RegType").ToString());
                        sb.Length = 0;
                        dicReqAppList.RegData = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("RegData").ToString());
                        sb.Length = 0;
                    }
                    else
                    {
                        // アプリケーションの数を取得する。
                        int itemNumInt = int.Parse(itemNum);
                        // ItemNum was parsed with int.Parse, which throws for non-integer text and
                        // ends the whole read through the outer catch. A zero count jumps to the
                        // next entry with continue, which also skips the Add below, so that entry
                        // is left out of the result.
                        if (itemNumInt == 0)
                        {
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}のアプリケーション登録件数が0件", key);
                            continue;
                        }

                        // Sub-entries are numbered from 1 inside each entry. Entry 2 with ItemNum
                        // 3 reads key.2.1 through key.2.3.
                        for (int cnt2 = 1; cnt2 <= itemNumInt; cnt2++)
                        {
                            BzMPDicRequiredApplicationDetail reqApp = new BzMPDicRequiredApplicationDetail();

                            // Keys gain a second index, e.g. the list name followed by
                            // '.2.1.Code'. Code and Valid use throwing readers, so an absent one
                            // aborts all remaining entries.
                            reqApp.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("Code").ToString());
                            sb.Length = 0;
                            reqApp.ItemType = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("ItemType").ToString());
                            sb.Length = 0;
                            reqApp.FileName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("FileName").ToString());
                            sb.Length = 0;
                            reqApp.FileVersion = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("FileVersion").ToString());
                            sb.Length = 0;
                            reqApp.LastDate = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("LastDate").ToString());
                            sb.Length = 0;
                            reqApp.LastTime = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("LastTime").ToString());
                            sb.Length = 0;
                            reqApp.RegKey = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("RegKey").ToString());
                            sb.Length = 0;
                            reqApp.RegSubKey = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("RegSubKey").ToString());
                            sb.Length = 0;
                            reqApp.RegValueName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("RegValueName").ToString());
                            sb.Length = 0;
                            reqApp.RegType = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("RegType").ToString());
                            sb.Length = 0;
                            reqApp.RegData = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append("RegData").ToString());
                            sb.Length = 0;
                            reqApp.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(cnt2).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                            sb.Length = 0;

                            dicReqAppList.ReqAppList.Add(reqApp);
                        }
                    }

                    // Flat entries and entries with at least one sub-entry are added here. The
                    // zero-ItemNum case never reaches this line.
                    falseList.Add(dicReqAppList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "RequiredApplication", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 禁止アプリケーションリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicProhibitApplication> GetUserDicProhibitApplication()
        {
            // Elements carry Code, Title, FileName, FileSize, FileHash and Valid. FileSize and
            // FileHash are kept as the text found, with null when absent.
            List<BzMPDicProhibitApplication> falseList = new List<BzMPDicProhibitApplication>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEPROHIBITAPPLICATION + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicProhibitApplication dicProApp = new BzMPDicProhibitApplication();
                    // Code is mandatory for each element. An absent Code throws, and the catch
                    // returns the entries read before it.
                    dicProApp.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicProApp.Title = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Title").ToString());
                    sb.Length = 0;
                    dicProApp.FileName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("FileName").ToString());
                    sb.Length = 0;
                    dicProApp.FileSize = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("FileSize").ToString());
                    sb.Length = 0;
                    dicProApp.FileHash = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("FileHash").ToString());
                    sb.Length = 0;
                    dicProApp.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicProApp);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "ProhibitApplication", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 暗号化対象ハードディスク機種情報登録リスト項目をリストで返します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicHardDiskModel> GetUserDicEncryptionHardDiskModel()
        {
            // Shares the element layout and the BzMPDicHardDiskModel type with
            // GetUserDicEncryptionExcHardDiskModel; only the list name MPDICNAMEENCHDDMODEL
            // differs.
            List<BzMPDicHardDiskModel> falseList = new List<BzMPDicHardDiskModel>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEENCHDDMODEL + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = BzManagePolicyEx.GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicHardDiskModel dicEncryptionHardDiskModel = new BzMPDicHardDiskModel();
                    dicEncryptionHardDiskModel.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicEncryptionHardDiskModel.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicEncryptionHardDiskModel.Model = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Model").ToString());
                    sb.Length = 0;
                    dicEncryptionHardDiskModel.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicEncryptionHardDiskModel);
                }
            }
            catch (Exception ex)
            {
                // The error log names the list by the same constant used in the query.
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , BzManagePolicyEx.MPDICNAMEENCHDDMODEL, ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 暗号化対象外ハードディスク機種情報登録リスト項目をリストで返します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicHardDiskModel> GetUserDicEncryptionExcHardDiskModel()
        {
            // Reads MPDICNAMEENCEXCHDDMODEL into the same record type as the previous reader.
            // Callers tell the two results apart only by which method they called.
            List<BzMPDicHardDiskModel> falseList = new List<BzMPDicHardDiskModel>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEENCEXCHDDMODEL + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = BzManagePolicyEx.GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicHardDiskModel dicEncryptionExcHardDiskModel = new BzMPDicHardDiskModel();
                    dicEncryptionExcHardDiskModel.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicEncryptionExcHardDiskModel.Explanation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Explanation").ToString());
                    sb.Length = 0;
                    dicEncryptionExcHardDiskModel.Model = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Model").ToString());
                    sb.Length = 0;
                    dicEncryptionExcHardDiskModel.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicEncryptionExcHardDiskModel);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , BzManagePolicyEx.MPDICNAMEENCEXCHDDMODEL, ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// ハードウェア/ドライバー情報リスト項目をリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicWhiteListHardware> GetUserDicWhiteListHardware()
        {
            // Elements carry only Code, DeviceName and Valid. DeviceName may be null, while Code
            // and Valid are mandatory.
            List<BzMPDicWhiteListHardware> falseList = new List<BzMPDicWhiteListHardware>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEWHITELISTHARDWARE + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicWhiteListHardware dicWhiteListHardware = new BzMPDicWhiteListHardware();
                    dicWhiteListHardware.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicWhiteListHardware.DeviceName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("DeviceName").ToString());
                    sb.Length = 0;
                    dicWhiteListHardware.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicWhiteListHardware);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , "WhiteListHardware", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 電源設定ポリシーリスト項目をリストで返します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicPowerSavingPolicy> GetUserDicPowerSavingPolicy()
        {
            // Every numeric field is read as int and cast to uint. In the default unchecked
            // context, a negative value such as -1 becomes 4294967295 instead of failing.
            List<BzMPDicPowerSavingPolicy> falseList = new List<BzMPDicPowerSavingPolicy>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEPOWERSAVINGPOLICYLIST + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = BzManagePolicyEx.GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicPowerSavingPolicy dicPowerSavingPolicy = new BzMPDicPowerSavingPolicy();
                    // Code and all the AC, DC, mode and time fields go through
                    // GetPolicyValueAsInt. A single absent one ends the read, and the entries
                    // gathered so far are returned.
                    dicPowerSavingPolicy.Code = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    // Name is the only field in this record that may be absent without stopping
                    // the read.
                    dicPowerSavingPolicy.Name = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Name").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.MonitorAC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("MonitorAC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.MonitorDC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("MonitorDC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.HDDPowAC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("HDDPowAC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.HDDPowDC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("HDDPowDC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.SuspendAC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("SuspendAC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.SuspendDC = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("SuspendDC").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.SuspendMode = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("SuspendMode").ToString());
                    sb.Length = 0;
                    dicPowerSavingPolicy.ApplyTime = (uint)GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("ApplyTime").ToString());
                    sb.Length = 0;

                    falseList.Add(dicPowerSavingPolicy);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicPowerSavingPolicy)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        ///資産管理拡張情報をリストで返します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicAssetInfoExDataList> GetUserDicAssetInfoExData()
        {
            List<BzMPDicAssetInfoExDataList> falseList = new List<BzMPDicAssetInfoExDataList>();
            StringBuilder sb = new StringBuilder();

            try
            {
                // The List flag must be exactly 'True', written inline here. The list name comes
                // from MPDICNAMEASSETINFOEXDATALIST.
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAMEASSETINFOEXDATALIST + "'" + " and @" + ManagePolicyItemList + "=" + "'" + "True" + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                int num = BzManagePolicyEx.GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicAssetInfoExDataList dicAssetInfoExDataList = new BzMPDicAssetInfoExDataList();

                    dicAssetInfoExDataList.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    // The Item and Value sub-keys reuse the ELEM_ITEM and ManagePolicyItemValue
                    // names. For element 1, the keys are the list name plus '.1.' plus those
                    // constants.
                    dicAssetInfoExDataList.Item = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ELEM_ITEM).ToString());
                    sb.Length = 0;
                    dicAssetInfoExDataList.Description = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Description").ToString());
                    sb.Length = 0;
                    dicAssetInfoExDataList.Value = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValue).ToString());
                    sb.Length = 0;
                    dicAssetInfoExDataList.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(dicAssetInfoExDataList);
                }

                // Each collected entry is traced as Item|Description|Value. This runs only when
                // the whole list was read, since an exception jumps straight to the catch.
                if (falseList != null && falseList.Count > 0)
                {
                    foreach (BzMPDicAssetInfoExDataList value in falseList)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), string.Format("取得した辞書リスト(BzMPDicAssetInfoExDataList)を表示します。詳細：{0}|{1}|{2}"
                          , value.Item, value.Description, value.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicAssetInfoExDataList)を取得できませんでした。詳細：{0}", ex.Message));
            }

            return falseList;
        }

        /// <summary>
        /// 消費電力集計情報リスト項目をリストで返します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicPowerConsumptionPolicy> GetUserDicPowerConsumptionPolicy()
        {
            // Finds the list through GetUserDic, so both 'True' and 'true' List flags are
            // accepted. A missing list arrives as a count of 0, which skips the loop and returns
            // an empty list.
            List<BzMPDicPowerConsumptionPolicy> falseList = new List<BzMPDicPowerConsumptionPolicy>();
            StringBuilder sb = new StringBuilder();

            try
            {
                // 辞書リストの情報取得
                KeyValuePair<string, int> kvp = GetUserDic(BzManagePolicyEx.MPDICNAMEPOWERCONSUMPTIONPOLICYLIST);

                for (int cnt = 1; cnt <= kvp.Value; cnt++)
                {
                    // Normal and Eco are parsed with TryParse on the lookup that returns null for
                    // absent values. Double.TryParse returns false for null or unparsable text, so
                    // such a field keeps its initial value instead of aborting the read.
                    double value = 0;
                    BzMPDicPowerConsumptionPolicy dicPowerConsumptionPolicy = new BzMPDicPowerConsumptionPolicy();
                    // Name may be null when absent. Because no element read here can throw, every
                    // counted entry is added.
                    dicPowerConsumptionPolicy.Name = GetPolicyValue(sb.Append(kvp.Key).Append(".").Append(cnt).Append(".").Append("Name").ToString());
                    sb.Length = 0;
                    if (Double.TryParse(GetPolicyValue(sb.Append(kvp.Key).Append(".").Append(cnt).Append(".").Append("Normal").ToString()), out value))
                    {
                        dicPowerConsumptionPolicy.Normal = value;
                    }
                    sb.Length = 0;
                    value = 0;
                    if (Double.TryParse(GetPolicyValue(sb.Append(kvp.Key).Append(".").Append(cnt).Append(".").Append("Eco").ToString()), out value))
                    {
                        dicPowerConsumptionPolicy.Eco = value;
                    }
                    sb.Length = 0;
                    value = 0;

                    falseList.Add(dicPowerConsumptionPolicy);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト(BzMPDicPowerConsumptionPolicy)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 時刻リスト項目をリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicTimeList> GetUserDicTimeList()
        {
            // Only Hour and Minutes are read, and both are mandatory. Code is the element's
            // position, not a stored attribute, and Valid is always set to true.
            List<BzMPDicTimeList> falseList = new List<BzMPDicTimeList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_SECCHECKTIME_LIST + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicTimeList dicTimeList = new BzMPDicTimeList();
                    dicTimeList.Code = cnt;
                    sb.Length = 0;
                    // For element 3, the hour comes from the list name plus '.3.Hour'. No range
                    // check is made, so any int stored there is returned.
                    dicTimeList.Hour = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Hour").ToString());
                    sb.Length = 0;
                    dicTimeList.Minutes = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Minutes").ToString());
                    sb.Length = 0;
                    dicTimeList.Valid = true;

                    falseList.Add(dicTimeList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TimeList)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// タスクトレイメニューを表示するリスト項目をBzMPDicTaskTrayMenu型で返します。
        /// </summary>
        public static BzMPDicTaskTrayMenu GetUserDicTaskTrayMenu()
        {
            // Always returns a menu object. A fresh one with default fields is returned when the
            // first item is absent, and a partly filled one if a later read throws.
            BzMPDicTaskTrayMenu menu = new BzMPDicTaskTrayMenu();
            StringBuilder sb = new StringBuilder();

            try
            {
                // Presence is tested on the item named 'PC_AC_ACP_MenuBasic' alone, with no List
                // condition. The menu settings are read as plain items, not as a numbered list.
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + "PC_AC_ACP_Menu" + "Basic" + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return menu;
                }

                // The found name is replaced by the bare prefix, and each setting's suffix is
                // appended directly with no dot. The first read is therefore the same
                // 'PC_AC_ACP_MenuBasic' item tested above.
                key = "PC_AC_ACP_Menu";

                menu = new BzMPDicTaskTrayMenu();
                // Each setting is read as an int and throws when absent. The catch then logs, and
                // the menu keeps the values assigned before the failure.
                menu.Basic = GetPolicyValueAsInt(sb.Append(key).Append("Basic").ToString());
                sb.Length = 0;
                menu.Inventory = GetPolicyValueAsInt(sb.Append(key).Append("Inventory").ToString());
                sb.Length = 0;
                menu.Security = GetPolicyValueAsInt(sb.Append(key).Append("Security").ToString());
                sb.Length = 0;
                menu.RemoteSupport = GetPolicyValueAsInt(sb.Append(key).Append("RemoteSupport").ToString());
                sb.Length = 0;
                menu.Update = GetPolicyValueAsInt(sb.Append(key).Append("Update").ToString());
                sb.Length = 0;
                menu.Extension = GetPolicyValueAsInt(sb.Append(key).Append("Extension").ToString());
                sb.Length = 0;
                // Extension sub-settings join their suffix with an underscore, e.g.
                // 'PC_AC_ACP_MenuExtension_ApplyPolicy'.
                menu.ExApplyPolicy = GetPolicyValueAsInt(sb.Append(key).Append("Extension_ApplyPolicy").ToString());
                sb.Length = 0;
                menu.ExReportState = GetPolicyValueAsInt(sb.Append(key).Append("Extension_ReportState").ToString());
                sb.Length = 0;
                menu.ExForceRecovery = GetPolicyValueAsInt(sb.Append(key).Append("Extension_ForceRecovery").ToString());
                sb.Length = 0;
                menu.MelriraInfo = GetPolicyValueAsInt(sb.Append(key).Append("MelriraInfo").ToString());
                sb.Length = 0;
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TaskTrayMenu)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return menu;
        }

        /// <summary>
        /// ウイルス対策ソフトリストをBzMPDicAntiVirusInfo型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicAntiVirusInfo> GetUserDicAndroidAntiVirusInfo()
        {
            // Elements hold Code plus three name and version strings. No Valid attribute is read
            // for this list, so only the count and Code can stop it.
            List<BzMPDicAntiVirusInfo> falseList = new List<BzMPDicAntiVirusInfo>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_ANTIVIRUSINFO + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                // count is the 1-based element number in keys such as the list name plus
                // '.1.AndroidName'.
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicAntiVirusInfo dicAntiVirusInfo = new BzMPDicAntiVirusInfo();
                    dicAntiVirusInfo.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(count).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicAntiVirusInfo.AndroidName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidName").ToString());
                    sb.Length = 0;
                    dicAntiVirusInfo.AndroidDisplayName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidDisplayName").ToString());
                    sb.Length = 0;
                    dicAntiVirusInfo.AndroidVersion = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidVersion").ToString());
                    sb.Length = 0;

                    falseList.Add(dicAntiVirusInfo);
                }

            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , "AndroidAntiVirusInfo", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 必須アプリケーションリストをBzMPDicRequiredApplication型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicRequiredApplication> GetUserDicAndroidRequiredApplication()
        {
            // Fills the same BzMPDicRequiredApplication type as GetUserDicRequiredApplication, but
            // only its Code and three name and version fields. The detail list and the flat fields
            // are not assigned here.
            List<BzMPDicRequiredApplication> falseList = new List<BzMPDicRequiredApplication>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_REQUIREDAPPLICATION + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicRequiredApplication dicProhibitApplication = new BzMPDicRequiredApplication();
                    dicProhibitApplication.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(count).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidName").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidDisplayName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidDisplayName").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidVersion = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidVersion").ToString());
                    sb.Length = 0;

                    falseList.Add(dicProhibitApplication);
                }

            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , "AndroidRequiredApplication", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 禁止アプリケーションリストをBzMPDicProhibitApplication型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicProhibitApplication> GetUserDicAndroidProhibitApplication()
        {
            // Mirrors the required list, using BzMPDicProhibitApplication and
            // MPDICNAME_ANDROID_PROHIBITAPPLICATION. Code is mandatory, and the name and version
            // strings may be null.
            List<BzMPDicProhibitApplication> falseList = new List<BzMPDicProhibitApplication>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();


            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_PROHIBITAPPLICATION + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = BzManagePolicyEx.GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicProhibitApplication dicProhibitApplication = new BzMPDicProhibitApplication();
                    dicProhibitApplication.Code = BzManagePolicyEx.GetPolicyValueAsInt(sb.Append(key).Append(".").Append(count).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidName").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidDisplayName = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidDisplayName").ToString());
                    sb.Length = 0;
                    dicProhibitApplication.AndroidVersion = GetPolicyValue(sb.Append(key).Append(".").Append(count).Append(".").Append("AndroidVersion").ToString());
                    sb.Length = 0;

                    falseList.Add(dicProhibitApplication);
                }

            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , "AndroidProhibitApplication", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 禁止アプリケーションスキャン対象フォルダリストをBzMPDicProhibitAppScanFolder型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicProhibitAppScanFolder> GetUserDicProhibitAppScanFolder()
        {
            // Elements are single values stored directly at key.n rather than under sub-keys.
            // Element 2 is the Value of the item named by the list name plus '.2'.
            List<BzMPDicProhibitAppScanFolder> falseList = new List<BzMPDicProhibitAppScanFolder>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_PROHIBITAPPSCANFOLDER + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }
                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicProhibitAppScanFolder dicProhibitAppScanFolder = new BzMPDicProhibitAppScanFolder();
                    // Code is the position and Valid is forced to true. An absent path stays null
                    // instead of ending the read, since only the count read in this method can
                    // throw.
                    dicProhibitAppScanFolder.Code = count;
                    dicProhibitAppScanFolder.Path = GetPolicyValue(sb.Append(key).Append(".").Append(count).ToString());
                    sb.Length = 0;
                    dicProhibitAppScanFolder.Valid = true;

                    falseList.Add(dicProhibitAppScanFolder);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(ProhibitAppScanFolder)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// 電話発信抑止リストをBzMPDicTellNumber型のリストで返します。
        /// （Galaxyの項目ですが、実装は共通部分なので共通クラスにしておきます）
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicTelNumber> GetUserDicTellNumber()
        {
            // Uses the same single-value layout as the scan-folder list. Each number is the Value
            // of key.n, Code is its position and Valid is always true.
            List<BzMPDicTelNumber> falseList = new List<BzMPDicTelNumber>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_TELNUMBER + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicTelNumber DicTelNumber = new BzMPDicTelNumber();
                    DicTelNumber.Code = count;
                    sb.Length = 0;
                    DicTelNumber.Number = GetPolicyValue(sb.Append(key).Append(".").Append(count).ToString());
                    sb.Length = 0;
                    DicTelNumber.Valid = true;

                    falseList.Add(DicTelNumber);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(TelNumber)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// AccessPointリストをBzMPDicAccessPointList型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicAccessPointList> GetUserDicAccessPoint()
        {
            // Reads SSIDs with the single-value layout. An absent entry yields a record with a
            // null Ssid, which is still added.
            List<BzMPDicAccessPointList> falseList = new List<BzMPDicAccessPointList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_ACCESSPOINTLIST + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }
                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicAccessPointList dicAccessPointList = new BzMPDicAccessPointList();
                    dicAccessPointList.Code = count;
                    sb.Length = 0;
                    dicAccessPointList.Ssid = GetPolicyValue(sb.Append(key).Append(".").Append(count).ToString());
                    sb.Length = 0;
                    dicAccessPointList.Valid = true;

                    falseList.Add(dicAccessPointList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(AccessPointList)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// アプリケーションブラックリストをBzMPDicBlackListApplication型のリストで返します。
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicBlackListApplication> GetUserDicBlackListApplication()
        {
            // Package names follow the same layout. Element reads cannot throw, so this reader
            // fails only when the list item or its count cannot be read.
            List<BzMPDicBlackListApplication> falseList = new List<BzMPDicBlackListApplication>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_ANDROID_PACKAGE_NAME + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );
                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int count = 1; count <= num; count++)
                {
                    BzMPDicBlackListApplication dicBlackListApplication = new BzMPDicBlackListApplication();
                    dicBlackListApplication.Code = count;
                    sb.Length = 0;
                    dicBlackListApplication.Package_name = GetPolicyValue(sb.Append(key).Append(".").Append(count).ToString());
                    sb.Length = 0;
                    dicBlackListApplication.Valid = true;

                    falseList.Add(dicBlackListApplication);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルからリスト(BlackListApplication)を取得できませんでした。詳細：{0}", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// ランチャー実施リストを取得します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicLauncher> GetUserDicLauncherList()
        {
            // Defaults isAfter to false, i.e. the list named MPDICNAME_LAUNCHER_LIST.
            return GetUserDicLauncherList(false);
        }

        /// <summary>
        /// ランチャー実施リスト（チェック後に動作）を取得します
        /// </summary>
        /// <returns></returns>
        public static List<BzMPDicLauncher> GetUserDicLauncherList(bool isAfter)
        {
            List<BzMPDicLauncher> falseList = new List<BzMPDicLauncher>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                // 辞書リスト取得
                string moji = isAfter ? BzManagePolicyEx.MPDICNAME_LAUNCHER_CHECK_AFTER_LIST : BzManagePolicyEx.MPDICNAME_LAUNCHER_LIST;

                // isAfter decides which named list is searched; the element layout read below is
                // the same for both.
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + moji + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);
                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }
                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicLauncher DicLauncher = new BzMPDicLauncher();
                    DicLauncher.Code = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Code").ToString());
                    sb.Length = 0;
                    DicLauncher.ApplicationPath = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("ApplicationPath").ToString());
                    sb.Length = 0;
                    DicLauncher.Args = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Args").ToString());
                    sb.Length = 0;
                    // Wait and Valid are both flags read through GetPolicyValueAsBool, so an
                    // absent one aborts the read. ApplicationPath and Args may be null.
                    DicLauncher.Wait = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append("Wait").ToString());
                    sb.Length = 0;
                    DicLauncher.Valid = GetPolicyValueAsBool(sb.Append(key).Append(".").Append(cnt).Append(".").Append(BzManagePolicyEx.ManagePolicyItemValid).ToString());
                    sb.Length = 0;

                    falseList.Add(DicLauncher);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}"
                    , "Launcher", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// DTK：ログオン禁止ユーザーリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKForbiddenLogonUserList> GetDTKForbiddenLogonUserList()
        {
            // The DTK readers pass true to GetPolicyValue for their string fields, so an absent
            // string becomes an empty string rather than null. Their int fields still throw when
            // absent.
            List<BzMPDicDTKForbiddenLogonUserList> falseList = new List<BzMPDicDTKForbiddenLogonUserList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_FORBIDDENLOGONUSERGROUP + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKForbiddenLogonUserList dicList = new BzMPDicDTKForbiddenLogonUserList();
                    // For element 1, the command code comes from the list name plus
                    // '.1.iForbiddenLogonUserGroupCommand' and must exist.
                    dicList.ForbiddenLogonUserGroupCommand =  GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iForbiddenLogonUserGroupCommand").ToString());
                    sb.Length = 0;
                    dicList.ForbiddenLogonUserGroup = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szForbiddenLogonUserGroup").ToString(), true);
                    sb.Length = 0;

                    falseList.Add(dicList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKForbiddenLogonUserList", ex.Message));
            }
            return falseList;
        }

        /// <summary>
        /// DTK：監視対象プロセスリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKProcessList> GetDTKProcessList()
        {
            // All three fields are strings with the empty-string fallback. Once the count has been
            // read, no element can stop the loop and every counted entry is returned.
            List<BzMPDicDTKProcessList> falseList = new List<BzMPDicDTKProcessList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_PROCESS + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKProcessList dicList = new BzMPDicDTKProcessList();

                    dicList.RecordOperation = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iRecordOperation").ToString(), true);
                    sb.Length = 0;
                    dicList.LingExt = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iLinkExt").ToString(), true);
                    sb.Length = 0;
                    dicList.ProcessName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szProcessName").ToString(), true);
                    sb.Length = 0;

                    falseList.Add(dicList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKProcessList", ex.Message));
            }

            return falseList;
        }

        /// <summary>
        /// DTK：証跡ログ取得フィルタリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKWinLogFilterList> GetDTKWinLogFilterList()
        {
            // Each element yields an application and keyword pair from sub-keys ending in '_0',
            // e.g. the list name plus '.2.szWinLogFilterApp_0'. Both default to empty strings.
            List<BzMPDicDTKWinLogFilterList> falseList = new List<BzMPDicDTKWinLogFilterList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_WINLOGFILTER + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKWinLogFilterList dicList = new BzMPDicDTKWinLogFilterList();

                    dicList.WinLogFilterApp = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szWinLogFilterApp_0").ToString(), true);
                    sb.Length = 0;
                    dicList.WinLogFilterKeyword = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szWinLogFilterKeyword_0").ToString(), true);
                    sb.Length = 0;

                    falseList.Add(dicList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKWinLogFilterList", ex.Message));
            }

            return falseList;
        }

        /// <summary>
        /// DTK：キャプチャ条件リスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKCaptureList> GetDTKCaptureList()
        {
            // Adds the int CaptureTakeFlag to the string pair. That int is the only element field
            // whose absence ends the read.
            List<BzMPDicDTKCaptureList> falseList = new List<BzMPDicDTKCaptureList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_CAPTURECOND + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKCaptureList dicList = new BzMPDicDTKCaptureList();

                    dicList.CaptureApp = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szCaptureApp_0").ToString(), true);
                    sb.Length = 0;
                    dicList.CaptureKeyword = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szCaptureKeyword_0").ToString(), true);
                    sb.Length = 0;
                    dicList.CaptureTakeFlag = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iCaptureTakeFlag_0").ToString());
                    sb.Length = 0;

                    falseList.Add(dicList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKCaptureList", ex.Message));
            }

            return falseList;
        }

        /// <summary>
        /// DTK：USBデバイスリストV14項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKUSBList> GetDTKUSBList()
        {
            // Reads a long record per device: strings with the empty-string fallback and many ints
            // that are all mandatory. One absent int ends the read, and the devices gathered so
            // far are returned.
            List<BzMPDicDTKUSBList> falseList = new List<BzMPDicDTKUSBList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_USBDEVICE + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKUSBList dicList = new BzMPDicDTKUSBList();

                    dicList.USBName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szUSBNameV14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBDeviceName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szUSBDeviceNameV14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBVenderID = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBVenderIDV14").ToString());
                    sb.Length = 0;
                    dicList.USBProductID = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBProductIDV14").ToString());
                    sb.Length = 0;
                    dicList.USBSerialNo = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szUSBSerialNoV14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBDeviceCheck = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBDeviceCheckV14").ToString());
                    sb.Length = 0;
                    dicList.USBControl = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBControl").ToString());
                    sb.Length = 0;
                    dicList.USBNum1 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum1V14").ToString());
                    sb.Length = 0;
                    dicList.USBNum2 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum2V14").ToString());
                    sb.Length = 0;
                    dicList.USBNum3 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum3V14").ToString());
                    sb.Length = 0;
                    dicList.USBNum4 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum4V14").ToString());
                    sb.Length = 0;
                    dicList.USBNum5 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum5V14").ToString());
                    sb.Length = 0;
                    dicList.USBNum6 = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBNum6V14").ToString());
                    sb.Length = 0;
                    // USBChr1 and USBChr2 are read as strings, so whatever text is stored under
                    // those sub-keys is kept unchanged.
                    dicList.USBChr1 = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBChr1V14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBChr2 = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBChr2V14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBChr3 = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szUSBChr3V14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBChr4 = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szUSBChr4V14").ToString(), true);
                    sb.Length = 0;
                    dicList.USBExpirationDate = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBExpirationDate").ToString());
                    sb.Length = 0;
                    dicList.USBExpirationDateOffline = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBExpirationDateOffline").ToString());
                    sb.Length = 0;
                    dicList.USBDeviceKind = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBDeviceKind").ToString());
                    sb.Length = 0;
                    dicList.USBDetailKind = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iUSBDeviceDetailKind").ToString());
                    sb.Length = 0;
                    falseList.Add(dicList);
                    // Each device is logged at information level after it has been added,
                    // including its vendor and product IDs.
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "登録された辞書リスト：CODE:{0} NAME:{1} VENDERID:{2} PRODUCTID:{3}", dicList.CODE, dicList.USBName, dicList.USBVenderID, dicList.USBProductID);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKUSBList", ex.Message));
            }

            return falseList;
        }

        /// <summary>
        /// DTK：Mailドメインリスト項目をリストで返します。
        /// </summary>
        /// <returns>項目。</returns>
        public static List<BzMPDicDTKDomainList> GetDTKDomainList()
        {
            // Each mail domain record also carries an extension list, read through GetPolicyValues
            // on a nested key.
            List<BzMPDicDTKDomainList> falseList = new List<BzMPDicDTKDomainList>();
            int num = 0;
            string boolString = "True";
            StringBuilder sb = new StringBuilder();

            try
            {
                string key = policyXml.GetNodeValue(
                    CheckPrefixString(CheckXPath(ManagePolicyItem, conditionFlag)) + "[@" + ManagePolicyItemName + " = " + "'" + BzManagePolicyEx.MPDICNAME_DTK_MAILDOMAIN + "'" + " and @" + ManagePolicyItemList + "=" + "'" + boolString + "'" + "]" + "/@" + BzManagePolicyEx.ManagePolicyItemName
                    );

                if (key == null)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リストが存在しない");
                    return falseList;
                }

                num = GetPolicyValueAsInt(key);

                if (num == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "該当する辞書リスト{0}の登録件数が0件", key);
                    return falseList;
                }

                for (int cnt = 1; cnt <= num; cnt++)
                {
                    BzMPDicDTKDomainList dicList = new BzMPDicDTKDomainList();

                    dicList.MailDomainName = GetPolicyValue(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szMailDomainName").ToString(), true);
                    sb.Length = 0;
                    dicList.MailDomainControl = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iMailDomainControl").ToString());
                    sb.Length = 0;
                    dicList.MailDomainExcludeAttachDet = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iMailDomainExcludeAttachDet").ToString());
                    sb.Length = 0;
                    dicList.MailDomainGetMailSendLog = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iMailDomainGetMailSendLog").ToString());
                    sb.Length = 0;
                    dicList.MailDomainSaveOrgFile = GetPolicyValueAsInt(sb.Append(key).Append(".").Append(cnt).Append(".").Append("iMailDomainSaveOrgFile").ToString());
                    sb.Length = 0;
                    // szExtension is itself a list item. For element 1, GetPolicyValues checks the
                    // List flag of the list name plus '.1.szExtension', then reads
                    // '.1.szExtension.1', '.1.szExtension.2' and so on. A non-list or a zero count
                    // gives null, and an absent count throws into the catch here.
                    dicList.Extension = GetPolicyValues(sb.Append(key).Append(".").Append(cnt).Append(".").Append("szExtension").ToString());
                    sb.Length = 0;

                    falseList.Add(dicList);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), string.Format("適用ファイルから辞書リスト({0})を取得できませんでした。詳細：{1}", "BzMPDicDTKDomainList", ex.Message));
            }

            return falseList;
        }
        /// <summary>
        /// 項目値が辞書情報を持つかを返します
        /// </summary>
        public static Boolean IsEnablePolicyList(string key)
        {
            // Reads the List attribute with the lookup that returns null for absent values and
            // converts it with StringUtil.ToBool. Any conversion exception becomes false, so only
            // a value ToBool accepts as true enables list handling.
            string value = GetPolicyValue(key, ManagePolicyItemList);
            try
            {
                return StringUtil.ToBool(value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// ManagePolicy.xml を作成する。
        /// </summary>
        /// <param name="filePath">作成するファイルのパス</param>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="name">ポリシー関数名</param>
        /// <param name="data">BzManagePolicyData型リスト</param>
        /// <returns>true：成功, false：失敗</returns>
        private static bool CreateManagePolicyFile_V1(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data)
        {
            // Writes a plain XML file first and encrypts it into the PLFILE_NAME_PDZ_V1 file only
            // after writing succeeded. ret records whether the writing step succeeded, and the
            // finally block checks it before encrypting.
            XmlTextWriter writer = null;

            bool ret = false;
            // Both files sit in filePath: the plain file is named by PLFILE_NAME_XML_V1 and the
            // encrypted target by PLFILE_NAME_PDZ_V1.
            string orgFileName = FileUtil.JoinPathName(filePath, BzManagePolicyEx.PLFILE_NAME_XML_V1);
            string xmlFileName = FileUtil.JoinPathName(filePath, BzManagePolicyEx.PLFILE_NAME_PDZ_V1);

            try
            {
                // XML文書作成
                // UTF-8

                writer = new XmlTextWriter(orgFileName, System.Text.Encoding.UTF8);

                // 書き出し時の字下げの設定
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;

                // Emits the XML declaration, which records the UTF-8 encoding given to the writer.
                writer.WriteStartDocument();

                // ELEM_MNGPL is the root element that contains Info and every item element. It
                // stays open until the WriteEndElement after the loop.
                writer.WriteStartElement(ELEM_MNGPL);

                // Infoエレメント作成
                writer.WriteStartElement(ELEM_INFO);
                // ID属性を挿入する
                writer.WriteAttributeString("ID", policyId);
                // Version属性を挿入する
                writer.WriteAttributeString("Version", version);
                // Name属性を挿入する
                writer.WriteAttributeString("Name", name);
                // Infoエレメントを閉じる
                writer.WriteEndElement();

                //WriteComment
                writer.WriteComment(NcMessage.GetMessage("PLC-9000"));

                // Each row becomes one item element with seven attributes. Bools and ints are
                // formatted with string.Format, so a true List flag is written as 'True', the
                // exact text the List filters above match, and Serial 12 becomes '12'. A null data
                // list throws here, and the method returns false.
                foreach (BzManagePolicyData row in data)
                {
                    writer.WriteStartElement(ELEM_ITEM);
                    writer.WriteAttributeString(ManagePolicyItemSerial, string.Format("{0}", row.Serial));
                    writer.WriteAttributeString(ManagePolicyItemVersion, row.Version);
                    writer.WriteAttributeString(ManagePolicyItemName, row.Name);
                    writer.WriteAttributeString(ManagePolicyItemValid, string.Format("{0}", row.Valid));
                    writer.WriteAttributeString(ManagePolicyItemAlert, string.Format("{0}", row.Alert));
                    writer.WriteAttributeString(ManagePolicyItemList, string.Format("{0}", row.List));
                    writer.WriteAttributeString(ManagePolicyItemValue, row.Value);
                    writer.WriteEndElement();
                }

                // Closes the root; WriteEndDocument then closes anything still open.
                writer.WriteEndElement();

                writer.WriteEndDocument();
                // Set only after the whole document was written. Any exception above leaves ret
                // false and so prevents the encryption step.
                ret = true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                string desc = NcMessage.GetMessage("PLC-1409", ex.Message);
                NcLogger.Error(MethodBase.GetCurrentMethod(), desc);
                // The finally block still runs before this return. Because ret is false, it only
                // flushes and closes the writer.
                return false;
            }
            finally
            {
                // Flush and Close run whether writing succeeded or not, so the plain file is
                // released before the encryption step opens it.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
                // 暗号化する
                if (ret && FileUtil.ExistFile(orgFileName))
                {
                    // Reached only when writing succeeded and the plain file exists. Any encrypted
                    // file already at the target path is removed first, so the new output replaces
                    // it.
                    if (FileUtil.ExistFile(xmlFileName))
                    {
                        // 既存のpdzファイルは削除する
                        FileUtil.DeleteFile(xmlFileName);
                    }

                    // Reads the plain file and writes the encrypted one. An exception here or in
                    // the deletions is not caught by this method and reaches the caller.
                    NcCoding.EncryptOfFile(orgFileName, xmlFileName);

                    // The plain XML is kept only while NcLogger.ValidDebug() reports debug
                    // logging; otherwise it is deleted after encryption.
                    if (!NcLogger.ValidDebug())
                    {
                        // 暗号化したら平文のXMLファイルは削除する
                        FileUtil.DeleteFile(orgFileName);
                    }
                }
                else if (ret)
                {
                    // Writing reported success but the plain file is gone. The result is turned
                    // into failure after PLC-1410 is logged with the file name.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("PLC-1410", orgFileName));
                    ret = false;
                }
            }
            // True only when the document was written, the plain file existed and the encryption
            // call returned.
            return ret;
        }
    }
}
