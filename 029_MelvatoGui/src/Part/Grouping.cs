using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Melvato.Gui.Part
{
	/// <summary>
	/// この IGrouping は、DataGridのグルーピング機能を利用するために必要です。
	/// </summary>
	public interface IGrouping
	{
		/// <summary>
		/// 指定したキーでグルーピングします。
		/// </summary>
		/// <param name="col"></param>
		void SetGroupOn(string col);
		/// <summary>
		/// 指定した PropertyDescriptor でグルーピングします
		/// </summary>
		/// <param name="col"></param>
		void SetGroupOn(PropertyDescriptor col);
		/// <summary>
		/// グルーピングを解除します
		/// </summary>
		void RemoveGrouping();
		/// <summary>
		/// 現在のグルーピング情報を返し、あるいはグルーピングを設定します。
		/// </summary>
		GroupingInfo GroupOn { get; set; }
		/// <summary>
		/// グルーピングのプロパティーが変更されたときに発生します。
		/// </summary>
		event EventHandler PropertiesChanged;
		/// <summary>
		/// プロパティーグルーピング情報が変更されたときに発生します
		/// </summary>
		event EventHandler GroupingChanged;
		/// <summary>
		/// グリッドで扱われるプロパティの集合を返す
		/// </summary>
		IEnumerable<PropertyDescriptor> GetProperties();
	}

	/// <summary>
	/// 各行に設定するグルーピングに関する情報を定義するデリゲート
	/// </summary>
	/// <param name="row"></param>
	/// <returns></returns>
	public delegate object GroupingDelegate(object row);
}
