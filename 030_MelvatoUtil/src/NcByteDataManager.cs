/*
 * Pools reusable byte buffers in two static stores. The first is a set of size buckets keyed by a
 * kilobyte count, each with its own lock object; the second is a single list of file-transfer
 * buffers behind one lock. GetNcByteData and ReleaseByte only pool after Setup or SetupConsole has
 * registered the bucket keys; before that, GetNcByteData allocates and ReleaseByte drops the
 * array. A release wraps the array in a new NcByteData stamped with the current time.
 * CleanupByteData later drops wrappers whose stamp is older than its timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvato.Util
{
	/// <summary>
	/// NcByteData処理およびバッファ確保制御クラス
	/// </summary>
	public class NcByteDataManager
	{
		/// <summary>
		/// データプール
		/// </summary>
		private static Dictionary<int, List<NcByteData>> byteArrayDic = new Dictionary<int, List<NcByteData>>();
		/// <summary>
		/// データプールオブジェクトロック用排他制御用オブジェクト
		/// </summary>
		private static Dictionary<int, Object> lockObjDic = new Dictionary<int, Object>();

		/// <summary>
		/// GetFileTranNcByteData/ReleaseFileTranNcByteData用プールリスト
		/// </summary>
		private static List<NcByteData> fileTransferByteList = new List<NcByteData>();
		/// <summary>
		/// GetFileTranNcByteData/ReleaseFileTranNcByteData用プールリスト用排他制御用オブジェクト
		/// </summary>
		private static Object fileTransferByteListLockObj = new Object();

		/// <summary>
		/// 最大数
		/// </summary>
		private static int maxSize = 1025;

		/// <summary>
		/// データプールリスト１項目に登録可能な最大数
		/// </summary>
		private static int _elemeMaxSize = 100;


		/// <summary>
		/// 確保済み総量
		/// </summary>
		private static long allAllocSize = 0;
		/// <summary>
		/// 確保済み総量用排他制御用オブジェクト
		/// </summary>
		private static Object allAllockSizeLockObj = new Object();

		/// <summary>
		/// ファイル転送用バッファ参照用サイズ
		/// </summary>
		private static int _fileTranFileDataBufferSize;
		/// <summary>
		/// ファイル転送用バッファ参照用サイズ
		/// </summary>
		public static int FileTranFileDataBufferSize{
			get{
				return _fileTranFileDataBufferSize;
			}
			set{
				// Only GetFileTranNcByteData reads this value, as the megabyte count for buffers
				// it allocates when the transfer pool is empty; the preallocated buffers are sized
				// in the setup methods.
				_fileTranFileDataBufferSize = value;
			}
		}


		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <remarks>
		/// 構成本体列のみ実施のため, 毎回の設定値取得は行わない
		/// </remarks>
		/// <param name="fileTranFileDataBufferSize">ファイル転送バッファ取得用のサイズ</param>
		public static void SetupConsole(int fileTranFileDataBufferSize)
		{
			// 直接データを確保するためプール用リストを登録しておく
			for (int i = 1; i < maxSize + 1; i++)
			{
				// The ContainsKey guards let a repeated call run without duplicate-key errors;
				// this loop creates keys 1 to maxSize (1025) but not key 0, and adds them without
				// any lock.
				if (!byteArrayDic.ContainsKey(i))
				{
					List<NcByteData> byteDataList = new List<NcByteData>();
					byteArrayDic.Add(i, byteDataList);
				}
				if (!lockObjDic.ContainsKey(i))
				{
					lockObjDic.Add(i, new Object());
				}
			}


			// file transfer用データ登録
			_fileTranFileDataBufferSize = fileTranFileDataBufferSize;
			// Each call appends three more buffers of a fixed 1 MiB plus 10 KiB (1,058,816 bytes),
			// whatever argument was stored just above.
			for (int i = 0; i < 3; i++)
			{
				NcByteData ncByteData = new NcByteData();
				ncByteData.ByteArray = new Byte[(1024 * 1024) + (1024 * 10)];
				fileTransferByteList.Add(ncByteData);
			}
		}

		/// <summary>
		/// クライアント側初期化処理(予め設定値を取得し, パラメータに設定しておくこと)
		/// </summary>
		/// <param name="fileTranFileDataBufferSize">ファイル転送バッファ取得用のサイズ</param>
		/// <param name="elemeMaxSize">データリスト１項目に登録可能な最大数</param>
		public static void Setup(int fileTranFileDataBufferSize, int elemeMaxSize)
		{
			NcUtilLogger.Information(null, String.Format("NcByteDataManager.Setup start"));

			// 直接データを確保するためプール用リストを登録しておく
			for (int i = 0; i < maxSize + 1; i++)
			{
				// Unlike SetupConsole this loop starts at 0, so bucket 0, which ReleaseByte uses
				// for arrays shorter than 1024 bytes, also gets a list and a lock.
				if (!byteArrayDic.ContainsKey(i))
				{
					List<NcByteData> byteDataList = new List<NcByteData>();
					byteArrayDic.Add(i, byteDataList);
				}
				if (!lockObjDic.ContainsKey(i))
				{
					lockObjDic.Add(i, new Object());
				}
			}

			// Caps how many wrappers ReleaseByte keeps per bucket and ReleaseFileTranNcByteData
			// keeps in the transfer list; releases beyond the cap drop the array.
			_elemeMaxSize = elemeMaxSize;

			// file transfer用データ登録
			_fileTranFileDataBufferSize = 1;
			// ファイル転送用バッファ取得のサイズ(MB)
			for (int i = 0; i < 3; i++)
			{
				NcByteData ncByteData = new NcByteData();
				// The size is set to 1 just above, so each appended buffer is exactly 1,048,576
				// bytes, without the 10 KiB margin that SetupConsole and the GetFileTranNcByteData
				// fallback add.
				ncByteData.ByteArray = new Byte[(_fileTranFileDataBufferSize * 1024 * 1024)];
				fileTransferByteList.Add(ncByteData);
			}
		}

		/// <summary>
		/// ファイル転送専用, ファイル転送専用のプールデータを取得する
		/// </summary>
		/// <remarks>
		///  こちらの場合は, プールされているバッファのサイズ分フル活用出来るように復元処理は行わない<br />
		/// ファイル転送専用データの復元処理を行う
		/// </remarks>
		/// <returns>ファイル転送用NcByteDataインスタンス</returns>
		public static NcByteData GetFileTranNcByteData()
		{
			// A zero size makes the fallback below allocate 1 MiB plus 10 KiB (1,058,816 bytes)
			// instead of only 10,240 bytes.
			if(_fileTranFileDataBufferSize == 0)
			{
				_fileTranFileDataBufferSize = 1;
			}

			lock(fileTransferByteListLockObj)
			{
				// The front entry is taken and removed under the lock, so no two concurrent
				// callers receive the same list entry.
				if (fileTransferByteList.Count > 0)
				{
					NcByteData ncByteData = fileTransferByteList[0];
					fileTransferByteList.RemoveAt(0);
					return ncByteData;
				}
			}

			// プールされているバッファがない場合

			NcByteData ncByteDataNew = new NcByteData();
			//ファイル転送用バッファ取得のサイズ(MB)
			ncByteDataNew.ByteArray = new Byte[(_fileTranFileDataBufferSize * 1024 * 1024) + (1024 * 10)];

			NcUtilLogger.Debug(null, String.Format("GetFileTranNcByteDataでプールしていないバッファを返却"));

			return ncByteDataNew;
		}

		/// <summary>
		/// ファイル転送専用, サイズ指定無しのGetFileTranNcByteDataでプールしているNcByteDataを破棄する
		/// </summary>
		/// <param name="data">ファイル転送用NcByteDataインスタンス</param>
		public static void ReleaseFileTranNcByteData(ref NcByteData data)
		{
			if (data == null)
				return;

			lock(fileTransferByteListLockObj)
			{
				// Below the cap the array goes into a fresh wrapper whose RefDate CleanupByteData
				// compares with its cutoff; in both branches the caller's variable is cleared
				// through ref.
				if(_elemeMaxSize > fileTransferByteList.Count){
					NcByteData clearData = new NcByteData();
					clearData.ByteArray = data.ByteArray;
					clearData.RefDate = DateTime.Now;
					fileTransferByteList.Add(clearData);
					if (fileTransferByteList.Contains(data)){
						fileTransferByteList.Remove(data);
					}
					data = null;
				}else{
					if (fileTransferByteList.Contains(data))
					{
						fileTransferByteList.Remove(data);
					}
					data.ByteArray = null;
					data = null;
				}
			}
		}

		/// <summary>
		/// 指定したサイズを超えないNcByteData型のインスタンスを返す
		/// </summary>
		/// <param name="size">内部バッファサイズ</param>
		/// <returns>再利用可能なNcByteData型</returns>
		public static NcByteData GetNcByteData(int size)
		{
			String message = null;
			// The key is whole kilobytes plus one: size 3000 gives 3000/1024 = 2, plus 1 = 3, so
			// the buffer is 3 × 1024 = 3072 bytes; size 0 gives key 1 (1024 bytes).
			int sizeMb = size / 1024+1;

			try
			{
				NcByteData ngcByteDataRes = null;
				// サイズが大きすぎる場合は通常のインスタンス生成の戻り値を返す
				if (byteArrayDic.Count > 0 && sizeMb <= maxSize)
				{
					// Only this bucket's lock is held, so requests of different sizes do not block
					// each other; sizes of 1,049,600 bytes or more give a key above maxSize and
					// skip the pool.
					lock (lockObjDic[sizeMb])
					{
						List<NcByteData> byteDataList = byteArrayDic[sizeMb];
						if (byteDataList.Count > 0)
						{
							ngcByteDataRes = byteDataList[0];
							byteDataList.RemoveAt(0);
							// The pooled array keeps its bucket length, which can exceed the
							// request, so Size records what the caller asked for.
							ngcByteDataRes.Size = size;
							message = String.Format("GetNcByteData ByteArray.Length={0} byteDataList.Count={1} keyValue={2}K", ngcByteDataRes.ByteArray.Length, byteDataList.Count, sizeMb);
						}
					}

					if (ngcByteDataRes != null)
					{
						return ngcByteDataRes;
					}
				}

				// プールされているバッファがない場合
				NcByteData ncByteData = new NcByteData();
				ncByteData.Size = size;
				// The array has the bucket length, so ReleaseByte computes the same key from it
				// later (3072 / 1024 = 3).
				ncByteData.ByteArray = new Byte[sizeMb * 1024];
				NcUtilLogger.Debug(null, String.Format("GetNcByteDataでプールしていないバッファを返却"));
				return ncByteData;
			}
			catch (Exception e)
			{
				// Any exception in the pooled path, such as a key that is not registered, falls
				// back to a fresh unpooled buffer.
				NcByteData ncByteData = new NcByteData();
				ncByteData.Size = size;
				ncByteData.ByteArray = new Byte[sizeMb * 1024];
				message = String.Format("内部例外発生のため, プールしていないバッファを返却。{0}",e.Message);
				return ncByteData;
			}
			finally
			{
				try
				{
					// A message exists only after a pool hit or an exception, and logging failures
					// are swallowed so they cannot affect the returned buffer.
					if (!String.IsNullOrEmpty(message))
					{
						NcUtilLogger.Information(null, message);
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// 引数のNcByteDataを再利用可能・不可能に振り分ける
		/// </summary>
		/// <param name="byteData">返却対象のNcByteDataインスタンス</param>
		public static void ReleaseByte(ref NcByteData byteData)
		{
			String message = null;

			try
			{
				if (byteData == null)
				{
					return;
				}

				// The key is the floor of the length in kilobytes, matching GetNcByteData's
				// arrays; a 1500-byte array would map to bucket 1, one under 1024 bytes to bucket
				// 0.
				int sizeMb = byteData.ByteArray.Length / 1024;

				// データ初期化前処理
				if (byteArrayDic.Count > 0)
				{
					if (sizeMb <= maxSize)
					{
						// サイズの小さい方は再利用する
						lock (lockObjDic[sizeMb])
						{
							List<NcByteData> byteDataList = byteArrayDic[sizeMb];
							// Only the new wrapper enters the pool, so nulling the caller's
							// variable through ref leaves the pooled entry intact.
							if (_elemeMaxSize > byteDataList.Count)
							{
								NcByteData clearData = new NcByteData();
								clearData.ByteArray = byteData.ByteArray;
								clearData.RefDate = DateTime.Now;
								byteDataList.Add(clearData);
								if (byteDataList.Contains(byteData))
								{
									byteDataList.Remove(byteData);
								}
								byteData = null;
								message = String.Format("ReleaseByte ByteArray.Length={0} byteDataList.Count={1} keyValue={2}M", clearData.ByteArray.Length, byteDataList.Count, sizeMb);

							}
							else
							{
								if (byteDataList.Contains(byteData))
								{
									byteDataList.Remove(byteData);
								}
								byteData.ByteArray = null;
								byteData = null;
							}
						}

					}
					else
					{
						byteData.ByteArray = null;
						byteData = null;
					}
				}
				else
				{
					byteData.ByteArray = null;
					byteData = null;
				}

			}
			catch
			{ }
			finally
			{
				try
				{
					if (!String.IsNullOrEmpty(message))
					{
						NcUtilLogger.Information(null, message);
					}
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Drops pooled buffers released more than timeoutMin minutes ago: at 12:00 with timeoutMin
		/// 30 the cutoff is 11:30; zero removes nearly every entry and a negative value puts the
		/// cutoff in the future, removing all.
		/// </summary>
		public static void CleanupByteData(int timeoutMin)
		{
			DateTime nowDate = DateTime.Now;
			DateTime cleanupDate = nowDate.AddMinutes(timeoutMin * -1);

			long totalbyte = 0;
			for (int i = 1; i < maxSize + 1; i++)
			{
				if (!lockObjDic.ContainsKey(i))
				{
					continue;
				}
				lock (lockObjDic[i])
				{
					List<NcByteData> byteDataList = byteArrayDic[i];
					byteDataList.RemoveAll(element => element.RefDate.CompareTo(cleanupDate) < 0);
					foreach (NcByteData byteData in byteDataList)
					{
						totalbyte += byteData.ByteArray.Length;
					}
				}

			}
			List<NcByteData> fileTransRemoveDataList = new List<NcByteData>();
			// Scanned under the lock; removal below rechecks membership under the lock.
			lock(fileTransferByteListLockObj)
			{
				fileTransferByteList.FindAll(element => element.RefDate.CompareTo(cleanupDate) < 0).ForEach(element =>
					{
						fileTransRemoveDataList.Add(element);
					});
			}
			// A GetFileTranNcByteData call between the scan and this point may already have taken
			// an entry; only entries still pooled lose their array.
			foreach(NcByteData fileTransRemoveData in fileTransRemoveDataList)
			{
				lock(fileTransferByteListLockObj)
				{
					if (fileTransferByteList.Contains(fileTransRemoveData))
					{
						fileTransferByteList.Remove(fileTransRemoveData);
						fileTransRemoveData.ByteArray = null;
					}
				}
			}

			Dictionary<int, List<NcByteData>> removeDictionary = new Dictionary<int, List<NcByteData>>();
			try
			{
				// This pass walks every registered key, so it also reaches bucket 0, which the
				// first loop skips.
				foreach (int key in byteArrayDic.Keys)
				{
					if (!lockObjDic.ContainsKey(key))
					{
						continue;
					}
					lock (lockObjDic[key])
					{
						List<NcByteData> byteDataList = byteArrayDic[key];
						List<NcByteData> removeDataList = new List<NcByteData>();
						removeDictionary.Add(key, removeDataList);

						foreach (NcByteData byteData in byteDataList)
						{
							nowDate = byteData.RefDate;
							if (nowDate.CompareTo(cleanupDate) < 0)
							{
								removeDataList.Add(byteData);
							}
						}
					}
				}
			}
			catch (Exception)
			{

			}


			// A wrapper that GetNcByteData took after the scan is no longer in the list, so Remove
			// just finds nothing.
			foreach( int key in removeDictionary.Keys)
			{
				if (!lockObjDic.ContainsKey(key))
				{
					continue;
				}
				lock (lockObjDic[key])
				{

					List<NcByteData> removeList = removeDictionary[key];
					List<NcByteData> byteDataList = byteArrayDic[key];

					foreach (NcByteData byteData in removeList)
					{
						nowDate = byteData.RefDate;
						if (nowDate.CompareTo(cleanupDate) < 0)
						{
							byteDataList.Remove(byteData);
						}
					}
				}
			}


			fileTransRemoveDataList.Clear();
			removeDictionary.Clear();

		}
	}
}
