using System;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Melvato.Util.Collections
{
    /// <summary>System.Collection(.Generic).ICollection에 대한 확장 메서드를 지원하는 정적(Static) 헬퍼 클래스</summary>
    public static class CollectionExtensions
    {
        /// <summary>콜렉션에 엘리먼트가 없으면 True를 반환</summary>
        public static bool IsEmpty(this ICollection collection)
        {
            // A null collection counts as empty rather than throwing.
            return collection == null || collection.Count == 0;
        }

        /// <summary>콜렉션에 엘리먼트가 없으면 True를 반환</summary>
        public static bool IsEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>값이 나열된 배열 중 매개변수로 지정한 값이 포함되어 있는지를 반환합니다</summary>
        /// <param name="value">해당하는 값들이 존재하는지의 여부를 판단하기 위해 지정된 컬렉션에서 찾을 요소인지를 판단할 값</param>
        /// <param name="arrays">여부를 판단할 값이 지정된 배열 내에 있는지 판단할 배열</param>
        public static bool Exists<T>(this T value, params T[] arrays)
        {
            // Uses the static Equals, so a null element or a null value is compared without
            // throwing.
            return Array.Exists(arrays, s => object.Equals(s, value));
        }

        /// <summary>원본 시퀀스의 요소 형식에 대한 지정된 비교자를 사용하여 컬렉션 내에 지정된 요소가 포함되어 있는지를 확인합니다</summary>
        /// <param name="source">지정된 요소가 있는지 검색할 컬렉션</param>
        /// <param name="value">판단하기 위해 지정된 컬렉션에서 찾을 예상 값</param>
        /// <param name="comparer">중복 여부를 테스트할 때 사용할 비교자</param>
        public static bool Contains<T>(this IEnumerable<T> source, T value, IEqualityComparer<T> comparer)
        {
            // value itself may be null; only the comparer decides equality.
            if (source == null || comparer == null)
                throw new ArgumentNullException();

            foreach (var source_value in source)
            {
                if (comparer.Equals(value, source_value))
                    return true;
            }

            return false;
        }

        /// <summary>두 번째 컬렉션의 모든 항목이 첫 번째 컬렉션에 포함되어 있으면 True를 반환</summary>
        public static bool ContainsAll<T>(this ICollection<T> first, ICollection<T> second)
        {
            if (first == null || second == null)
                throw new ArgumentNullException();

            var bContains = true;

            foreach (var item in second)
            {
                // The assignment inside the condition keeps the last result, so an empty second
                // collection returns true.
                if (!(bContains = first.Contains(item)))
                    break;
            }

            return bContains;
        }

        /// <summary>두 번째 시퀀스의 항목을 삭제합니다. 제거된 항목의 수를 반환</summary>
        public static int RemoveAll<T>(this ICollection<T> first, ICollection<T> second)
        {
            if (first == null || second == null)
                throw new ArgumentNullException();

            var count = 0;
            foreach (var item in second)
            {
                // Remove drops one occurrence per item, so a duplicate in second removes one more
                // matching copy from first if present.
                if (first.Remove(item))
                    count++;
            }

            return count;
        }

        /// <summary>foreach 문을 사용하여 컬렉션의 요소를 반복 변경 가능한 리스트를 구현한다</summary>
        public static IEnumerable<T> Iterate<T>(this ICollection<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException();

            // Because this is an iterator, the null check runs only on first MoveNext, not at the
            // call site.
            // The snapshot is taken by enumerating, so a collection with its own enumerator
            // (such as RoundRobinList) keeps its order.
            var items = new List<T>();
            foreach (var item in collection)
                items.Add(item);
            foreach (var item in items)
                yield return item;
        }

        /// <summary>원본 시퀀스의 요소에서 List을 새로 생성합니다. 요소가 없으면 비어있는 리스트를 생성 </summary>
        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            return new List<T>(source);
        }

        /// <summary>원본 시퀀스의 요소에서 새로운 array를 생성합니다. 요소가 없으면 비어있는 배열을 생성</summary>
        public static T[] ToArray<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            // Goes through an intermediate List, so the source is enumerated exactly once.
            return source.ToList().ToArray();
        }

        /// <summary>입력된 값을 그대로 반환하는 Converter 델리게이트를 구한다</summary>
        private static Converter<T, T> MyselfInstance<T>()
        {
            return x => x;
        }

        /// <summary>원본 시퀀스에서 keySelector를 사용하여 키를 선택하고 (+ comparer) Dictionary 개체를 만듭니다</summary>
        public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, Converter<TSource, TKey> keySelector)
        {
            return source.ToDictionary(keySelector, MyselfInstance<TSource>(), null);
        }

        /// <summary>원본 시퀀스의 요소의 키를 keySelector를 통해서 비교인자 comparer를 사용하여 Dictionary 개체를 만듭니다</summary>
        public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, Converter<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            return source.ToDictionary(keySelector, MyselfInstance<TSource>(), comparer);
        }

        /// <summary>원본 시퀀스 에서 keySelector를 사용하여 키를 선택하고, elementSelector를 사용하여 요소를 선택하고 Dictionary 개체를 만듭니다</summary>
        public static Dictionary<TKey, TElement> ToDictionary<TSource, TKey, TElement>(this IEnumerable<TSource> source, Converter<TSource, TKey> keySelector, Converter<TSource, TElement> elementSelector)
        {
            return source.ToDictionary(keySelector, elementSelector, null);
        }

        /// <summary>원본 시퀀스 에서 keySelector를 사용하여 키를 선택하고, elementSelector를 사용하여 요소를 선택하고, 비교인자 comparer를 사용하여 Dictionary 개체를 만듭니다</summary>
        public static Dictionary<TKey, TElement> ToDictionary<TSource, TKey, TElement>
            (this IEnumerable<TSource> source, Converter<TSource, TKey> keySelector, Converter<TSource, TElement> elementSelector, IEqualityComparer<TKey> comparer)
        {
            if (source == null || keySelector == null || elementSelector == null)
                throw new ArgumentNullException();

            // A null comparer makes Dictionary use the default equality comparer for TKey.
            var result = new Dictionary<TKey, TElement>(comparer);
            // A duplicate key makes Add throw ArgumentException, leaving no partial result for the
            // caller.
            foreach (var element in source)
                result.Add(keySelector(element), elementSelector(element));

            return result;
        }

        /// <summary>리스트(List)를 데이터 테이블(DataTable)로 변환합니다.</summary>
        public static DataTable ToDataTable<T>(this IList<T> list) where T : class
        {
            var dataTable = CreateDataTable<T>();
            var dataProperties = TypeDescriptor.GetProperties(typeof(T));
            // Throws NullReferenceException when list is null; an empty list still returns a table
            // with the columns.
            foreach (T item in list)
            {
                DataRow row = dataTable.NewRow();
                foreach (PropertyDescriptor property in dataProperties)
                {
                    // The same filter as CreateDataTable keeps each assigned property matched to
                    // an existing column.
                    if (CanUseType(property.PropertyType))
                        row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }

                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        private static bool CanUseType(Type propertyType)
        {
            if (propertyType.IsArray)
                return false;

            // Only value types and string map to columns; other reference types are skipped
            // entirely.
            if (!propertyType.IsValueType && propertyType != typeof(string))
                return false;

            return true;
        }

        private static DataTable CreateDataTable<T>() where T : class
        {
            var entityType = typeof(T);
            var dataTable = new DataTable(entityType.Name);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(entityType))
            {
                Type columnType = property.PropertyType;
                if (!CanUseType(columnType))
                    continue;

                // Nullable<> Type 처리
                if (columnType.IsGenericType && columnType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    columnType = Nullable.GetUnderlyingType(columnType);

                // Enum Type 처리
                if (columnType.IsEnum)
                    columnType = Enum.GetUnderlyingType(columnType);

                dataTable.Columns.Add(property.Name, columnType);
            }

            return dataTable;
        }

        /// <summary>데이터 테이블(DataTable)을 제네릭 리스트(System.Collections.Generic.IList) 개체로 변환합니다.</summary>
        public static IList<T> ToList<T>(this DataTable dt) where T : class, new()
        {
            // Returns null, not an empty list, for a null or empty table; callers must check for
            // null.
            if (dt == null || dt.Rows.Count == 0)
                return null;

            IList<T> list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                var item = CreateEntity<T>(row);
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// DataRow에서 제네릭 T 개체를 생성합니다.
        /// (참고 : 열 개체(DataColumnCollection)에서 T 개체에 속성이없는 경우 개체 매핑을 수행하지 않음 )
        /// </summary>
        private static T CreateEntity<T>(DataRow row) where T : class, new()
        {
            Type entityType = typeof(T);
            T entity = new T();

            foreach (DataColumn column in row.Table.Columns)
            {
                // The match ignores case, so a column named "id" fills a property named Id.
                PropertyInfo property = entityType.GetProperty(column.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != default(PropertyInfo) && property.CanWrite)
                {
                    object value = row[column.ColumnName];
                    // DBNull is turned back into null; SetValue then throws if the target property
                    // is a non-nullable value type.
                    if (value == DBNull.Value) value = null;

                    // No conversion is done, so the column type must be assignable to the property
                    // type; an enum property fed from an integer column fails here.
                    property.SetValue(entity, value, null);
                }
            }

            return entity;
        }

        /// <summary>시퀀스의 첫 번째 요소를 반환</summary>
        public static T First<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            foreach (var item in source)
                return item;

            // Thrown when the sequence is empty.
            throw new InvalidOperationException();
        }

        /// <summary>시퀀스의 마지막 요소를 반환</summary>
        public static T Last<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            // Reverse buffers the whole sequence, so this costs a full pass plus quadratic
            // inserts.
            foreach (var item in source.Reverse())
                return item;

            throw new InvalidOperationException();
        }

        /// <summary>시퀀스의 지정된 인덱스 위치에 있는 요소를 반환</summary>
        public static T ElementAt<T>(this IEnumerable<T> source, int index)
        {
            if (source == null)
                throw new ArgumentNullException();

            var i = 0;
            foreach (var item in source)
            {
                if (i == index)
                    return item;
                i++;
            }

            // Negative indexes and indexes past the end both land here after the whole sequence is
            // read.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>시퀀스 앞부분의 지정된 개수를 바이패스한 후 나머지 요소를 반환</summary>
        public static IEnumerable<T> Skip<T>(this IEnumerable<T> source, int count)
        {
            if (source == null)
                throw new ArgumentNullException();

            var index = 0;
            foreach (var item in source)
            {
                // A count of zero or less yields every element.
                if (index >= count)
                    yield return item;

                index++;
            }
        }

        /// <summary>시퀀스에서 지정된 수의 연속적 요소 반환</summary>
        public static IEnumerable<T> Take<T>(this IEnumerable<T> source, int count)
        {
            if (source == null)
                throw new ArgumentNullException();

            var index = 0;
            foreach (var item in source)
            {
                // A count of zero or less yields nothing and reads no element.
                if (index >= count)
                    break;

                if (index < count)
                    yield return item;

                index++;
            }
        }

        /// <summary>요소들을 반전시킨 시퀀스 요소를 출력</summary>
        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            var list = new List<T>();
            foreach (var item in source)
                list.Insert(0, item);

            return list.Iterate();
        }

        /// <summary>비제네릭 System.Collections.IEnumerable 컬렉션의 요소를 제네릭 IEnumerable<T>(으)로 변환</summary>
        public static IEnumerable<T> Cast<T>(this IEnumerable source)
        {
            if (source == null)
                throw new ArgumentNullException();

            foreach (T item in source)
                yield return item;
        }

        /// <summary>IEnumerable의 요소를 지정된 형식으로 캐스팅할 수 있는 요소만 필터링</summary>
        public static IEnumerable<T> OfType<T>(this IEnumerable source)
        {
            if (source == null)
                throw new ArgumentNullException();

            foreach (object element in source)
            {
                T result = default(T);
                Type type = typeof(T);
                // GetTypeCode of default(T) is Empty for null defaults, so for reference types
                // other than string no conversion is tried.
                var typeCode = System.Convert.GetTypeCode(result);
                var convKey = false;

                // A direct cast succeeds only for an exact type match or reference conversion; a
                // boxed int does not cast to long here.
                try { result = (T)element; convKey = true; }
                catch
                {
                    try
                    {
                        // Any element can become a string through ToString, so a string target
                        // never filters anything out except null elements.
                        if (Type.GetType("System.String").Equals(type))
                        {
                            result = (T)(object)element.ToString();
                            convKey = true;
                        }
                        else if (!TypeCode.Empty.Equals(typeCode))
                        {
                            // ChangeType can convert numeric and string values, so "12" can yield
                            // 12 for an int target.
                            result = (T)System.Convert.ChangeType(element, typeCode);
                            convKey = true;
                        }
                    }
                    catch { } // 변환할 수 없는 형식일 수 있으며 유형 오류가 발생할 수 있음
                }

                if (convKey)
                    yield return result;
            }
        }

        /// <summary>입력된 시퀀스의 각 요소를 Converter<TSource, TResult> 형식의 converter를 사용하여 지정된 형식으로만 변환</summary>
        public static IEnumerable<TResult> Convert<TSource, TResult>(this IEnumerable<TSource> source, Converter<TSource, TResult> converter)
        {
            if (source == null || converter == null)
                throw new ArgumentNullException();

            foreach (var item in source)
                yield return converter(item);
        }

        /// <summary>시퀀스에서 중복되는 항목 제거</summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            var list = new List<T>();

            foreach (var item in source)
            {
                // List.Contains makes this O(n²) and keeps the first occurrence in its original
                // order.
                if (!list.Contains(item))
                    list.Add(item);
            }

            return list.Iterate();
        }

        /// <summary>인자로 입력된 시퀀스 연결</summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            // A single null sequence is treated as empty; only both null throws.
            if (first == null && second == null)
                throw new ArgumentNullException();

            if (first != null)
            {
                foreach (var item in first)
                    yield return item;
            }

            if (second != null)
            {
                foreach (var item in second)
                    yield return item;
            }
        }

        /// <summary>인자로 입력된 두 시퀀스의 합집합 요소를 중복 없이 입력된 순서대로 생성합니다.</summary>
        public static IEnumerable<T> Union<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null && second == null)
                throw new ArgumentNullException();

            var list = new List<T>();
            if (first != null)
            {
                foreach (var item in first)
                {
                    if (!list.Contains(item))
                        list.Add(item);
                }
            }

            if (second != null)
            {
                foreach (var item in second)
                {
                    if (!list.Contains(item))
                        list.Add(item);
                }
            }

            return list.Iterate();
        }

        /// <summary>인자로 입력된 두 시퀀스의 교집합 요소의 시퀀스를 생성</summary>
        public static IEnumerable<T> Intersect<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
                throw new ArgumentNullException();

            // The second sequence is buffered once before the first is enumerated; duplicates in
            // first are all yielded.
            var target = second.ToList();
            foreach (var item in first)
            {
                if (target.Contains(item))
                    yield return item;
            }
        }

        /// <summary>첫 번째 시퀀스에서 두 번째 시퀀스와 일치하지 않는 요소에 대한 시퀀스 생성</summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
                throw new ArgumentNullException();

            // Elements of first found anywhere in second are dropped, including every duplicate of
            // them.
            var target = second.ToList();
            foreach (var item in first)
            {
                if (!target.Contains(item))
                    yield return item;
            }
        }

        /// <summary>원본 시퀀스의 각 요소에 대한 TResult의 시퀀스에 예측 함수(selector)를 호출하고 결과 값을 프로젝션</summary>
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Converter<TSource, TResult> selector)
        {
            if (source == null || selector == null)
                throw new ArgumentNullException();

            foreach (var item in source)
                yield return selector(item);
        }

        /// <summary>지정한 조건식(predicate)을 충족하는 시퀀스의 요소만 값에 따라 필터링</summary>
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Predicate<T> predicate)
        {
            if (source == null || predicate == null)
                throw new ArgumentNullException();

            foreach (var item in source)
            {
                if (predicate(item))
                    yield return item;
            }
        }

        /// <summary>시퀀스의 숫자형태(Number.Value) 값의 합계를 출력</summary>
        public static Number Sum(this IEnumerable<Number> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            // An empty sequence returns default(Number), not an exception.
            var result = default(Number);
            var notfirst = 0;
            foreach (var item in source)
            {
                // The first item seeds the result so default(Number) never takes part in the
                // addition.
                if (notfirst == 0) result = item;
                else result += item;
                notfirst++;
            }

            return result;
        }

        /// <summary>시퀀스에서 요소의 숫자형태(Number.Value)의 가장 큰 값을 output</summary>
        public static Number Max(this IEnumerable<Number> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            var result = default(Number);
            var notfirst = 0;
            foreach (var item in source)
            {
                // Seeding with the first item keeps default(Number) out of the comparison; an
                // empty sequence returns default(Number).
                if (notfirst == 0) result = item;
                else if (result < item) result = item;
                notfirst++;
            }

            return result;
        }

        /// <summary>시퀀스에서 요소의 숫자형태(Number.Value)의 가장 작은 값을 output</summary>
        public static Number Min(this IEnumerable<Number> source)
        {
            if (source == null)
                throw new ArgumentNullException();

            var result = default(Number);
            var notfirst = 0;
            foreach (var item in source)
            {
                // Seeding with the first item keeps default(Number) out of the comparison; an
                // empty sequence returns default(Number).
                if (notfirst == 0) result = item;
                else if (result > item) result = item;
                notfirst++;
            }

            return result;
        }
    }
}
