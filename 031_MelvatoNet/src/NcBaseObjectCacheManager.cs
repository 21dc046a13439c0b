using System;
using System.Collections.Generic;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// 通信データ（NcBaseData）のインスタンスをクラス名ごとに再利用するためのキャッシュ。
    /// ポリシー /Communication/Advanced/BaseDataCacheMode が有効な場合に受信データの生成で使われ、
    /// NcBaseData.EndUse で返却されたインスタンスを次の受信で再利用する。
    /// </summary>
    internal static class NcBaseObjectCacheManager
    {
        /// <summary>クラス名ごとの返却済みインスタンス</summary>
        private static Dictionary<string, Stack<NcBaseData>> cache = null;

        private static readonly object lockObj = new object();

        /// <summary>
        /// クラス名ごとに保持する最大数
        /// </summary>
        private const int maxCountPerClass = 16;

        /// <summary>
        /// キャッシュを初期化する（既に初期化済みなら何もしない）
        /// </summary>
        public static void Initialize()
        {
            lock (lockObj)
            {
                if (cache != null)
                {
                    return;
                }
                cache = new Dictionary<string, Stack<NcBaseData>>();
            }
        }

        /// <summary>
        /// 指定クラス名のインスタンスを返す。返却済みのものがあれば再利用し、なければ生成する。
        /// </summary>
        /// <param name="className">クラスの完全修飾名</param>
        public static NcBaseData GetBaseData(string className)
        {
            lock (lockObj)
            {
                Stack<NcBaseData> stack;
                if (cache != null && cache.TryGetValue(className, out stack) && stack.Count > 0)
                {
                    return stack.Pop();
                }
            }
            return (NcBaseData)NcManager.NewInstance(className);
        }

        /// <summary>
        /// 使い終わったインスタンスを内容をクリアして返却する
        /// </summary>
        /// <param name="data">返却するインスタンス</param>
        public static void RetrunBaseData(NcBaseData data)
        {
            if (data == null)
            {
                return;
            }
            data.Clear();
            lock (lockObj)
            {
                if (cache == null)
                {
                    return;
                }
                Stack<NcBaseData> stack;
                if (!cache.TryGetValue(data.FullClassName, out stack))
                {
                    stack = new Stack<NcBaseData>();
                    cache.Add(data.FullClassName, stack);
                }
                if (stack.Count < maxCountPerClass && !stack.Contains(data))
                {
                    stack.Push(data);
                }
            }
        }
    }
}
