/*
 * Holds the comment lines of an ini file and provides in-place set operations between ini values,
 * sections and whole files. IniFileComment is a string list whose changes go through a lock on the
 * ICollection sync root, and it renders each entry as a prefixed comment line. The extension
 * methods work in three layers: a file operation walks the other file's sections, and a section
 * operation walks that section's keys, each calling the next layer down for entries the source
 * also contains. Union adds values, Merge replaces them and Except removes them. Entries found
 * only in the other side are added to the source by Union and Merge and skipped by Except.
 */
using Melvato.Util.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
namespace Melvato.Util.IO
{
    /// <summary>
    /// iniファイルのコメント
    /// </summary>
    internal class IniFileComment : List<string>, ICloneable
    {
        public IniFileComment() : base() { }

        public IniFileComment(IEnumerable<string> collection) : base(collection) { }

        /// <summary>
        /// Exposes the same lock object that Clear and AddComment use, so callers can hold it
        /// around their own sequences of calls.
        /// </summary>
        public new object SyncRoot
        {
            get { return ((ICollection)this).SyncRoot; }
        }

        public object Clone()
        {
            // GetRange over the whole list gives a new list with the same strings, so later
            // changes to one comment list do not change the other.
            return new IniFileComment(GetRange(0, this.Count));
        }

        /// <summary>
        /// The new modifier hides List.Clear, so this locked version runs only when the object is
        /// used through an IniFileComment reference.
        /// </summary>
        public new void Clear()
        {
            lock (((ICollection)this).SyncRoot)
            {
                base.Clear();
            }
        }

        public void SetComment(params string[] comments)
        {
            // Clearing first makes this a replacement rather than an append; passing null leaves
            // the list empty, because AddComment ignores null.
            this.Clear();
            this.AddComment(comments);
        }
        public void SetComment(IEnumerable<string> comments)
        {
            this.Clear();
            this.AddComment(comments);
        }

        public void AddComment(params string[] comments)
        {
            // A null argument is silently ignored instead of reaching AddRange, which would throw.
            if (comments != null)
            {
                lock (((ICollection)this).SyncRoot)
                {
                    this.AddRange(comments);
                }
            }
        }
        public void AddComment(IEnumerable<string> comments)
        {
            if (comments != null)
            {
                lock (((ICollection)this).SyncRoot)
                {
                    this.AddRange(comments);
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // An empty list yields an empty string.
            if (this.Count > 0)
            {
                foreach (string c in this)
                {
                    // Each entry becomes one line: the first element of COMMENT_PREFIX, then the
                    // text, then Environment.NewLine. For example, two entries give two prefixed
                    // lines.
                    sb.AppendLine(string.Format("{0}{1}", IniFileFormat.COMMENT_PREFIX[0], c)); ;
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// iniファイルの演算を提供します。
    /// </summary>
    public static class IniFileExtensions
    {
        #region 値(里)

        /// <summary>
        /// 対象の要素をもとに、要素を置換します。
        /// </summary>
        /// <param name="source">処理対象要素</param>
        /// <param name="other">比較要素</param>
        /// <exception cref="System.ArgumentNullException">比較要素または処理対象要素の値が<c>null</c>です。</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">比較要素または処理対象要素のキーが存在しません。</exception>
        /// <exception cref="System.ArgumentException">比較要素と処理対象要素のキーが異なります。</exception>
        public static void Replace(this IniFileValue source, IniFileValue other)
        {
            // Every operation in this class checks arguments in the same order: null first, then a
            // missing key, then a name mismatch.
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            // Names are compared ordinally and ignoring case, so "Port" and "port" count as the
            // same key.
            if (!source.KeyName.Equals(other.KeyName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            // The other value's values take the place of the source's values; its default and
            // comments are not copied.
            source.SetValues(other.Values);
        }

        /// <summary>
        /// 値を統合します。コメントや初期値は未定義の場合のみ設定されます。
        /// </summary>
        /// <param name="source">処理対象要素</param>
        /// <param name="other">比較要素</param>
        /// <exception cref="System.ArgumentNullException">比較要素または処理対象要素の値が<c>null</c>です。</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">比較要素または処理対象要素のキーが存在しません。</exception>
        /// <exception cref="System.ArgumentException">比較要素と処理対象要素のキーが異なります。</exception>
        public static void Union(this IniFileValue source, IniFileValue other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            if (!source.KeyName.Equals(other.KeyName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            // Values are added to the source rather than replacing it; how duplicates are handled
            // is left to AddValues.
            source.AddValues(other.Values);

            // Default and comments are only filled in, never overwritten. For example, a source
            // default of "1" stays "1" even when the other default is "2".
            if (string.IsNullOrEmpty(source.Default) && !string.IsNullOrEmpty(other.Default))
                source.Default = other.Default;
            // Emptiness is judged on Comment, but the whole Comments collection is what gets
            // assigned.
            if (string.IsNullOrEmpty(source.Comment) && !string.IsNullOrEmpty(other.Comment))
                source.Comments = other.Comments;
        }
        #endregion

        #region セクション(里)
        /// <summary>
        /// 対象のセクションの持つキーの和集合を作ります。
        /// </summary>
        /// <param name="source">処理対象要素</param>
        /// <param name="other">比較要素</param>
        /// <exception cref="System.ArgumentNullException">比較要素または処理対象要素の値が<c>null</c>です。</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">比較要素または処理対象要素のキーが存在しません。</exception>
        /// <exception cref="System.ArgumentException">比較要素と処理対象要素のキーが異なります。</exception>
        /// <seealso cref="IniFileValue.Union"/>
        public static void Union(this IniFileSection source, IniFileSection other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            if (!source.SectionName.Equals(other.SectionName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            // The two-argument Union call below resolves to the IniFileValue overload, so keys
            // present on both sides have their values combined.
            foreach (var v in other)
            {
                if (source.ContainsKey(v.Key))
                    Union(source[v.Key], v.Value);
                else
                    source.Add(v.Key, v.Value);
            }

            // As with values, the section comment is taken from the other section only when the
            // source has none.
            if (string.IsNullOrEmpty(source.Comment) && !string.IsNullOrEmpty(other.Comment))
                source.Comments = other.Comments;

            return;
        }

        public static void Merge(this IniFileSection source, IniFileSection other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            if (!source.SectionName.Equals(other.SectionName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            foreach (var v in other)
            {
                // Unlike Union, a key present on both sides has its values replaced, through
                // Replace, rather than combined.
                if (source.ContainsKey(v.Key))
                    Replace(source[v.Key], v.Value);
                else
                    source.Add(v.Key, v.Value);
            }

            if (string.IsNullOrEmpty(source.Comment) && !string.IsNullOrEmpty(other.Comment))
                source.Comments = other.Comments;

            return;
        }

        #endregion

        #region 変数ファイル(里)
        public static void Union(this IniFile source, IniFile other)
        {
            // File-level operations check only for null; the name and key checks happen in the
            // section-level call for each shared section.
            if (source == null || other == null)
                throw new ArgumentNullException();

            foreach (var v in other)
            {
                // A section the source already contains is combined key by key; any other section
                // is added whole.
                if (source.ContainsKey(v.Key))
                    Union(source[v.Key], v.Value);
                else
                    source.Add(v.Key, v.Value);
            }
        }

        public static void Merge(this IniFile source, IniFile other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();

            foreach (var v in other)
            {
                // Shared sections are merged, so the other file's values win for keys present in
                // both files.
                if (source.ContainsKey(v.Key))
                    Merge(source[v.Key], v.Value);
                else
                    source.Add(v.Key, v.Value);
            }
        }
        #endregion

        #region 演算(沙)
        public static void Except(this IniFileValue source, IniFileValue other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            if (!source.KeyName.Equals(other.KeyName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            // The source value itself is passed as the collection, together with the other value's
            // values, to CollectionExtensions.RemoveAll.
            CollectionExtensions.RemoveAll<string>(source, other.Values);
        }

        public static void Except(this IniFileSection source, IniFileSection other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();
            if (!source.HasKey() || !other.HasKey())
                throw new KeyNotFoundException();
            if (!source.SectionName.Equals(other.SectionName, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException();

            foreach(var v in other)
            {
                // Keys only in the source stay untouched, and keys only in the other section are
                // ignored.
                if (source.ContainsKey(v.Key))
                    Except(source[v.Key], v.Value);
            }
        }

        public static void Except(this IniFile source, IniFile other)
        {
            if (source == null || other == null)
                throw new ArgumentNullException();

            foreach (var v in other)
            {
                // Sections missing from the source are skipped; shared sections are processed key
                // by key.
                if (source.ContainsKey(v.Key))
                    Except(source[v.Key], v.Value);
            }
        }
        #endregion
    }
}
