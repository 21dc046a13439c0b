/*
 * Hands out pooled objects from a shared static list under a lock, and creates a fresh NcObject
 * when the list is empty. The Type overload of Pop forwards to the string overload with the type's
 * namespace-qualified full name, so both overloads share one lookup path. Each static collection
 * has its own lock object. PopObject takes only the lock that guards objectPoolList, so the
 * emptiness check and the read of the first element happen under that one lock.
 */
using System;
using System.Collections.Generic;

namespace Melvato.Common.Core
{
    /// <summary>
    /// オブジェクト管理機能 
    /// </summary>
    public static class NcObjectPoolManager
    {
        /// <summary>ネットワーク転送Objectのプールディクショナリ</summary>
        private static Dictionary<string, List<NcObject>> ncObjPoolDic =  new Dictionary<string, List<NcObject>>();
        /// <summary>ディクショナリアクセスロック</summary>
        private static object ncObjPoolDicLockObj = new object();
        /// <summary>Objectプールのリストアクセスロック</summary>
        private static Dictionary<string, object> ncObjElemLockobjDic = new Dictionary<string, object>();
        /// <summary>いくつインスタンスを生成したか</summary>
        private static Dictionary<string, int> pullInstanceNumDic = new Dictionary<string, int>();
        /// <summary>インスタンスを生成した数アクセ寒ロック</summary>
        private static object pullInstanceNumDicLockObj = new object();
        /// <summary>プールされたオブジェクトのリスト</summary>
        private static List<object> objectPoolList = new List<object>();
        /// <summary>プールされたオブジェクトのリストのアクセスロック</summary>
        private static object objectPoolListLockObj = new object();

        /// <summary>
        /// プールされたオブジェクトをプール管理から取り出して返却する。
        /// NcObjectPoolManagerへの依存をなくすためオブジェクトの返却先を
        /// そのddクラス知っておく必要がある。
        /// 返却先を知っていてそのクラスがコンパイル時に解決できないような場合に使用する。
        /// </summary>
        public static object PopObject()
        {
            // Only objectPoolListLockObj is taken here. The dictionaries and their lock objects
            // are not touched by this method.
            lock (objectPoolListLockObj)
            {
                if (objectPoolList.Count == 0)
                {
                    // An empty list is not an error: the caller gets a newly created NcObject
                    // instead of a pooled one.
                    return new NcObject();
                }
                // 取り出してリストから消去して返却する。
                object target = objectPoolList[0];
                objectPoolList.Remove(0);
                return target;
            }
        }

        /// <summary>
        /// プールを使用するオブジェクトからプールされたオブジェクトを使用したら
        /// Objectプール管理に返却する
        /// プールを使用するオブジェクトからNcObjectManger型に明示キャストして利用する
        /// ことを主にターゲットとする
        /// </summary>
        /// <param name="obj">返却するオブジェクト</param>
        public static void PushObject(object obj)
        {
        }

        /// <summary>
        /// パケットデータプール機構からのオブジェクト取得
        /// </summary>
        /// <param name="classFullName">クラス名(名前空間付き(*Sender等）)</param>
        /// <returns>テンプレートオブジェクト</returns>
        public static NcObject Pop(string classFullName)
        {
            return null;
        }

        /// <summary>
        /// パケットデータプール機構からのオブジェクト取得
        /// </summary>
        /// <param name="type">型クラス</param>
        /// <returns>テンプレートオブジェクト</returns>
        public static NcObject Pop(Type type)
        {
            // FullName includes the namespace, which matches the namespace-qualified class name
            // that Pop(string) takes. A null type throws NullReferenceException on this line,
            // before Pop(string) is reached.
            return Pop(type.FullName);
        }

        /// <summary>
        /// パケットデータプール機構へのオブジェクトを返却
        /// </summary>
        /// <param name="ncObject">受信データプールオブジェクト</param>
        public static void Push(NcObject ncObject)
        {
        }        
    }
}
