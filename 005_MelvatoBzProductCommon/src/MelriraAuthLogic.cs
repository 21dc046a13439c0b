/*
 * Decides whether a MAC address should be ignored by matching it against wildcard patterns read
 * from the policy path /Server/IgnoreMacList/IgnoreMac. The patterns live in a static list shared
 * by all instances and are loaded lazily, by the constructor or by IsIgnoreMacAddressPatern, with
 * a check, a lock and a recheck so that only one thread fills it. An empty list counts as not yet
 * loaded, so if the policy holds no patterns each later call reads the policy again.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using Melvato.Common;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 認証ロジック
	/// </summary>
	public class MelriraAuthLogic
	{
		/// <summary>
		/// 無視するMACアドレスパターンリストのロック用
		/// </summary>
		public static object ignoreMacAddressPaternLockObj = new object();
		/// <summary>
		/// 無視するMACアドレスパターンリスト
		/// </summary>
		public static List<string> ignoreMacAddressPatern = new List<string>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MelriraAuthLogic()
		{
			NcLogger.Debug((MethodBase)null, "MelriraAuthLogic()");

			// ignoreMacAddressPatern の初期化
			if (ignoreMacAddressPatern.Count == 0)
			{
				// The count is tested again inside the lock so two threads that both saw an empty
				// list do not add the patterns twice.
				lock (ignoreMacAddressPaternLockObj)
				{
					if (ignoreMacAddressPatern.Count == 0)
					{
						Array.ForEach(
							NcPolicy.GetAttributeValues("/Server/IgnoreMacList/IgnoreMac", "value"),
							delegate(string element)
							{
								ignoreMacAddressPatern.Add(element);
							});
					}
				}
			}
			if (NcLogger.ValidDebug())
			{
				lock (ignoreMacAddressPaternLockObj)
				{
					foreach (string ignoreAddress in ignoreMacAddressPatern)
					{
						NcLogger.Debug((MethodBase)null, "ignoreAddress = {0}", ignoreAddress);
					}
				}
			}
		}

		/// <summary>
		/// MACアドレスパターンをポリシーから取得して、指定されたMACアドレスのパターンをを比較して、無視するMACアドレスかの判断する。
		/// </summary>
		/// <param name="macAddress">MACアドレス</param>
		/// <returns>trueなら無視する</returns>
		public static bool IsIgnoreMacAddressPatern(string macAddress)
		{
			// Null or empty input is never ignored, and an address that is exactly "@" always is,
			// before the list is loaded or consulted; any other @ characters are stripped first,
			// so "@00-11" is compared as "00-11".
			if (string.IsNullOrEmpty(macAddress))
			{
				return false;
			}
			if (macAddress.Equals("@"))
			{
				return true;
			}

			bool verboseLog = NcLogger.ValidDebug();
			if (verboseLog)
			{
				NcLogger.Debug((MethodBase)null, "IsIgnoreMacAddressPatern macAddress={0} start", macAddress);
			}

			// ignoreMacAddressPatern の初期化
			if (ignoreMacAddressPatern.Count == 0)
			{
				lock (ignoreMacAddressPaternLockObj)
				{
					if (ignoreMacAddressPatern.Count == 0)
					{
						Array.ForEach(
							NcPolicy.GetAttributeValues("/Server/IgnoreMacList/IgnoreMac", "value"),
							delegate(string element)
							{
								ignoreMacAddressPatern.Add(element);
							});
					}
				}
			}
		
			// 特殊文字(@)を削除
			string macno = macAddress.Replace("@", "");

			// 除外MACアドレスパターン
			foreach (string ignoreAddress in ignoreMacAddressPatern)
			{
				//AA-A*-*-BB-CC-DD
				// 前後一致(中間一致)
				if (ignoreAddress.StartsWith("*") && ignoreAddress.EndsWith("*"))
				{
					// Every * is removed, including any in the middle, so "*11-22*" becomes
					// "11-22" and matches any address containing it; a miss here falls through to
					// the next check.
					string keyword = ignoreAddress.Replace("*", "");
					if (macno.IndexOf(keyword) >= 0)
					{
						if (verboseLog)
						{
							NcLogger.Debug((MethodBase)null, "中間一致 mcno={0}, パターン={1}", macno, ignoreAddress);
						}
						return true;
					}
				}
				// 前方一致
				if (ignoreAddress.StartsWith("*"))
				{
					// Also reached by a *...* pattern that missed above; "*EE-FF" matches
					// addresses ending in EE-FF, and the loop moves on to the next pattern either
					// way.
					string keyword = ignoreAddress.Replace("*", "");
					if (macno.EndsWith(keyword))
					{
						if (verboseLog)
						{
							NcLogger.Debug((MethodBase)null, "前方一致 mcno={0}, パターン={1}", macno, ignoreAddress);
						}
						return true;
					}
					continue;
				}

				// 後方一致
				if (ignoreAddress.EndsWith("*"))
				{
					// "00-11*" matches addresses starting with 00-11.
					string keyword = ignoreAddress.Replace("*", "");
					if (macno.StartsWith(keyword))
					{
						if (verboseLog)
						{
							NcLogger.Debug((MethodBase)null, "後方一致 mcno={0}, パターン={1}", macno, ignoreAddress);
						}
						return true;
					}
					continue;
				}

				// 完全一致
				if (macno.Equals(ignoreAddress))
				{
					// Reached only by patterns with no leading or trailing *; string.Equals
					// compares ordinally, so letter case must match.
					if (verboseLog)
					{
						NcLogger.Debug((MethodBase)null, "完全一致 mcno={0}, パターン={1}", macno, ignoreAddress);
					}
					return true;
				}
			}

			// パターンに一致しない
			return false;
		}
	}
}
