/*
 * Extends ADO.NET commands, readers and DataSets so that result rows become new T objects, matched
 * to columns by property name without regard to case. Command mapping runs ExecuteReader and hands
 * the reader to SqlDataReaderExtensions.ToArray, which reads every row and then closes the reader.
 * The DataSet path applies the same name rule to its first or a named table, but it ignores
 * failures when setting single properties. RaiseError turns a message into a SqlException raised
 * by the server. SqlParameterBuilder keeps an ordered parameter list under a lock on itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace Melvato.Util.Sql
{
    /// <summary>
    /// SqlCommand に例外発生のアサーションを提供するメソッドを拡張します。
    /// </summary>
    public static class SqlCommandExtensions
    {
        #region SqlCommand メソッド

        /// <summary>
        /// 指定されたメッセージを含む例外をスローします。
        /// </summary>
        /// <param name="command"><see cref="SqlCommand"/>オブジェクト。</param>
        /// <param name="conn">例外を発生させる<see cref="SqlConnection"/>オブジェクト。</param>
        /// <param name="message">例外に含むメッセージ。</param>
        public static void RaiseError(this IDbCommand command, IDbConnection conn, string message)
        {
            // Both a connection and a non-empty message are required. An empty message is rejected
            // with the same ArgumentNullException as a null one.
            if (conn == null || string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException();
            }

            if (command == null)
            {
                // A null command is replaced by a new SqlCommand, which still takes its connection
                // from conn below.
                command = new SqlCommand();
            }

            try
            {
                command.Connection = conn;
                // Severity 16 is above the informational range, so the server returns an error and
                // SqlClient throws a SqlException carrying the message text. The text travels as a
                // parameter, not inside the SQL. The connection must already be open for
                // ExecuteNonQuery.
                command.CommandText = "RAISERROR(@message,16,1)";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@message";
                parameter.Value = message;
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                // The command is disposed whether or not the error was raised, including a command
                // supplied by the caller, so it must not be reused afterwards.
                command.Dispose();
            }
        }

        #endregion

        #region SqlCommand 変更可

        /// <summary>
        /// 指定したコマンドを <see cref="IDataReader"/> オブジェクトとして実行し、結果の各レコードを列挙します。
        /// </summary>
        /// <param name="command">
        /// <see cref="IDbCommand"/>インスタンス
        /// </param>
        /// <returns>
        /// 結果のレコードを含んだ列挙子。
        /// </returns>
        public static IEnumerable<IDataRecord> Enumerate(this IDbCommand command)
        {
            // ExecuteReader runs only when enumeration starts. The reader is disposed when the
            // loop ends or when the enumerator is disposed early.
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The same reader object is yielded for every row, so a record is valid only
                    // until the next MoveNext. Copy its values out before advancing.
                    yield return reader;
                }
            }
        }

        /// <summary>
        /// 指定したコマンドを実行した結果を返します。
        /// </summary>
        /// <typeparam name="T">結果オブジェクトの型。</typeparam>
        /// <param name="command">
        /// <see cref="IDbCommand"/>インスタンス
        /// </param>
        /// <returns>
        /// 指定型に変換した確定オブジェクトの配列。
        /// </returns>
        public static T[] ToArray<T>(this IDbCommand command) where T : new()
        {
            // This calls the IDataReader ToArray below, which reads all rows and closes the reader
            // afterwards.
            return command.ExecuteReader().ToArray<T>();
        }

        #endregion

        #region SqlCommand マッピング メソッド

        /// <summary>
        /// プロパティ名をキャッシュし、マッピングルールを保持する型を持ちます。
        /// </summary>
        /// <typeparam name="T">結果オブジェクトの型。</typeparam>
        private static class SqlMapper<T>
            where T : new()
        {
            /// <summary>
            /// プロパティに登録された名称に一致する <see cref="PropertyInfo"/> を保持します。
            /// </summary>
            private static readonly Dictionary<string, PropertyInfo> properties;

            /// <summary>
            /// この型を初期化します。
            /// </summary>
            static SqlMapper()
            {
                // The static constructor runs once per closed type T. The table of public instance
                // properties is built on first use of SqlMapper for that T and shared by later
                // calls.
                SqlMapper<T>.properties = new Dictionary<string, PropertyInfo>();

                foreach (var info in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    SqlMapper<T>.properties.Add(info.Name, info);
                }
            }

            /// <summary>
            /// 結果セットをマッピングします。
            /// </summary>
            /// <param name="command"><see cref="IDbCommand"/>オブジェクト。</param>
            /// <returns>結果オブジェクトの配列。</returns>
            public static T[] Map(IDbCommand command)
            {
                // The mapping itself goes through the command's ToArray, so the case-insensitive
                // name rule of the reader ToArray applies.
                return command.ToArray<T>();
            }
        }

        /// <summary>
        /// コマンド情報のマッピングを行います。
        /// </summary>
        /// <typeparam name="T">結果オブジェクトの型。</typeparam>
        /// <param name="command">
        /// <see cref="IDbCommand"/>インスタンス
        /// </param>
        /// <returns>
        /// 指定型に変換した確定オブジェクトの配列。
        /// </returns>
        public static T[] Map<T>(this IDbCommand command) where T : new()
        {
            // The first Map call for a given T also triggers SqlMapper's static constructor for
            // that T.
            return SqlMapper<T>.Map(command);
        }

        #endregion
    }

    /// <summary>
    /// SqlDataReader に型変換を提供するメソッドを拡張します。
    /// </summary>
    public static class SqlDataReaderExtensions
    {
        #region SqlDataReader メソッド

        /// <summary>
        /// 現在のリーダーの<see cref="IDataReader"/>インスタンスを取得します。
        /// </summary>
        /// <param name="reader"><see cref="IDataReader"/>インスタンス。</param>
        /// <returns>現在のリーダーを含んだ列挙子オブジェクト。</returns>
        public static IEnumerable Enumerate(this IDataReader reader)
        {
            // The reader is disposed when the loop finishes, so it cannot be read again after
            // enumeration.
            using (reader)
            {
                while (reader.Read())
                {
                    yield return reader;
                }
            }
        }

        /// <summary>
        /// SqlDataReaderオブジェクトをDataSetオブジェクトに変換する。
        /// </summary>
        /// <param name="reader">SqlDataReaderオブジェクト。</param>
        /// <returns>DataSetオブジェクト。</returns>
        public static DataSet ToDataSet(this IDataReader reader)
        {
            // DataTable作成
            DataTable dt = new DataTable();

            // Columns take the reader's names and the CLR field types the provider reports.
            int count = reader.FieldCount;

            for (int i = 0; i < count; i++)
            {
                // 列追加
                dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
            }


            // BeginLoadData suspends notifications, index maintenance and constraints while rows
            // load. One values buffer is reused because LoadDataRow copies the values into a new
            // row. Passing true accepts each row, so it ends Unchanged rather than Added.
            dt.BeginLoadData();
            object[] values = new object[count];

            // 行追加
            while (reader.Read())
            {
                reader.GetValues(values);
                dt.LoadDataRow(values, true);
            }
            dt.EndLoadData();

            // Only the current result set is read, and it becomes the only table in the DataSet.
            // The reader is closed after loading.
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            reader.Close();

            return ds;
        }

        /// <summary>
        /// SqlDataReaderをT型のオブジェクト配列に変換する。
        /// </summary>
        /// <typeparam name="T">型変換を行う対象　型。</typeparam>
        /// <param name="reader">DataReaderオブジェクト。</param>
        /// <returns>T型のオブジェクト配列。</returns>
        public static T[] ToArray<T>(this IDataReader reader) where T : new()
        {
            Type objType = typeof(T);
            List<T> list = new List<T>();

            // マッピングターゲットのプロパティ情報を取得
            Hashtable proper_Ht = new Hashtable();
            // Keys are upper-cased property names, so a column named user_id fills a property
            // named User_Id. If two properties differ only by case, the one listed later by
            // GetProperties wins.
            Array.ForEach(objType.GetProperties(), (e) => proper_Ht[e.Name.ToUpper()] = e);

            while (reader.Read())
            {
                T t = new T();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // DBNull columns are skipped, leaving the property at the value new T() gave
                    // it.
                    if (reader.IsDBNull(i) == false)
                    {
                        PropertyInfo info = (PropertyInfo)proper_Ht[reader.GetName(i).ToUpper()];

                        // A column with no matching property, or with a read-only one, is ignored.
                        if (info != null && info.CanWrite)
                        {

                            // Char properties go through Convert.ToChar, so a one-character string
                            // column "Y" becomes 'Y'. Any other property gets the raw value, so
                            // its type must accept the column's CLR type. For example, an int
                            // column mapped to a long property makes SetValue throw out of this
                            // method.
                            if (Type.GetTypeCode(info.PropertyType).Equals(TypeCode.Char))
                            {
                                info.SetValue(t, Convert.ToChar(reader.GetValue(i)), null);
                            }
                            else
                            {
                                info.SetValue(t, reader.GetValue(i), null);
                            }
                        }

                    }
                }
                list.Add(t);
            }

            // The reader is closed here, so the caller cannot read further from it.
            reader.Close();
            return list.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// DataSet に型変換を提供するメソッドを拡張します。
    /// </summary>
    public static class SqlDataSetExtensions
    {
        #region DataSet メソッド

        /// <summary>
        /// SqlDataSetをT型のオブジェクト配列に変換する。
        /// </summary>
        /// <typeparam name="T">型変換を行う対象　型。</typeparam>
        /// <param name="dset">DataSetオブジェクト。</param>
        /// <returns>T型のオブジェクト配列。</returns>
        public static T[] ToArray<T>(this DataSet dset) where T : new()
        {
            // A null table name makes the overload below pick the first table.
            return ToArray<T>(dset, null);
        }

        /// <summary>
        /// SqlDataSetをT型のオブジェクト配列に変換する。
        /// </summary>
        /// <typeparam name="T">型変換を行う対象　型。</typeparam>
        /// <param name="dset">DataSetオブジェクト。</param>
        /// <returns>T型のオブジェクト配列。</returns>
        public static T[] ToArray<T>(this DataSet dset, string tableName) where T : new()
        {
            if (dset == null)
            {
                throw new ArgumentNullException();
            }

            // With no name, the first table is taken; an empty DataSet throws
            // IndexOutOfRangeException here. A name that is not found returns null from the
            // collection, and the method then returns null.
            DataTable dTbl = string.IsNullOrEmpty(tableName) ? dset.Tables[0] : dset.Tables[tableName];

            if (dTbl == null)
            {
                return null;
            }

            Type objType = typeof(T);
            List<T> list = new List<T>();

            // マッピングターゲットのプロパティ情報を取得
            Hashtable proper_Ht = new Hashtable();
            Array.ForEach(objType.GetProperties(), (e) => proper_Ht[e.Name.ToUpper()] = e);

            string columnName = string.Empty;

            foreach (DataRow dRow in dTbl.Rows)
            {
                T t = new T();
                for (int i = 0; i < dRow.Table.Columns.Count; i++)
                {
                    columnName = dTbl.Columns[i].ColumnName;
                    // Null cells are skipped and leave the property at its default.
                    if (dRow[columnName] != DBNull.Value)
                    {
                        PropertyInfo info = (PropertyInfo)proper_Ht[columnName.ToUpper()];

                        if (info != null && info.CanWrite)
                        {
                            // Unlike the reader-based ToArray, a failing SetValue or
                            // Convert.ToChar is swallowed here. A type mismatch therefore leaves
                            // only that property at its default, and the row is still added.
                            try
                            {
                                if (Type.GetTypeCode(info.PropertyType).Equals(TypeCode.Char))
                                {
                                    info.SetValue(t, Convert.ToChar(dRow[columnName]), null);
                                }
                                else
                                {
                                    info.SetValue(t, dRow[columnName], null);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                list.Add(t);
            }

            return list.ToArray();
        }

        #endregion
    }

    /// <summary>
    /// データベースパラメータの設定を行う<see cref="SqlParameterBuilder"/>を提供します。
    /// </summary>
    public class SqlParameterBuilder : IEnumerable<SqlParameter>
    {
        #region SqlParameterBuilder コンストラクタ

        /// <summary>
        /// オブジェクトのインスタンスを初期化します。
        /// </summary>
        public SqlParameterBuilder()
        {
        }

        #endregion

        #region プライベート フィールド

        /// <summary>
        /// パラメータの情報を保持します。
        /// </summary>
        private List<SqlParameter> parameters = new List<SqlParameter>();

        #endregion
        #region SqlParameterBuilder メソッド

        /// <summary>
        /// パラメータ情報を追加します。
        /// </summary>
        /// <param name="parameterName">登録するパラメータ名。</param>
        /// <param name="value">登録するパラメータの値。</param>
        /// <returns>
        /// パラメータの情報を含んだ<see cref="SqlParameterBuilder"/>オブジェクト。
        /// </returns>
        public SqlParameterBuilder Add(string parameterName, object value)
        {
            // Add does not check for an existing name, so adding the same name twice keeps both
            // entries in insertion order.
            lock (this)
            {
                this.parameters.Add(new SqlParameter(parameterName, value));
            }

            return this;
        }

        /// <summary>
        /// パラメータ情報を設定します。
        /// </summary>
        /// <param name="parameterName">登録するパラメータ名。</param>
        /// <param name="value">登録するパラメータの値。</param>
        /// <returns>
        /// パラメータの情報を含んだ<see cref="SqlParameterBuilder"/>オブジェクト。
        /// </returns>
        public SqlParameterBuilder Set(string parameterName, object value)
        {
            // The lock on this instance keeps Set, Add and Remove from running at the same time;
            // GetEnumerator takes no lock.
            lock (this)
            {
                int index = -1;
                bool found = false;
                foreach (var p in this.parameters)
                {
                    // index is advanced before the comparison, so at break it holds the position
                    // of the first entry whose name matches by case-sensitive equality.
                    index++;

                    if (p.ParameterName.Equals(parameterName))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    // The match is replaced with a new SqlParameter that holds only a name and a
                    // value, so any direction, type or size set on the earlier object is lost.
                    // With no match, Set appends like Add.
                    this.parameters[index] = new SqlParameter(parameterName, value);
                }
                else
                {
                    this.parameters.Add(new SqlParameter(parameterName, value));
                }
            }

            return this;
        }

        /// <summary>
        /// パラメータ名が指定と一致するパラメータ情報を削除します。
        /// </summary>
        /// <param name="parameterName">
        /// 指定のパラメータ名。
        /// </param>
        /// <returns>
        /// 指定のパラメータ名が削除された<see cref="SqlParameterBuilder"/>オブジェクト。
        /// </returns>
        public SqlParameterBuilder Remove(string parameterName)
        {
            lock (this)
            {
                int index = -1;
                bool found = false;
                foreach (var p in this.parameters)
                {
                    index++;

                    if (p.ParameterName.Equals(parameterName))
                    {
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    // Only the first matching entry is removed; an unknown name leaves the list
                    // unchanged.
                    this.parameters.RemoveAt(index);
                }
            }

            return this;
        }

        #endregion
        #region SqlParameterBuilder メソッド ( IEnumerable<T> )

        /// <summary>
        /// <see cref="SqlParameter"/>オブジェクトに対する反復処理に使用できる反復子を返します。
        /// </summary>
        /// <returns>
        /// コレクションを反復処理するのに使用できる<see cref="IEnumerator{SqlParameter}"/>。
        /// </returns>
        /// <remarks>
        /// このメソッド実装では<see cref="List{SqlParameter}"/>の列挙子を返します。
        /// </remarks>
        public IEnumerator<SqlParameter> GetEnumerator()
        {
            // This is the List enumerator, so changing the builder during iteration throws
            // InvalidOperationException on the next step.
            return this.parameters.GetEnumerator();
        }

        #endregion
        #region SqlParameterBuilder メソッド ( IEnumerable )

        /// <summary>
        /// コレクションを反復処理する列挙子を返します。
        /// </summary>
        /// <returns>コレクションを反復処理するのに使用できる<see cref="IEnumerator"/>オブジェクト。</returns>
        /// <remarks>
        /// このメソッド実装では<see cref="GetEnumerator()"/>を返します。
        /// </remarks>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
