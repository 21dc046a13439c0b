/*
 * Accumulates the parts of a machine search query: upper-cased table names, join clauses, WHERE
 * fragments, search IDs and display comments. Each SetWhere call replaces the current fragment and
 * also appends it to whereStringList. GetWhere then ANDs the list together unless it holds only
 * that one fragment. AndSearchItem merges another item by copying its tables and joins and
 * appending its combined WHERE text, ID and comment.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;


namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	public class MachineSearchItem : BzBaseData
	{
		private string searchItemID;
		protected override string GetDataModelName()
		{
			return "MachineSearchItem";
		}

		protected override void ClearInData()
		{
		}

		private List<string> tblnameList = new List<string>();

		//現時点で全く機能しておりません。
		private List<string> joinList = new List<string>();

		/// <summary>
		/// Last fragment passed to SetWhere; GetWhere returns it alone only while it is the list's
		/// single entry.
		/// </summary>
		private string whereString = string.Empty;
		private string whereViewString = string.Empty;

		private List<string> whereStringList = new List<string>();
		private List<string> searchItemIDList = new List<string>();
		private List<string> commentStringList = new List<string>();
		private string commentString = string.Empty;

		/// <summary>
		/// MachineSerachItemのコンストラクタ
		/// </summary>
		public MachineSearchItem()
		{
		}

		public MachineSearchItem( QueryCondition condition )
			: this()
		{
			if ( null != condition && false == condition.IsEmpty() )
			{
				foreach ( KeyValuePair<string,object> item in condition )
				{
					// Each pair becomes key='value' with single quotes in the value doubled, e.g.
					// HOST and a'b give HOST='a''b'; the key is inserted as is.
					this.SetWhere( string.Format( "{0}='{1}'" , item.Key , Convert.ToString( item.Value ).Replace( "'" , "''" ) ) );
				}
			}
		}

		public MachineSearchItem( Dictionary<string,QueryCondition> condition )
			: this()
		{
			if ( null != condition )
			{
				foreach ( KeyValuePair<string,QueryCondition> item in condition )
				{
					// Each key becomes a table, and its condition's combined WHERE text is
					// appended only when non-empty, so an empty condition still adds the table.
					this.AddTable( item.Key );
					string where = new MachineSearchItem( item.Value ).GetWhere();
					if ( false == string.IsNullOrEmpty( where ) )
					{
						this.SetWhere( where );
					}
				}
			}
		}

		public List<string> SearchItemIDList {
			get { return searchItemIDList; }
			// The setters replace the lists themselves; later SetWhere, SearchItemID or
			// CommentString calls append to the replacement.
			set { searchItemIDList = value; }
		}

		public List<string> WhereStringList {
			get { return whereStringList; }
			set { whereStringList = value; }
		}

		public List<string> CommentStringList {
			get { return commentStringList; }
			set { commentStringList = value; }
		}

		/// <summary>
		/// 検索IDのプロパティ、複数の検索IDをANDで結合された場合のため、
		/// 検索IDは文字列のリストの保存している
		/// </summary>
		public string SearchItemID
		{
			set
			{
				// Each assignment appends, so assigning twice leaves two IDs in the list while the
				// getter returns only the last.
				searchItemID = value;
				searchItemIDList.Add( searchItemID );
			}
			get
			{
				return searchItemID;
			}
		}

		/// <summary>
		/// 別の検索条件とAND条件で連結させる
		/// 複数の検索IDをANDで結合された場合のため、検索IDは文字列のリストの保存している
		/// </summary>
		/// <param name="msi">連結する先の検索条件</param>
		public void AndSearchItem( MachineSearchItem msi )
		{
			// Tables and joins go through AddTable and AddJoin, so entries already present here
			// are skipped.
			if ( msi.tblnameList.Count > 0 )
			{
				foreach ( string tblname in msi.tblnameList )
				{
					AddTable( tblname );
				}
			}

			if ( msi.joinList.Count > 0 )
			{
				foreach ( string join in msi.joinList )
				{
					AddJoin( join );
				}
			}

			// ANDの連結を対応するように，ListにANDで連結するWhere条件と検索IDを保存する
			whereStringList.Add( msi.GetWhere() );
			// The other item's ID and comment are appended even when null, one entry per merged
			// item.
			searchItemIDList.Add( msi.SearchItemID );
			commentStringList.Add( msi.CommentString );
		}

		/// <summary>
		/// 条件を設定する
		/// </summary>
		/// <param name="tblname">テーブル名</param>
		/// <param name="joinTblCol1">JOIN条件の左辺</param>
		/// <param name="joinTblCol2">JOIN条件の右辺</param>
		/// <param name="w">WHERE条件</param>
		[Obsolete( "現時点で JOIN 指定は全く機能しておりません。" , false )]
		public void SetCondition( string tblname , string joinTblCol1 , string joinTblCol2 , string w )
		{
			AddTable( tblname );
			this.AddJoin( joinTblCol1 , joinTblCol2 );
			SetWhere( w );
		}

		/// <summary>
		/// 条件を設定する
		/// </summary>
		/// <param name="tblname">テーブル名</param>
		/// <param name="w">WHERE条件</param>
		public void SetCondition( string tblname , string w )
		{
			AddTable( tblname );
			SetWhere( w );
		}

		/// <summary>
		/// 条件を設定する
		/// </summary>
		/// <param name="tblname">テーブル名</param>
		/// <param name="fmt">WHERE条件</param>
		/// <param name="args">指定したフォーマットにあてはめる抽象引数</param>
		public void SetCondition( string tblname , string fmt , params string[] args )
		{
			AddTable( tblname );
			SetWhere( fmt , args );
		}

		/// <summary>
		/// テーブル名を追加する
		/// </summary>
		/// <param name="tblname">テーブル名</param>
		public void AddTable( string tblname )
		{
			// tblname must not be null; upper-casing before the comparison makes "host" and "HOST"
			// a single entry.
			tblname = tblname.ToUpper();
			foreach ( string name in this.tblnameList )
			{
				if ( name.Equals( tblname ) )
				{
					return;
				}
			}
			tblnameList.Add( tblname );
		}

		/// <summary>
		/// JOIN条件を追加する(現時点で JOIN 指定は全く機能しておりません。)
		/// </summary>
		/// <param name="joinTblCol1">JOIN条件の左辺</param>
		/// <param name="joinTblCol2">JOIN条件の右辺</param>
		[Obsolete( "現時点で全く機能しておりません。" , false )]
		public void AddJoin( string joinTblCol1 , string joinTblCol2 )
		{
			// Both sides are upper-cased and joined as LEFT = RIGHT, and the clause is added only
			// if that exact text is new.
			string join = string.Format( "{0} = {1}" , joinTblCol1.ToUpper() , joinTblCol2.ToUpper() );
			foreach ( string addjoin in joinList )
			{
				if ( addjoin.Equals( join ) )
				{
					return;
				}
			}
			joinList.Add( join );
		}

		/// <summary>
		/// JOIN SQLをセットする
		/// </summary>
		/// <param name="joinSql"></param>
		public void AddJoin( string joinSql )
		{
			// Null or empty text is ignored; otherwise the clause is added once, compared
			// case-sensitively, after recreating the list if it is null.
			if ( string.IsNullOrEmpty( joinSql ) )
			{
				return;
			}

			if ( null == this.joinList )
			{
				this.joinList = new List<string>();
			}

			if ( false == this.joinList.Contains( joinSql ) )
			{
				this.joinList.Add( joinSql );
			}
		}

		/// <summary>
		/// テーブル情報が存在するか
		/// </summary>
		/// <returns>true:存在する</returns>
		public bool HasTable()
		{
			return tblnameList.Count > 0;
		}

		/// <summary>
		/// テーブル名リストを取得する
		/// </summary>
		/// <returns>テーブル名リスト</returns>
		public List<string> GetTable()
		{
			return tblnameList;
		}

		/// <summary>
		/// JOIN情報が存在するか
		/// </summary>
		/// <returns>true:存在する</returns>
		public bool HasJoin()
		{
			return joinList.Count > 0;
		}

		/// <summary>
		/// JOIN条件を取得する
		/// </summary>
		/// <returns>JOIN条件</returns>
		public string GetJoin()
		{
			if ( null != joinList )
			{
				// Clauses are joined with single spaces in insertion order; no clauses gives an
				// empty string.
				return string.Join( " " , joinList.ToArray() );
			}
			return string.Empty;
		}

		/// <summary>
		/// WHERE条件を設定する(現時点で JOIN 指定は全く機能しておりません。)
		/// </summary>
		/// <param name="fmt">WHERE条件</param>
		/// <param name="args">指定したフォーマットにあてはめる抽象引数</param>
		public void SetWhere( string fmt , params string[] args )
		{
			// Formats first, then replaces the current fragment and appends it, so two calls give
			// two ANDed entries.
			this.whereString = string.Format( fmt , args );
			this.whereStringList.Add( this.whereString );
		}

		/// <summary>
		/// WHERE条件を設定する(現時点で JOIN 指定は全く機能しておりません。)
		/// </summary>
		/// <param name="w">WHERE条件</param>
		public void SetWhere( string w )
		{
			this.whereString = w;
			this.whereStringList.Add( this.whereString );
		}

		/// <summary>
		/// WHERE条件を取得する(現時点で JOIN 指定は全く機能しておりません。)
		/// </summary>
		/// <returns></returns>
		public string GetWhere()
		{
			// Fast path: a single entry that is also the current non-empty fragment is returned
			// without parentheses.
			if ( false == string.IsNullOrEmpty( this.whereString ) && this.whereStringList.Count == 1 )
			{
				return this.whereString;
			}

			StringBuilder whereBuilder = new StringBuilder();
			// Otherwise the first entry is wrapped as " {0} " and each later one as " AND {0} ",
			// and the result is enclosed in " (" and ") ". An item whose only entry came from
			// AndSearchItem takes this path because whereString is still empty.
			this.whereStringList.ForEach( where => whereBuilder.Append( whereBuilder.Length == 0 ? StringUtil.Format( " {0} " , where ) : StringUtil.Format( " AND {0} " , where ) ) );

			if ( 0 < whereBuilder.Length )
			{
				return " (" + whereBuilder.ToString() + ") ";
			}
			else
			{
				return string.Empty;
			}
		}

		// 条件式ビュー短縮表示のプロパティ
		public string CommentString
		{
			get
			{
				return this.commentString;
			}

			set
			{
				// Every assignment is logged and appended to commentStringList, while the getter
				// returns only the last value.
				NcLogger.Debug( System.Reflection.MethodBase.GetCurrentMethod() ,
					"CommentString set value = {0}" , value );
				this.commentString = value;
				this.commentStringList.Add( value );
			}
		}

		/// <summary>
		/// 短縮表示モードで表示する条件式コメントを設定する
		/// </summary>
		/// <param name="fmt">表示する条件式コメント</param>
		/// <param name="args">指定したフォーマットにあてはめる抽象引数</param>
		public void SetViewWhere( string fmt , params string[] args )
		{
			this.whereViewString = string.Format( fmt , args );
		}

		/// <summary>
		/// 短縮表示モードで表示する条件式コメントを設定する
		/// </summary>
		/// <param name="w">表示する条件式コメント</param>
		public void SetViewWhere( string w )
		{
			this.whereViewString = w;
		}

		/// <summary>
		/// 短縮表示モードで表示する条件式コメントを取得する
		/// </summary>
		/// <returns>条件式コメント</returns>
		public string GetViewWhere()
		{
			return this.whereViewString;
		}

		public static string SQLEscape( string inputString )
		{
			// Input for which StringUtil.IsNull is true becomes an empty string.
			if ( StringUtil.IsNull( inputString ) )
			{
				return string.Empty;
			}

			// シングルクォーテーションのエスケープ
			if ( 0 <= inputString.IndexOf( "'" ) )
			{
				// Single quotes and percent signs are doubled, in that order, e.g. 50%'s becomes
				// 50%%''s.
				inputString = inputString.Replace( "'" , "''" );
			}

			// % のエスケープ
			if ( 0 <= inputString.IndexOf( "%" ) )
			{
				inputString = inputString.Replace( "%" , "%%" );
			}

			return inputString;
		}
	}
}
