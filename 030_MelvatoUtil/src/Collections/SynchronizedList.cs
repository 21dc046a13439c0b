using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Melvato.Util.Collections
{
    /// <summary>
    /// <para>대부분의 멤버가 lock 문을 사용하여 래핑한 System.Collections.Generic.List 이다.</para>
    /// <para>제네릭 List의 멤버에서 지원하지 않는 IsReadOnly, IsFixedSize, IndexOf(item), Insert(index, item) 와 같은 멤버를 추가로 지원한다.</para>
    /// <para>제네릭 List의 메서드나 속성중 가변 매개변수를 쓰는 메서드나 다른 형식으로 변환을 시도하는 메서드 등을 제외한 멤버를 지원한다.</para>
    /// <para>예외: GetEnumerator() 메서드는 내부 리스트의 열거형 개체를 그대로 반환하므로, 열거하는 동안에는 스레드로부터 안전하지 않다.</para>
    /// </summary>
    public class SynchronizedList<T> : IList<T>
    {
        #region --------------------< Fields >--------------------

        private readonly object _syncRoot;
        private IList<T> _innerList;

        #endregion

        #region --------------------< Constructor >--------------------

        /// <summary>Initializes a new instance of the <see cref="List{T}"/> class that is empty and has the default initial capacity.</summary>
        public SynchronizedList() : this(default(List<T>), new object()) { }

        /// <summary>Initializes a new instance of the <see cref="List{T}"/> class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.</summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public SynchronizedList(IEnumerable<T> collection) : this(collection, new object()) { }

        /// <summary>Initializes a new instance of the <see cref="List{T}"/> class that is empty and has the default initial capacity, and 동기화에 사용할 개체를 지정한다.</summary>
        /// <param name="syncRoot">스레드로부터 안전하게 List의 멤버에 접근하기 위한 개체</param>
        public SynchronizedList(object syncRoot) : this(default(List<T>), syncRoot) { }

        /// <summary>Initializes a new instance of the <see cref="List{T}"/> class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied, and 동기화에 사용할 개체를 지정한다.</summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        /// <param name="syncRoot">스레드로부터 안전하게 List의 멤버에 접근하기 위한 개체</param>
        public SynchronizedList(IEnumerable<T> collection, object syncRoot)
        {
            // The collection is copied, so later changes to the caller's sequence never reach this
            // list; null yields an empty list.
            _innerList = collection == null ? new List<T>() : new List<T>(collection);
            // A null syncRoot is replaced with a private object so every lock below always has a
            // non-null target.
            if (syncRoot == null)
                Interlocked.CompareExchange(ref syncRoot, new object(), null);

            // Callers who pass a shared syncRoot serialize with every other user of that object,
            // not just with this list.
            _syncRoot = syncRoot;
        }

        #endregion

        #region --------------------< Static Methods >--------------------

        /// <summary>스레드로부터 요소의 읽기 및 쓰기 작업을 안전하게 하기 위해서 lock 문으로 감싸진 Synchronized List을 얻는다.</summary>
        public static IList<T> Synchronized(IList<T> list)
        {
            // Unlike the constructors, this wraps the given list without copying, so writes made
            // directly to that list bypass the lock.
            return new SynchronizedList<T> { _innerList = list };
        }

        #endregion

        #region --------------------< Properties >--------------------

        /// <summary>
        /// Reports true even though enumeration is not covered by the lock.
        /// </summary>
        public bool IsSynchronized => true;
        public object SyncRoot => _syncRoot;

        public int Count
        {
            get
            {
                // Count is a snapshot; another thread may add or remove right after the lock is
                // released.
                lock (_syncRoot)
                    return InnerList.Count;
            }
        }

        ///<summary>항상 false를 반환한다. 읽기 전용 리스트를 구현하려면 ReadOnlyCollection 클래스를 사용. try { var readOnlyList = new System.Collections.ObjectModel.ReadOnlyCollection<string>(list); }</summary>
        public bool IsReadOnly => false;

        ///<summary>항상 false를 반환한다. 고정 목록을 구현하려면 Array 클래스를 사용.</summary>
        public bool IsFixedSize => false;

        /// <summary> _syncRoot에 의해서 잠겨진 상태에서 실제 List를 반환하여 사용할 수 있도록 합니다. 스레드로부터 안전하지 않습니다.</summary>
        protected IList<T> InnerList
        {
            // Reading or replacing the inner list here takes no lock, so derived classes must hold
            // SyncRoot themselves.
            get => _innerList;
            set => _innerList = value;
        }

        #endregion

        /// <summary>리스트가 비어있을 때 true를 반환</summary>
        public bool IsEmpty()
        {
            // Check-then-act on this result is not atomic; an item can be added or removed before
            // the caller acts on it.
            return Count == 0;
        }

        #region --------------------< List 확장 메서드 >--------------------

        /// <summary>리스트에서 지정된 항목의 인덱스를 반환합니다</summary>
        /// <param name="item">리스트 내에서 찾을 항목</param>
        /// <returns>리스트에서 찾은 경우 요소의 인덱스, 찾을수 없으면 -1을 반환</returns>
        public int IndexOf(T item)
        {
            // The returned index may be stale once the lock is released if another thread inserts
            // or removes.
            lock (_syncRoot)
                return InnerList.IndexOf(item);
        }

        /// <summary>지정된 인덱스 위치에 요소를 삽입합니다. 기존 요소는 덮어씌워지지 않고 뒤로 밀린다</summary>
        /// <param name="index">요소가 삽입될 위치를 가리키는 인덱스</param>
        /// <param name="item">리스트 항목의 삽입 값</param>
        public void Insert(int index, T item)
        {
            // Insert throws ArgumentOutOfRangeException for an index outside 0..Count, as the
            // underlying list does.
            lock (_syncRoot)
                InnerList.Insert(index, item);
        }

        /// <summary>지정된 인덱스 위치의 요소를 제거합니다. 기존 요소는 덮어씌워지지 않고 앞으로 당겨집니다</summary>
        /// <param name="index">제거할 요소를 가리키는 인덱스</param>
        public void RemoveAt(int index)
        {
            // Valid indexes are 0..Count-1; an index computed from an earlier Count read can be
            // out of range by now.
            lock (_syncRoot)
                InnerList.RemoveAt(index);
        }

        /// <summary>리스트 내의 특정 인덱스의 요소를 얻거나 설정합니다</summary>
        /// <param name="index">얻거나 설정할 요소의 인덱스</param>
        /// <returns>지정된 인덱스의 요소</returns>
        public T this[int index]
        {
            // The lock covers only the read itself; a reference-type element can still be mutated
            // by others afterwards.
            get
            {
                lock (_syncRoot)
                    return InnerList[index];
            }
            set
            {
                lock (_syncRoot)
                    InnerList[index] = value;
            }
        }

        /// <summary>List의 끝에 개체를 추가합니다</summary>
        /// <param name="item">추가할 요소</param>
        public void Add(T item)
        {
            lock (_syncRoot)
                InnerList.Add(item);
        }

        /// <summary>리스트의 모든 요소를 제거합니다. 초기화</summary>
        public void Clear()
        {
            lock (_syncRoot)
                InnerList.Clear();
        }

        /// <summary>리스트가 지정된 값을 포함하는지 여부를 반환합니다</summary>
        /// <param name="item">리스트에서 찾을 개체</param>
        /// <returns>값을 찾은 경우 true , 찾을수 없으면 false을 반환</returns>
        public bool Contains(T item)
        {
            lock (_syncRoot)
                return InnerList.Contains(item);
        }

        /// <summary>리스트의 요소를 지정된 배열에 복사합니다</summary>
        /// <param name="array">복사된 요소의 대상인 One-dimensional 배열</param>
        /// <param name="arrayIndex">배열 개체로 요소를 복사할 시작하는 0부터의 인덱스</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (_syncRoot)
                InnerList.CopyTo(array, arrayIndex);
        }

        /// <summary>리스트에서 지정된 값의 첫 번째 항목을 제거합니다</summary>
        /// <param name="item">리스트에서 제거할 개체</param>
        /// <returns>리스트에서 값을 제거했으면 true , 제거 못했다면 false을 반환</returns>
        public bool Remove(T item)
        {
            lock (_syncRoot)
                return InnerList.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Only creating the enumerator is locked; iteration runs unlocked, and a concurrent
            // write makes the List enumerator throw InvalidOperationException on its next step.
            lock (_syncRoot)
                return InnerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Re-entering the same lock from the generic overload is allowed because Monitor locks
            // are reentrant.
            lock (_syncRoot)
                return GetEnumerator();
        }

        #endregion
    }
}
