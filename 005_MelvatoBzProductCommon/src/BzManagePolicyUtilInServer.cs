/*
 * Reference-counts server policy files held by BzManagePolicy and reads values from the policy
 * chosen by this instance's id and version. A static dictionary, guarded by a static
 * ReaderWriterLock, counts for each policy key how many instances in the process have initialized
 * it. Initialize raises the count for its key and opens the policy. Terminate lowers it at most
 * once per instance and asks BzManagePolicy to release the file when it reaches zero. The getters
 * forward to BzManagePolicy with the constructor's id and version, so a caller initializes, reads,
 * then terminates once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// サーバ用ポリシーユーティリティクラス
	/// </summary>
	public class BzManagePolicyUtilInServer
	{
		/// <summary>
		/// ポリシーID
		/// </summary>
		private long _policyId;
		/// <summary>
		/// ポリシーIDを取得します。
		/// </summary>
		public long PolicyId
		{
			get { return _policyId; }
		}

		/// <summary>
		/// ポリシーバージョン
		/// </summary>
		/// <remarks>'*'(ワイルドカード)も有効</remarks>
		private string _policyVersion;
		/// <summary>
		/// ポリシーバージョンを取得します。
		/// </summary>
		public string PolicyVersion
		{
			get { return _policyVersion; }
		}

		/// <summary>
		/// Terminateが呼び出されたかかを示すフラグ
		/// </summary>
		private bool _terminateFlag = false;

		/// <summary>
		/// 共通ポリシーのポリシーID
		/// </summary>
		private const int COMMON_POLICY_ID = 801;

		#region policyAccessCounterDicアクセス用のPropertyManually

		/// <summary>
		/// policyAccessDic、参照のカウンターロックオブジェクトの取得・設定を行う。
		/// </summary>
		private static ReaderWriterLock rwLocpolicyAccessCounterDicLockObj = new ReaderWriterLock();

		/// <summary>
		/// ポリシー毎の参照カウンターリスト(ポリシーXmlのディクショナリキーと一致する)の取得・設定を行う。
		/// </summary>
		private static Dictionary<string, long> policyAccessCounterDic = new Dictionary<string, long>();

		#endregion

		#region Constractor/Destractor

		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzManagePolicyUtilInServer()
		{
			if (_terminateFlag)
			{
				Terminate();
			}
		}

		/// <summary>
		/// GUIクライアント用コンストラクタ
		/// </summary>
		/// <param name="policyId">ポリシーID</param>
		/// <param name="policyVersion">ポリシーバージョン</param>
		public BzManagePolicyUtilInServer(long policyId, string policyVersion)
		{
			// The id and version are only stored here; nothing is opened or counted until
			// Initialize or InitializeCommon runs, and Terminate always builds its key from these
			// two stored values.
			this._policyId = policyId;
			this._policyVersion = policyVersion;
		}

        #endregion

        /// <summary>
        /// ポリシーの初期化を行います。
        /// 必ずOnce(ポリシー毎に1インスタンスのみ)で呼び出される準備をしてください
        /// </summary>
        /// <returns>初期化成功時はtrueを返します。それ以外はfalseを返します</returns>
        /// <remarks>複数呼び出すと、ポリシーの参照回数のカウントが増加するので、注意してください。</remarks>
        public bool InitializeCommon()
        {
            // サーバーポリシー.xml用の初期化
            return Initialize(COMMON_POLICY_ID, string.Empty);
        }
            /// <summary>
            /// ポリシーの初期化を行います。
            /// コンストラクタで渡された値を使って初期化する。
            /// </summary>
            /// <returns>初期化成功時はtrueを返します。それ以外はfalseを返します</returns>
            /// <remarks>複数呼び出すと、ポリシーの参照回数のカウントが増加するので、注意してください。</remarks>
            public bool Initialize()
		{
			// GUIクライアント用初期化
			return Initialize( this._policyId, this._policyVersion );
		}
			/// <summary>
			/// ポリシーの初期化を行います。
			/// 指定されたポリシーID・ポリシーバージョンで初期化する。
			/// </summary>
			/// <returns>初期化成功時はtrueを返します。それ以外はfalseを返します</returns>
			/// <remarks>複数呼び出すと、ポリシーの参照回数のカウントが増加するので、注意してください。</remarks>
			private bool Initialize(long policyId, string policyVersion)
			{
				MethodBase mb = MethodBase.GetCurrentMethod();

				if ( NcLogger.ValidDebug() )
				{
					NcLogger.Debug(mb, "BzManagePolicyUtilInServer.Initialize start policyId={0}, policyVersion={1}", this._policyId, this._policyVersion);
				}

				// ポリシー初期化判断カウンタインクリメント
				string policyXmlDicKey = BzManagePolicy.GeneratepolicyXmlDicKey(policyId, policyVersion);

				// デバッグレベルのログが出力される時だけ参照件数を表示
				if (policyAccessCounterDic.ContainsKey(policyXmlDicKey))
				{
					NcLogger.Debug(mb, "Initialize インクリメント前 policyId={0}, policyVersion={1}の参照数={2}", this._policyId, this._policyVersion, policyAccessCounterDic[policyXmlDicKey]);
				}

				// Stays false unless the write lock was taken and the counter was raised; it
				// decides whether the policy file is opened at all.
				bool incrementSucessFlg = false;
				// Waits up to 60000 ms for the write lock; on timeout ReaderWriterLock throws
				// ApplicationException, which leaves this method before the try block, so no
				// release is attempted for a lock that was never held.
				rwLocpolicyAccessCounterDicLockObj.AcquireWriterLock(60000); // 現在は60秒
				try
				{
					// The first Initialize for a key creates its entry at 0 so the increment
					// brings it to 1; a second instance with the same id and version raises it to
					// 2.
					if( !policyAccessCounterDic.ContainsKey( policyXmlDicKey ) )
					{
						policyAccessCounterDic.Add( policyXmlDicKey, 0 );
					}
					policyAccessCounterDic[policyXmlDicKey] += 1;
					incrementSucessFlg = true;
				}
				finally
				{
					rwLocpolicyAccessCounterDicLockObj.ReleaseWriterLock();
				}

				// A null or empty version opens the common policy (id 801) whatever policyId was
				// passed, while the counter above still uses the key built from policyId and that
				// empty version; a non-empty version opens that specific file.
				if (incrementSucessFlg)
				{
					// デバッグレベルのログが出力される時だけ参照件数を表示
					if (NcLogger.ValidDebug() && policyAccessCounterDic.ContainsKey(policyXmlDicKey))
					{
						NcLogger.Debug(mb, "Initialize インクリメント後 policyId={0}, policyVersion={1}の参照数={2}", this._policyId, this._policyVersion, policyAccessCounterDic[policyXmlDicKey]);
						NcLogger.Debug(mb, "Initialize policyAccessCounterDicへの参照回数のインクリメントが成功したのでポリシーの初期化を開始します。");
					}

					// バージョン指定があり
					if (! string.IsNullOrEmpty(policyVersion))
					{
						// 個別バージョン指定XMLをオープンする。
						return BzManagePolicy.Initialize( policyId, policyVersion );
					}
					// バージョン指定が無い
					else
					{
						// 共通ポリシーをオープンする
						return BzManagePolicy.Initialize( COMMON_POLICY_ID );
					}
				}
				else
				{
					if (NcLogger.ValidDebug())
					{
						NcLogger.Warning(mb, "Initialize policyAccessCounterDicへの参照回数のインクリメントが失敗したのでポリシーの初期化が失敗しました。");
					}
				}
				
				// Reached only when the increment flag is false; every path that raised the
				// counter has already returned the result of BzManagePolicy.Initialize.
				return false;
			}


		/// <summary>
		/// ポリシーの読込みを終了します。
		/// TerminateをしないとOncePer***の資源開放が行われないので、必ず呼び出して下さい。
		/// </summary>
		/// <returns>ポリシー終了処理に成功したときはTrueを示します。失敗したときはFalseを示します。</returns>
		public bool Terminate()
		{
			MethodBase mb = MethodBase.GetCurrentMethod();
			bool verboseLog = NcLogger.ValidDebug();

			// Set only when this call brings the counter to zero or below; after the lock is
			// released it decides whether the policy is handed to BzManagePolicy.Terminate.
			bool policyXmlOpenCounterListCountSub_zero_flg = false;

			// Checked before any logging or locking so that a repeated call on the same instance
			// returns true without lowering the shared counter a second time.
			if( _terminateFlag )
			{
				// 複数呼ばれたら何もしない
				return true;
			}

			// デバッグレベルのログが出力される時だけ参照件数を表示
			if( verboseLog )
			{
				NcLogger.Debug( mb, "BzManagePolicyUtilInServer Terminate start" );
			}

			// ポリシー初期化判断カウンタの取得
			string policyXmlDicKey = BzManagePolicy.GeneratepolicyXmlDicKey( _policyId, _policyVersion );

			// デバッグレベルのログが出力される時だけ参照件数を表示
			if( verboseLog && policyAccessCounterDic.ContainsKey( policyXmlDicKey ) )
			{
				NcLogger.Debug( mb, "BzManagePolicyUtilInServer デクリメント前 policyId={0}, policyVersion={1}の参照数={2}", this._policyId, this._policyVersion, policyAccessCounterDic[policyXmlDicKey] );
			}

			// Same 60-second writer lock as Initialize, so increments and decrements of the shared
			// dictionary never overlap; on timeout the ApplicationException leaves Terminate with
			// the counter and flag unchanged.
			rwLocpolicyAccessCounterDicLockObj.AcquireWriterLock(60000); // 現在は60秒
			try
			{
				// パージョン番号も含めた ManagePolicy.xml へのアクセス回数カウンタをデクリメントする
				if( policyAccessCounterDic.ContainsKey( policyXmlDicKey ) )
				{
					// Example: two instances initialized with the same id and version leave the
					// count at 2; the first Terminate brings it to 1 and keeps the policy open,
					// the second brings it to 0 and triggers the release. A key with no entry is
					// not decremented, but the instance is still marked as terminated.
					policyAccessCounterDic[policyXmlDicKey] -= 1;

					// 参照されなくなった場合(ManagePolicy.xmlの管理対象外になる場合)
					if ( policyAccessCounterDic[policyXmlDicKey] <= 0 )
					{
						policyXmlOpenCounterListCountSub_zero_flg = true;
					}
				}

				// 一回デクリメントしたらTerminateをしたとする
				// policyAccessCounterDicのロック更新中にフラグを立てて他の同一インスタンスでTerminateを呼び抜ける。
				this._terminateFlag = true;
			}
			finally
			{
				rwLocpolicyAccessCounterDicLockObj.ReleaseWriterLock();
			}

			// デバッグレベルのログが出力される時だけ参照件数を表示
			if( verboseLog && policyAccessCounterDic.ContainsKey( policyXmlDicKey ) )
			{
				NcLogger.Debug( mb, "BzManagePolicyUtilInServer デクリメント後 policyId={0}, policyVersion={1}の参照数={2}", this._policyId, this._policyVersion, policyAccessCounterDic[policyXmlDicKey] );
			}

			// 参照されなくなった場合(ManagePolicy.xmlの管理対象外になる場合)
			if ( policyXmlOpenCounterListCountSub_zero_flg )
			{
				// The result of BzManagePolicy.Terminate is returned directly; an exception from
				// it is caught, logged only when debug output is on, and the method falls through
				// to return false.
				try
				{
					// デバッグレベルのログが出力される時だけ参照件数を表示
					if( verboseLog )
					{
						NcLogger.Debug( mb, "BzManagePolicyUtilInServer policyId={0}, policyVersion={1}の参照数が0以下のためポリシーを解放します。", this._policyId, this._policyVersion );
					}

					// policyId, policyVersionで指定された管理ファイルを解放
					return BzManagePolicy.Terminate(_policyId, _policyVersion);
				}
				catch (Exception ex)
				{
					// デバッグレベルのログが出力される時だけ参照件数を表示
					if( verboseLog )
					{
						NcLogger.Debug( mb, "BzManagePolicyUtilInServer policyId={0}, policyVersion={1}の参照数が0以下のためポリシーを解放しましたが、失敗しました。", this._policyId, this._policyVersion );
						NcLogger.WriteException( ex );
					}
				}
			}
			// False means the counter is still above zero, no entry existed for the key, or the
			// release threw.
			return false;
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値を戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <returns>取得した値を返します。</returns>
		public string GetPolicyValue(string key)
		{
			// Uses the id and version given to the constructor, not those that InitializeCommon
			// passes.
			return BzManagePolicy.GetPolicyValue(key, _policyId, _policyVersion);
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値をint型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <returns>取得した値を返します。</returns>
		public int GetPolicyValueAsInt(string key)
		{
			return GetPolicyValueAsInt(key, 0);
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値をint型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <param name="defaultValue">値が取得できない場合に返す値</param>
		/// <returns>取得した値を返します。</returns>
		public int GetPolicyValueAsInt(string key, int defaultValue)
		{
			string value = BzManagePolicy.GetPolicyValue(key, _policyId, _policyVersion);
			// A value judged null by StringUtil.IsNull gives defaultValue without any conversion;
			// otherwise NumberUtil.ToInt receives the same default for its own conversion.
			if (StringUtil.IsNull(value))
			{
				NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetPolicyValueAsInt key={0}に対する値が存在しませんでした。", key);
				return defaultValue;
			}
			return NumberUtil.ToInt(value, defaultValue);
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値をbool型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <returns>取得した値を返します。</returns>
		/// <remarks>値が取得できない場合はfalseを返します</remarks>
		public bool GetPolicyValueAsBool(string key)
		{
			return GetPolicyValueAsBool(key, false);
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値をbool型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <param name="defaultValue">値が取得できない場合に返す値</param>
		/// <returns>取得した値を返します。</returns>
		/// <remarks>値が取得できない場合はdefaultValueを返します</remarks>
		public bool GetPolicyValueAsBool(string key, bool defaultValue)
		{
			string value = BzManagePolicy.GetPolicyValue( key, _policyId, _policyVersion );
			if (StringUtil.IsNull(value))
			{
				NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetPolicyValueAsBool key={0}に対する値が存在しませんでした。", key);
				return defaultValue;
			}
			// Any exception from StringUtil.ToBool is swallowed and replaced by defaultValue, so
			// unparseable text never reaches the caller as an error.
			try
			{
				return StringUtil.ToBool( value );
			}
			catch( Exception )
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の値をbool型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <param name="attribute">属性名</param>
		/// <returns>値を返します。</returns>
		public bool GetPolicyValueAsBool(string key, string attribute)
		{
			// Reads an attribute of the item rather than its value, and unlike the overloads with
			// a default it passes any exception on to the caller.
			return BzManagePolicy.GetPolicyValueAsBool(key, attribute, _policyId, _policyVersion);
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目が有効かを確認します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <returns>項目が有効であればtrue、項目が無効ならばfalseを返します</returns>
		public bool IsValid(string key)
		{
			// Only NcFileOperationException is turned into false with a warning; other exceptions
			// from the attribute read still propagate.
			try
			{
				return GetPolicyValueAsBool(key, "Valid");
			}
			catch (NcFileOperationException)
			{
				NcLogger.Warning(MethodBase.GetCurrentMethod(), "ManagePolicy.xml[key={0} attribute={1}]は存在しません", key, "Valid");
				return false;
			}
		}

		/// <summary>
		/// 管理者管理ファイルから指定された項目の表示内容をint型で戻します。
		/// </summary>
		/// <param name="key">取得する項目名</param>
		/// <returns>取得した値を返します。</returns>
		public int GetAlert(string key)
		{
			return BzManagePolicy.GetAlert(key, _policyId, _policyVersion);
		}

	}
}
