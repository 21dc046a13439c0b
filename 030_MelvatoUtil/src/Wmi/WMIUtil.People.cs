/*
 * Reads Windows management data: antivirus and firewall entries from the security center
 * namespaces, registry values through the StdRegProv class, USB controller-to-device associations
 * with their plug-and-play entities, and BitLocker encryptable volumes. It also adds And/Or
 * combinators for query conditions. Each information class keeps a lazily created static instance,
 * and its static Iterate methods route into that instance's Select, taken from
 * AbstractWindowsManagementInstrumentationQuery{T} unless overridden here. Security center lookups
 * query \Root\SecurityCenter first and fall back to \Root\SecurityCenter2. Most paths swallow
 * errors and give empty results or empty objects, while the registry provider throws when it has
 * no fallback value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Reflection;
using System.Globalization;

namespace Melvato.Util.Wmi
{
    /// <summary>
    /// <see cref="IWmiQueryCondition"/>に対する拡張メソッドを定義します。
    /// </summary>
    public static class WmiQueryConditionExtentions
    {
        #region IWmiQueryCondition メソッド

        /// <summary>
        /// 指定されたコンテナオブジェクトに対して、AND演算を実行する新しいコンテナオブジェクトを作成します。
        /// </summary>
        /// <param name="value">演算の始点となるコンテナオブジェクト。</param>
        /// <param name="other">別のコンテナオブジェクト。</param>
        /// <returns>AND演算を実行する新しいコンテナオブジェクト。</returns>
        public static IWmiQueryCondition And(this IWmiQueryCondition value, IWmiQueryCondition other)
        {
            // A null operand returns value unchanged: a.And(null) returns a and null.And(b)
            // returns null, so no combined node is built with a missing side.
            if (value == null || other == null)
            {
                return value;
            }

            // And passes true as the first constructor argument; Or below passes false.
            return new AndOrWmiQueryCondition(true, value, other);
        }

        /// <summary>
        /// 指定されたコンテナオブジェクトに対して、OR演算を実行する新しいコンテナオブジェクトを作成します。
        /// </summary>
        /// <param name="value">演算の始点となるコンテナオブジェクト。</param>
        /// <param name="other">別のコンテナオブジェクト。</param>
        /// <returns>OR演算を実行する新しいコンテナオブジェクト。</returns>
        public static IWmiQueryCondition Or(this IWmiQueryCondition value, IWmiQueryCondition other)
        {
            // Or follows the same null rule as And.
            if (value == null || other == null)
            {
                return value;
            }

            return new AndOrWmiQueryCondition(false, value, other);
        }

        #endregion
    }

    /// <summary>
    /// セキュリティセンター情報を取得するための<see cref="AbstractWindowsManagementInstrumentationQuery{T}"/>クラスを提供します。
    /// </summary>
    /// <typeparam name="T">公開オブジェクトの配列を取得するためのオブジェクト。</typeparam>
    public abstract class SecurityCenterInformation<T> : AbstractWindowsManagementInstrumentationQuery<T>
        where T : new()
    {
        #region SecurityCenterInformation プロテクテッド コンストラクタ

        /// <summary>
        /// <see cref="SecurityCenterInformation{T}"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        protected SecurityCenterInformation() :
            base(
                @"\Root\SecurityCenter",
                WindowsManagementInstrumentationQueryOptions.EnumerateDeep |
                WindowsManagementInstrumentationQueryOptions.Searcher |
                WindowsManagementInstrumentationQueryOptions.Impersonation)
        {
        }

        #endregion
        #region SecurityCenterInformation<T> プロテクテッド メソッド

        /// <summary>
        /// 任意の対象が、Zero-一致 条件で見つかる最初の要素を返します。
        /// </summary>
        /// <returns>
        /// 対象の最初の要素。または、見つからなかった場合は、既定の値。
        /// </returns>
        protected virtual T FirstOrDefault()
        {
            // Select with no extra conditions queries by the type name alone. A null or empty
            // result gives a new T() rather than default(T), so a reference-type caller gets an
            // empty object instead of null.
            var matches = this.Select();

            if (matches != null && matches.Count > 0)
            {
                return matches[0];
            }

            return new T();
        }

        #endregion
        #region SecurityCenterInformation<T> メソッド

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む<see cref="IList{T}"/>を返します。
        /// </summary>
        /// <param name="condition">
        /// パラメータ名に対応する値。
        /// </param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IList{T}"/>。
        /// 見つからなかった場合は、サイズが 0 の<see cref="IList{T}"/>。
        /// </returns>
        public override IList<T> Select(params string[] condition)
        {
            List<string> newCondition = new List<string>();

            // The class name of T goes first in the condition array, for example AntiVirusProduct
            // for AntiVirusProductInformation, followed by any caller conditions.
            newCondition.Add(typeof(T).Name);

            if (condition != null && condition.Length > 0)
            {
                newCondition.AddRange(condition);
            }

            IList<T> result = null;

            try
            {
                // Source is reassigned on every call, so each lookup starts from
                // \Root\SecurityCenter. Afterwards the instance points at whichever namespace was
                // tried last.
                this.Source = @"\Root\SecurityCenter";
                result = base.Select(newCondition.ToArray());
            }
            catch
            {
                result = null;
            }

            // The second namespace is tried when the first throws or finds nothing. If that
            // attempt also throws, the first outcome (null or an empty list) is returned, so
            // callers must handle null.
            if (result == null || result.Count == 0)
            {
                try
                {
                    this.Source = @"\Root\SecurityCenter2";
                    result = base.Select(newCondition.ToArray());
                }
                catch
                {
                }
            }

            return result;
        }

        #endregion
    }

    /// <summary>
    /// ウイルス対策ソフトの情報を示します。
    /// </summary>
    public class AntiVirusProduct
    {
        #region AntiVirusProduct プロパティ

        /// <summary>
        /// 会社名を取得または設定します。
        /// </summary>
        public string CompanyName
        {
            get;
            set;
        }

        /// <summary>
        /// 名称を取得または設定します。
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// 製品のインスタンスガイドを取得または設定します。
        /// </summary>
        public string InstanceGuid
        {
            get;
            set;
        }

        /// <summary>
        /// 製品の更新状態を取得または設定します。
        /// </summary>
        public string ProductUptoDate
        {
            get;
            set;
        }

        /// <summary>
        /// バージョン情報を取得または設定します。
        /// </summary>
        public string VersionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// オンアクセススキャンの状態を取得または設定します。
        /// </summary>
        public string OnAccessScanningEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// 製品の状態を取得または設定します。
        /// </summary>
        public string ProductState
        {
            get;
            set;
        }

        /// <summary>
        /// <see cref="ProductState"/>のチェックにより、無効と判断するかどうかを示す値を取得します。
        /// </summary>
        public bool Disabled
        {
            get
            {
                // ProductState is parsed as a decimal integer and written as at least six
                // upper-case hex digits. The two digits before the last two (bits 8 to 15) decide
                // the result. For example, 266240 is 041000, the digits are 10 and Disabled is
                // false; 262144 is 040000, the digits are 00 and Disabled is true. An empty or
                // non-numeric state counts as not disabled.
                if (string.IsNullOrEmpty(this.ProductState))
                {
                    return false;
                }

                try
                {
                    int state = 0;
                    if (int.TryParse(this.ProductState, out state))
                    {
                        string hex = state.ToString("X6");
                        string estate = hex.Substring(hex.Length - 4, 2);

                        return estate.Equals("00") || estate.Equals("01");
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        #endregion
        #region AntiVirusProduct コンストラクタ

        /// <summary>
        /// <see cref="AntiVirusProduct"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public AntiVirusProduct()
        {
        }

        #endregion
    }

    /// <summary>
    /// ウイルス対策ソフト情報を提供するクラスです。
    /// </summary>
    public sealed class AntiVirusProductInformation : SecurityCenterInformation<AntiVirusProduct>
    {
        #region AntiVirusProductInformation プライベート フィールド

        /// <summary>
        /// AntiVirusProductInformationインスタンスを保持します。
        /// </summary>
        private static AntiVirusProductInformation singlton = null;

        #endregion
        #region AntiVirusProductInformation コンストラクタ

        /// <summary>
        /// <see cref="AntiVirusProductInformation"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public AntiVirusProductInformation()
        {
        }

        #endregion
        #region AntiVirusProductInformation メソッド

        /// <summary>
        /// コンピュータに登録されている抗ウイルスソフトウェアのうち、最初に見つかった<see cref="AntiVirusProduct"/>を返します。
        /// このコンピュータにインストールされているすべての<see cref="AntiVirusProduct"/>を取得するには、<see cref="Iterate()"/>を使用してください。
        /// </summary>
        /// <returns>登録された抗ウイルスソフトウェア、見つからなかった場合は空のオブジェクト。</returns>
        public static AntiVirusProduct First()
        {
            try
            {
                // Returns the first product whose Disabled check is false. When none qualifies, or
                // enumeration fails, a new empty AntiVirusProduct is returned, never null.
                foreach (var value in Iterate())
                {
                    if (value.Disabled == false)
                    {
                        return value;
                    }
                }
            }
            catch
            {
            }

            return new AntiVirusProduct();
        }

        /// <summary>
        /// このコンピュータにインストールされているすべての<see cref="AntiVirusProduct"/>を含んだ列挙子を取得します。
        /// </summary>
        /// <returns>登録された抗ウイルスソフトウェアの一覧。</returns>
        public static IEnumerable<AntiVirusProduct> Iterate()
        {
            // null binds to the params overload as a null array, so Select receives only the type
            // name.
            return AntiVirusProductInformation.Iterate(null);
        }

        /// <summary>
        /// 管理情報に含まれる<see cref="AntiVirusProduct"/>オブジェクトのうち、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">
        /// パラメータ名に対応する値。
        /// </param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IEnumerable{AntiVirusProduct}"/>。
        /// 見つからなかった場合は、 <see cref="IEnumerable{AntiVirusProduct}"/>。
        /// </returns>
        public static IEnumerable<AntiVirusProduct> Iterate(params string[] condition)
        {
            // This is an iterator, so the shared instance is created and the query is sent only on
            // the first MoveNext. Every new enumeration queries again.
            if (AntiVirusProductInformation.singlton == null)
            {
                AntiVirusProductInformation.singlton = new AntiVirusProductInformation();
            }

            IList<AntiVirusProduct> matches = null;
            try
            {
                // A throwing Select or a null result produces an empty sequence rather than an
                // exception.
                matches = AntiVirusProductInformation.singlton.Select(condition);
            }
            catch
            {
                matches = null;
            }

            if (matches == null)
            {
                yield break;
            }

            foreach (var value in matches)
            {
                yield return value;
            }
        }

        #endregion
    }

    /// <summary>
    /// ファイアフォールウェアの情報を示します。
    /// </summary>
    public class FirewallProduct
    {
        #region FirewallProduct プロパティ

        /// <summary>
        /// 会社名を取得します。
        /// </summary>
        public string CompanyName
        {
            get;
            set;
        }

        /// <summary>
        /// 表示名を取得します。
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// インスタンスGUIDを取得します。
        /// </summary>
        public string InstanceGuid
        {
            get;
            set;
        }

        /// <summary>
        /// バージョン番号を取得します。
        /// </summary>
        public string VersionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 有効かどうかを示すトークンを取得します。
        /// </summary>
        public string Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// プロダクトの状態トークンを取得します。
        /// </summary>
        public string ProductState
        {
            get;
            set;
        }

        /// <summary>
        /// 状態が無効であることを取得します。
        /// </summary>
        public bool Disabled
        {
            get
            {
                // A non-empty Enabled string decides on its own: only "false" in any letter case
                // means disabled, and any other text, such as "0", means enabled. ProductState is
                // consulted only when Enabled is empty, using the same hex rule as
                // AntiVirusProduct.Disabled.
                if (string.IsNullOrEmpty(this.Enabled) == false)
                {
                    return this.Enabled.Equals("false", StringComparison.OrdinalIgnoreCase);
                }

                if (string.IsNullOrEmpty(this.ProductState))
                {
                    return false;
                }

                try
                {
                    int state = 0;
                    if (int.TryParse(this.ProductState, out state))
                    {
                        string hex = state.ToString("X6");
                        string estate = hex.Substring(hex.Length - 4, 2);

                        return estate.Equals("00") || estate.Equals("01");
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        #endregion
        #region FirewallProduct コンストラクタ

        /// <summary>
        /// <see cref="FirewallProduct"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public FirewallProduct()
        {
        }

        #endregion
    }

    /// <summary>
    /// ファイアフォールウェア情報を提供するクラスです。
    /// </summary>
    public sealed class FirewallProductInformation : SecurityCenterInformation<FirewallProduct>
    {
        #region FirewallProductInformation プライベート フィールド

        /// <summary>
        /// FirewallProductInformationインスタンスを保持します。
        /// </summary>
        private static FirewallProductInformation singlton = null;

        #endregion
        #region FirewallProductInformation コンストラクタ

        /// <summary>
        /// <see cref="FirewallProductInformation"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public FirewallProductInformation()
        {
        }

        #endregion
        #region FirewallProductInformation メソッド

        /// <summary>
        /// コンピュータに登録されているファイアフォールウェアのうち、最初に見つかった<see cref="FirewallProduct"/>を返します。
        /// このコンピュータにインストールされているすべての<see cref="FirewallProduct"/>を取得するには、<see cref="Iterate()"/>を使用してください。
        /// </summary>
        /// <returns>
        /// 登録されたファイアフォールウェア、見つからなかった場合は空のオブジェクト。
        /// </returns>
        public static FirewallProduct First()
        {
            try
            {
                // Uses the same selection as AntiVirusProductInformation.First: the first entry
                // that is not Disabled, otherwise a new empty FirewallProduct.
                foreach (var value in FirewallProductInformation.Iterate())
                {
                    if (value.Disabled == false)
                    {
                        return value;
                    }
                }
            }
            catch
            {
            }

            return new FirewallProduct();
        }

        /// <summary>
        /// このコンピュータにインストールされているすべての<see cref="FirewallProduct"/>を含んだ列挙子を取得します。
        /// </summary>
        /// <returns>登録されたファイアフォールウェアの一覧。</returns>
        public static IEnumerable<FirewallProduct> Iterate()
        {
            // null binds to the params overload, so only the type name is used as a condition.
            return FirewallProductInformation.Iterate(null);
        }

        /// <summary>
        /// 管理情報に含まれる<see cref="FirewallProduct"/>オブジェクトのうち、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">
        /// パラメータ名に対応する値。
        /// </param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IEnumerable{FirewallProduct}"/>。
        /// 見つからなかった場合は、 <see cref="IEnumerable{FirewallProduct}"/>。
        /// </returns>
        public static IEnumerable<FirewallProduct> Iterate(params string[] condition)
        {
            // Created on the first enumeration and reused afterwards; each enumeration runs a
            // fresh query.
            if (FirewallProductInformation.singlton == null)
            {
                FirewallProductInformation.singlton = new FirewallProductInformation();
            }

            IList<FirewallProduct> matches = null;
            try
            {
                matches = FirewallProductInformation.singlton.Select(condition);
            }
            catch
            {
                matches = null;
            }

            if (matches == null)
            {
                // A null list from a failed lookup in both namespaces ends the sequence at once.
                yield break;
            }

            foreach (var value in matches)
            {
                yield return value;
            }
        }

        #endregion
    }

    /// <summary>
    /// システムレジストリへのアクセスを許可するクラスです。
    /// </summary>
    /// <typeparam name="T">取得する値の型。</typeparam>
    public class SystemRegistryProvider<T> :
        IWindowsManagementInstrumentationQuery<object>
        where T : IConvertible
    {
        #region Property

        /// <summary>
        /// アクセスするメソッド名を取得または設定します。
        /// </summary>
        protected string AccessMethodName
        {
            get;
            set;
        }

        /// <summary>
        /// 返却値の変数名を取得または設定します。
        /// </summary>
        private string ReturnValueName
        {
            get;
            set;
        }

        #endregion
        #region Property

        /// <summary>
        /// 値の型を取得します。
        /// </summary>
        protected Type ValueType
        {
            get;
            private set;
        }

        #endregion
        #region SystemRegistryProvider フィールド

        /// <summary>
        /// ルートキーを保持します。
        /// </summary>
        private readonly RegistryKey _HKey = RegistryKey.HKEY_LOCAL_MACHINE;

        #endregion
        #region SystemRegistryProvider コンストラクタ

        /// <summary>
        /// <see cref="SystemRegistryProvider{T}"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        /// <param name="hkey">取得する値に含まれるルートキーを示す値。</param>
        public SystemRegistryProvider(RegistryKey hkey)
        {
            // Both constructors come through here, so the root key is always the argument and
            // never the field initializer.
            this._HKey = hkey;
            // "." addresses the local machine in the scope path that Select builds. The
            // two-argument constructor replaces it only with a non-empty host.
            this.Source = ".";
            this.QueryOption = WindowsManagementInstrumentationQueryOptions.Impersonation;
            this.ValueType = typeof(T);

            // The TypeCode of T selects the StdRegProv method and the name of its output
            // parameter. String and Char use GetStringValue into sValue, Object uses
            // GetExpandedStringValue, Byte and SByte use GetBinaryValue into uValue, and every
            // other code, such as Int32 or Boolean, uses GetDWORDValue into uValue.
            switch (Type.GetTypeCode(this.ValueType))
            {
                case TypeCode.Char:
                case TypeCode.String: // REG_SZ
                    this.AccessMethodName = "GetStringValue";
                    this.ReturnValueName = "sValue";
                    break;
                case TypeCode.Empty: // REG_MULTI_SZ
                    this.AccessMethodName = "GetMultiStringValue";
                    this.ReturnValueName = "sValue";
                    break;
                case TypeCode.Object: // REG_EXPAND_SZ
                    this.AccessMethodName = "GetExpandedStringValue";
                    this.ReturnValueName = "sValue";
                    break;
                case TypeCode.Byte:
                case TypeCode.SByte: // REG_BINARY
                    this.AccessMethodName = "GetBinaryValue";
                    this.ReturnValueName = "uValue";
                    break;
                default: // REG_DWORD
                    this.AccessMethodName = "GetDWORDValue";
                    this.ReturnValueName = "uValue";
                    break;
            }
        }

        /// <summary>
        /// <see cref="SystemRegistryProvider{T}"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        /// <param name="hkey">取得する値に含まれるルートキーを示す値。</param>
        /// <param name="source">指定されたホスト名。</param>
        public SystemRegistryProvider(RegistryKey hkey, string source)
            : this(hkey)
        {
            if (string.IsNullOrEmpty(source) == false)
            {
                this.Source = source;
            }
        }

        #endregion

        #region SystemRegistryProvider プロパティ

        /// <summary>
        /// このオブジェクトを初期化するために必要な管理情報を取得または設定します。
        /// </summary>
        public string Source
        {
            get;
            set;
        }

        /// <summary>
        /// <see cref="ManagementScope"/>、<see cref="ObjectQuery"/>、<see cref="ManagementObjectSearcher"/>に指定する値を取得または設定します。
        /// </summary>
        public WindowsManagementInstrumentationQueryOptions QueryOption
        {
            get;
            set;
        }

        #endregion
        #region SystemRegistryProvider メソッド

        /// <summary>
        /// 管理情報に含まれるオブジェクトのすべてを含む<see cref="IList{object}"/>を返します。
        /// </summary>
        /// <returns>
        /// 管理情報から見つかったすべてのオブジェクトの<see cref="IList{object}"/>。
        /// </returns>
        [Obsolete("サポートされません。常に失敗となります。使用しないでください。")]
        public IList<object> SelectAll()
        {
            // Select with no arguments fails the length check and throws
            // InvalidOperationException, so this overload always fails.
            return this.Select();
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む<see cref="IList{object}"/>を返します。
        /// </summary>
        /// <param name="wql">追加の絞り込みプロパティを示す<see cref="IWmiQuery"/>オブジェクト。</param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IList{object}"/>。
        /// 見つからなかった場合は、サイズが 0 の<see cref="IList{object}"/>。
        /// </returns>
        [Obsolete("サポートされません。常に失敗となります。使用しないでください。")]
        public IList<object> Select(IWmiQuery wql)
        {
            // This makes the same call as SelectAll, so it throws InvalidOperationException as
            // well.
            return this.Select();
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む<see cref="IList{object}"/>を返します。
        /// </summary>
        /// <param name="condition">
        /// パラメータ名に対応する値。
        /// </param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IList{object}"/>。
        /// 見つからなかった場合は、サイズが 0 の<see cref="IList{object}"/>。
        /// </returns>
        public IList<object> Select(params string[] condition)
        {
            // condition[0] is the subkey path, condition[1] the value name, and an optional
            // condition[2] the fallback text. Fewer than two entries throws
            // InvalidOperationException.
            if (condition == null || condition.Length < 2)
            {
                throw new InvalidOperationException();
            }

            List<object> list = new List<object>();
            try
            {
                // The connection impersonates the caller and enables privileges before it binds to
                // root\default on Source.
                ConnectionOptions opt = new ConnectionOptions();
                opt.Impersonation = ImpersonationLevel.Impersonate;
                opt.EnablePrivileges = true;

                var newPath = new ManagementPath("StdRegProv");
                // The scope becomes \\.\root\default for the local machine or \\host\root\default
                // for a named source. The class object is disposed after the single method call.
                using (ManagementClass regObj = new ManagementClass(new ManagementScope(@"\\" + this.Source + @"\root\default", opt), newPath, null))
                {
                    var objParam = regObj.GetMethodParameters(this.AccessMethodName);

                    objParam["hDefKey"] = this._HKey;
                    objParam["sSubKeyName"] = condition[0];
                    objParam["sValueName"] = condition[1];

                    var objResult = regObj.InvokeMethod(this.AccessMethodName, objParam, null);

                    // ReturnValue 0 means the read worked, and the output value is added as WMI
                    // supplies it, not converted to T. A non-zero code adds the fallback converted
                    // to T, or leaves the list empty without a fallback. For example, with T = int
                    // and conditions {subkey, name, "5"}, a non-zero code returns a list holding
                    // the int 5.
                    if ((UInt32)objResult.Properties["ReturnValue"].Value == 0)
                    {
                        list.Add(objResult.Properties[this.ReturnValueName].Value);
                    }
                    else if (condition.Length > 2)
                    {
                        list.Add(Convert.ChangeType(condition[2], this.ValueType));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the call also falls back to condition[2]. With no fallback,
                // the exception is rethrown as a ManagementException, and any other exception type
                // is wrapped as its inner exception with the same message.
                if (condition.Length > 2)
                {
                    list.Add(Convert.ChangeType(condition[2], this.ValueType));
                }
                else
                {
                    throw ex is ManagementException ? (ManagementException)ex : new ManagementException(ex.Message, ex);
                }
            }

            return list;
        }

        #endregion
    }

    /// <summary>
    /// USB コントローラとそれに接続されたデバイスの関連を示します。
    /// </summary>
    public class Win32_USBControllerDevice
    {
        #region Win32_USBControllerDevice プロパティ

        /// <summary>
        /// デバイスへのアクセス状態を示す値を取得または設定します。
        /// </summary>
        public AccessState AccessState
        {
            get;
            set;
        }

        /// <summary>
        /// 依存オブジェクトを参照するオブジェクトへのパスを取得または設定します。
        /// </summary>
        public string Antecedent
        {
            get;
            set;
        }

        /// <summary>
        /// 依存オブジェクトへのパスを取得または設定します。
        /// </summary>
        public string Dependent
        {
            get;
            set;
        }

        /// <summary>
        /// デバイスへのデータワードサイズ（ビット単位）を示す値を取得または設定します。
        /// </summary>
        public uint NegotiatedDataWidth
        {
            get;
            set;
        }

        /// <summary>
        /// デバイスへのデータ交換に使用するデータ速度（ビット/秒）を示す値を取得または設定します。
        /// </summary>
        public ulong NegotiatedSpeed
        {
            get;
            set;
        }

        /// <summary>
        /// ハードリセットの回数を示す値を取得または設定します。
        /// </summary>
        public uint NumberOfHardResets
        {
            get;
            set;
        }

        /// <summary>
        /// ソフトリセットの回数を示す値を取得または設定します。
        /// </summary>
        public uint NumberOfSoftResets
        {
            get;
            set;
        }

        /// <summary>
        /// <see cref="Win32_PnPEntity"/>を取得します。
        /// </summary>
        public Win32_PnPEntity Win32PnPEntity
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="Win32_PnPEntity"/>を設定します。
        /// </summary>
        /// <param name="value"><see cref="Win32_PnPEntity"/>オブジェクト。</param>
        public void SetWin32PnPEntity(Win32_PnPEntity value)
        {
            // Iterate and IterateSelect attach the matching plug-and-play entity through this
            // method, because the property setter is private.
            this.Win32PnPEntity = value;
        }

        #endregion
    }

    /// <summary>
    /// USB コントローラの機能をモデリングするためのプロパティとメソッドを定義します。
    /// </summary>
    public class CIM_USBController : CIM_Controller
    {
        #region CIM_USBController プロパティ

        /// <summary>
        /// コントローラの会社名を示す値を取得または設定します。
        /// </summary>
        public string Manufacturer
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// USB コントローラに接続されたデバイスの情報を提供するクラスです。
    /// </summary>
    public sealed class USBControllerDeviceInformation : AbstractWindowsManagementInstrumentationQuery<Win32_USBControllerDevice>
    {
        #region USBControllerDeviceInformation プライベート フィールド

        /// <summary>
        /// USBControllerDeviceInformationインスタンスを保持します。
        /// </summary>
        private static USBControllerDeviceInformation singlton = null;

        #endregion

        #region USBControllerDeviceInformation コンストラクタ

        /// <summary>
        /// <see cref="USBControllerDeviceInformation"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public USBControllerDeviceInformation()
            : base("Win32_USBControllerDevice", WindowsManagementInstrumentationQueryOptions.EnumerateDeep | WindowsManagementInstrumentationQueryOptions.Searcher)
        {
        }

        #endregion
        #region USBControllerDeviceInformationメソッド

        /// <summary>
        /// 管理情報に含まれるオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <returns>見つからなかった場合は、空の <see cref="IEnumerable{Win32_USBControllerDevice}"/>。</returns>
        public static IEnumerable<Win32_USBControllerDevice> Iterate()
        {
            // null binds to the string overload, which passes it on to Select.
            return Iterate(null);
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">パラメータ名に対応する値。</param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IEnumerable{Win32_USBControllerDevice}"/>。
        /// 見つからなかった場合は、空の<see cref="IEnumerable{Win32_USBControllerDevice}"/>。
        /// </returns>
        public static IEnumerable<Win32_USBControllerDevice> Iterate(string condition)
        {
            // Created on the first enumeration and reused for every later call.
            if (singlton == null)
            {
                singlton = new USBControllerDeviceInformation();
            }

            // The condition string reaches Select as a one-element array. Each association costs
            // one extra PnP query before it is yielded.
            foreach (var usbController in singlton.Select(condition))
            {
                try
                {
                    // Dependent holds a path string; casting it to CIM_LogicalDevice exposes the
                    // DeviceID used for the PnP lookup.
                    var deviceId = ((CIM_LogicalDevice)usbController.Dependent).DeviceID;

                    if (string.IsNullOrEmpty(deviceId) == false)
                    {
                        // Only the first PnP entity whose DeviceID matches is attached. Any
                        // failure, including a failed cast or query, is swallowed, and the
                        // association is still yielded with Win32PnPEntity left null.
                        foreach (var pnpEntity in PnPEntityInformation.Iterate(string.Format("DeviceID ='{0}'", deviceId)))
                        {
                            usbController.SetWin32PnPEntity(pnpEntity);
                            break;
                        }
                    }
                }
                catch
                {
                }

                yield return usbController;
            }
        }

        /// <summary>
        /// Builds one WQL filter from the device ID of every association and keeps only PnP
        /// entities whose Service is one of the listed drivers. It yields new
        /// Win32_USBControllerDevice objects that carry only the entity. With two associations the
        /// filter reads (DeviceID = 'A' or DeviceID = 'B') and (Service = 'usbstor' ...). Nothing
        /// runs until enumeration starts.
        /// </summary>
        public static IEnumerable<Win32_USBControllerDevice> IterateSelect()
        {
            if (singlton == null)
            {
                singlton = new USBControllerDeviceInformation();
            }

            StringBuilder condition = new StringBuilder();
            // op is empty before the first ID and " or " afterwards, so the separator appears only
            // between terms.
            string op = string.Empty;

            condition.Append("(");
            foreach (var value in singlton.Select())
            {
                try
                {
                    // An association whose Dependent cannot be cast is skipped without adding a
                    // term.
                    var deviceId = ((CIM_LogicalDevice)value.Dependent).DeviceID;
                    condition.Append(op).Append("DeviceID = ").Append("'").Append(deviceId).Append("'");
                    op = " or ";
                }
                catch
                {
                }
            }
            condition.Append(")");

            condition.Append(" and (");
            condition.Append("Service = 'usbstor'");
            condition.Append("or Service = 'WUDFWpdMtp'");
            condition.Append("or Service = 'WUDFRd'");
            condition.Append("or Service = 'usbscan'");
            condition.Append("or Service = 'usbccgp'");
            condition.Append(")");

            // All entities come from this single PnP query instead of one query per association as
            // in Iterate.
            foreach (var pnpEntity in PnPEntityInformation.Iterate(condition.ToString()))
            {
                var usbController = new Win32_USBControllerDevice();
                usbController.SetWin32PnPEntity(pnpEntity);
                yield return usbController;
            }
        }
        #endregion
    }

    /// <summary>
    /// プラグアンドプレイデバイスの機能をモデリングするためのプロパティとメソッドを定義します。
    /// </summary>
    public class Win32_PnPEntity : CIM_LogicalDevice
    {
        #region Win32_PnPEntity プロパティ

        /// <summary>
        /// クラスgUIDを示す値を取得または設定します。
        /// </summary>
        public string ClassGuid
        {
            get;
            set;
        }

        /// <summary>
        /// 会社名を示す値を取得または設定します。
        /// </summary>
        public string Manufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// サービス名を示す値を取得または設定します。
        /// </summary>
        public string Service
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// プラグアンドプレイデバイスの情報を与えるクラスです。
    /// </summary>
    public sealed class PnPEntityInformation : AbstractWindowsManagementInstrumentationQuery<Win32_PnPEntity>
    {
        #region PnPEntityInformation プライベート フィールド

        /// <summary>
        /// PnPEntityInformationインスタンスを保持します。
        /// </summary>
        private static PnPEntityInformation singlton = null;

        #endregion
        #region PnPEntityInformation コンストラクタ

        /// <summary>
        /// <see cref="PnPEntityInformation"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public PnPEntityInformation()
            : base("Win32_PnPEntity", WindowsManagementInstrumentationQueryOptions.EnumerateDeep | WindowsManagementInstrumentationQueryOptions.Searcher)
        {
        }

        #endregion
        #region PnPEntityInformation メソッド

        /// <summary>
        /// 管理情報に含まれるオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <returns>見つからなかった場合は、空の <see cref="IEnumerable{Win32_PnPEntity}"/>。</returns>
        public static IEnumerable<Win32_PnPEntity> Iterate()
        {
            // null binds to the string overload below.
            return Iterate(null);
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">パラメータ名に対応する値。</param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IEnumerable{Win32_PnPEntity}"/>。
        /// 見つからなかった場合は、空の<see cref="IEnumerable{Win32_PnPEntity}"/>。
        /// </returns>
        public static IEnumerable<Win32_PnPEntity> Iterate(string condition)
        {
            if (singlton == null)
            {
                singlton = new PnPEntityInformation();
            }

            // Unlike the other Iterate methods, this one is not an iterator. The query runs and
            // any exception surfaces when Iterate is called, and the list from Select is returned
            // as it is.
            return singlton.Select(condition);
        }
        #endregion
    }

    /// <summary>
    /// BitLockerに対応した暗号化可能なドライブをモデリングするためのプロパティとメソッドを定義します。
    /// </summary>
    public class Win32_EncryptableVolume
    {
        #region Win32_EncryptableVolume プロパティ

        /// <summary>
        /// ドライブレターを含むボリュームへのパスを示す値を取得または設定します。
        /// </summary>
        public string DeviceID
        {
            get;
            set;
        }

        /// <summary>
        /// ドライブレターを示す値を取得または設定します。
        /// </summary>
        public string DriveLetter
        {
            get;
            set;
        }

        /// <summary>
        /// 暗号化ボリュームに一覧されたボリュームへのパスを示す値を取得または設定します。
        /// </summary>
        public string PersistentVolumeID
        {
            get;
            set;
        }

        /// <summary>
        /// ドライブの暗号化の状態を示す値を取得または設定します。
        /// </summary>
        public uint ProtectionStatus
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Bitlocker に対応した暗号化可能なドライブをモデリングするためのプロパティとメソッドを定義します。
    /// </summary>
    public sealed class EncryptableVolumeInformation : AbstractWindowsManagementInstrumentationQuery<Win32_EncryptableVolume>
    {
        #region EncryptableVolumeInformation プライベート フィールド

        /// <summary>
        /// EncryptableVolumeInformationインスタンスを保持します。
        /// </summary>
        private static EncryptableVolumeInformation singlton = null;

        #endregion

        #region EncryptableVolumeInformation コンストラクタ

        /// <summary>
        /// <see cref="EncryptableVolumeInformation"/>オブジェクトのインスタンスを初期化します。
        /// </summary>
        public EncryptableVolumeInformation()
            : base(@"\ROOT\CIMV2\Security\MicrosoftVolumeEncryption", WindowsManagementInstrumentationQueryOptions.None)
        {
        }

        #endregion
        #region EncryptableVolumeInformation メソッド

        /// <summary>
        /// 管理情報に含まれるオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <returns>見つからなかった場合は、空の <see cref="IEnumerable{Win32_EncryptableVolume}"/>。</returns>
        public static IEnumerable<Win32_EncryptableVolume> Iterate()
        {
            return Iterate(null);
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">パラメータ名に対応する値。</param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IEnumerable{Win32_EncryptableVolume}"/>。
        /// 見つからなかった場合は、空の<see cref="IEnumerable{Win32_EncryptableVolume}"/>。
        /// </returns>
        public static IEnumerable<Win32_EncryptableVolume> Iterate(string condition)
        {
            if (singlton == null)
            {
                singlton = new EncryptableVolumeInformation();
            }

            // The overridden Select below runs on the first MoveNext, and each enumeration queries
            // again.
            foreach (var value in singlton.Select(condition))
            {
                yield return value;
            }
        }

        /// <summary>
        /// 管理情報に含まれるオブジェクトより、指定された条件に該当するオブジェクトをすべて含む列挙子を返します。
        /// </summary>
        /// <param name="condition">パラメータ名に対応する値。</param>
        /// <returns>
        /// 条件に該当したオブジェクトの<see cref="IList{Win32_EncryptableVolume}"/>。
        /// 見つからなかった場合は、空の<see cref="IList{Win32_EncryptableVolume}"/>。
        /// </returns>
        public override IList<Win32_EncryptableVolume> Select(params string[] condition)
        {
            // Source comes from the constructor, here the MicrosoftVolumeEncryption namespace. An
            // empty Source throws InvalidOperationException before any query.
            if (string.IsNullOrEmpty(this.Source))
            {
                throw new InvalidOperationException();
            }

            // With the Distinct flag set in QueryOption, the results collect in the Set
            // collection; otherwise they go into a List.
            var list = (this.QueryOption & WindowsManagementInstrumentationQueryOptions.Distinct) == WindowsManagementInstrumentationQueryOptions.Distinct ? (IList<Win32_EncryptableVolume>)new Melvato.Util.Collections.Set<Win32_EncryptableVolume>() : new List<Win32_EncryptableVolume>();



            try
            {
                // The path combines the namespace from Source with the Win32_EncryptableVolume
                // class. The scope is opened with impersonation, and every instance of the class
                // is read through GetInstances.
                var className = new ManagementPath();
                className.NamespacePath = this.Source;
                className.ClassName = "Win32_EncryptableVolume";

                var ms = new ManagementScope(className, new ConnectionOptions() { Impersonation = ImpersonationLevel.Impersonate });

                var value = new Win32_EncryptableVolume();
                // The public instance properties of Win32_EncryptableVolume are read once, and
                // each is filled from the WMI property of the same name.
                var properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                var dtinfo = new DateTimeFormatInfo();

                using (ManagementClass mclass = new ManagementClass(ms, className, new ObjectGetOptions()))
                {
                    foreach (var instance in mclass.GetInstances())
                    {
                        var item = new Win32_EncryptableVolume();


                        foreach (var property in properties)
                        {
                            try
                            {
                                // A property the instance lacks, or a null value on an ordinary
                                // property, makes the lookup or the conversion below throw. The
                                // inner catch then leaves that property at its default.
                                object obj = instance.Properties[property.Name].Value;

                                if (obj == null && property.IsSpecialName)
                                {
                                    continue;
                                }

                                TypeCode typeCode = Type.GetTypeCode(property.PropertyType);

                                // String, Empty and Object type codes take the value's ToString
                                // text.
                                if (typeCode.Equals(TypeCode.String) || typeCode.Equals(TypeCode.Empty) || typeCode.Equals(TypeCode.Object))
                                {
                                    property.SetValue(item, obj.ToString(), null);
                                }
                                else if (typeCode.Equals(TypeCode.DateTime))
                                {
                                    try
                                    {
                                        // A DateTime value is parsed from the first 18 characters
                                        // of the WMI datetime text, down to milliseconds, and the
                                        // rest, such as the offset, is ignored. A parse failure
                                        // leaves the default.
                                        property.SetValue(item, DateTime.ParseExact(obj.ToString().Substring(0, 18), "yyyyMMddHHmmss.fff", dtinfo), null);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // Other codes convert through Convert.ChangeType, for example
                                    // a WMI uint32 into the uint ProtectionStatus.
                                    property.SetValue(item, Convert.ChangeType(obj, typeCode), null);
                                }
                            }
                            catch
                            {
                            }
                        }

                        list.Add(item);

                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-property handling writes its stack trace to the
                // console, and the instances collected so far are returned.
                Console.WriteLine(ex.StackTrace);
            }

            return list;
        }

        #endregion
    }




}
