/*
 * Loads one or more XML settings documents into two parallel lists, file entries and parsed
 * documents, each file entry kept at the same index as its document. It answers queries with a
 * shorthand XPath that MakeXPath turns into standard XPath. Every read goes through
 * SelectSingleNode or SelectNodes, which search the documents in list order and return the first
 * document's match, so a prepended file takes priority over files added before it. When CacheMode
 * is on, results are stored per converted XPath. The write methods find a loaded document by file
 * name, locate or build the target node with CreatNode and QueryCreateNode, and can save the
 * document back to disk.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Melvato.Util
{
	/// <summary>
	/// InterfaceのXMLファイルを扱うためのclass
	/// </summary>
	public class XmlConfigFile: NcUtilObject
	{
		/// <summary>
		/// Pairs a loaded file's path with the stream it was read from; the stream is null when the
		/// document was loaded by path. Equals matches another entry or a plain string, ignoring
		/// case, and the FindIndex lookups in GatValueDic and the write methods rely on that.
		/// </summary>
		private class XmlFileObject
		{
			public XmlFileObject(string file, Stream stm)
			{
				FilePath = file;
				FileStream = stm;
			}
			public string FilePath
			{
				get;
				set;
			}

			public Stream FileStream
			{
				get;
				set;
			}

			public override int GetHashCode()
			{
				return FilePath.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				if (obj == null)
					return false;

				if ( obj is XmlFileObject )
					return (obj as XmlFileObject).FilePath.Equals( this.FilePath, StringComparison.OrdinalIgnoreCase );

				if ( obj is string )
					return ( obj as string ).Equals( this.FilePath, StringComparison.OrdinalIgnoreCase );

				return false;
			}

		}

		#region Variables
		/// <summary>
		/// XMLファイルのファイルオブジェクト
		/// </summary>
		private List<XmlFileObject> xmlFileList = new List<XmlFileObject>();
		/// <summary>
		/// XMLドキュメント
		/// </summary>
		private List<XmlDocument> xmlDocList = new List<XmlDocument>();

		/// <summary>
		/// ロック用のオブジェクト
		/// </summary>
		private object lockList = new object();

		/// <summary>
		/// ロック用のオブジェクト
		/// </summary>
		private object lockCache = new object();
		/// <summary>
		/// Maps a converted XPath to the single node found for it. InitCache creates it and
		/// ClearCache sets it back to null.
		/// </summary>
		private Dictionary<string, XmlNode> cacheNode;
		/// <summary>
		/// Same as cacheNode, but for node lists from SelectNodes; only non-empty lists are stored.
		/// </summary>
		private Dictionary<string, XmlNodeList> cacheNodeList;
		/// <summary>
		/// Changed only through the CacheMode setter; the cache helpers check it before touching
		/// the dictionaries.
		/// </summary>
		private bool isCacheMode;
		#endregion ---------- Variables ----------
		
		#region Constructers

		/// <summary>
		/// Initializes the class.
		/// </summary>
		public XmlConfigFile()
		{
			//空
		}

		/// <summary>
		/// Constructer
		/// </summary>
		/// <param name="f">XMLファイル名(Path)</param>
		public XmlConfigFile(string f)
		{
			// Throws FileNotFoundException or IOException from AddXmlFileObject when the file is
			// missing or cannot be read.
			AddXmlFile(f);
		}

		#endregion ---------- Constructers ----------
		
		#region Public Method

		/// <summary>
		/// XMLのサービスを終了する
		/// </summary>
		public void Close()
		{
			// Closes any held streams and empties both lists before the cache dictionaries are
			// dropped.
			ReleaseAllFile();
			ClearCache();
		}

		/// <summary>
		/// 指定したキー値からSettingファイル内のノード値を取得する。
		/// </summary>
		/// <param name="fmt">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <param name="args">書式文字列に埋め込む引数</param>
		/// <returns>
		/// nullの場合:そのようなノードが存在しません。
		/// 見つかったノードのInnerText		
		/// </returns>
		/// <exception cref="NcFatalException">
		/// 指定したキー値が存在しない場合など。
		/// </exception>
		public string GetNodeValue(string fmt, params Object[] args)
		{
			StringBuilder builder = new StringBuilder(128);
			// The pattern is expanded with String.Format rules before conversion, so literal
			// braces in an XPath must be doubled; e.g. ("Root!{0}", "Name") becomes "Root!Name"
			// and then "/Root/Name".
			builder.AppendFormat(fmt, args);

			return GetNodeValue(builder.ToString());
		}

		/// <summary>
		/// 指定したキー値からSettingファイル内のノードリストから値を配列で取得する。
		/// </summary>
		/// <param name="fmt">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <param name="args">書式文字列に埋め込む引数</param>
		/// <returns>
		/// nullの場合:Empty:ノードは存在するが値が存在しない。
		/// 見つかったノードリスト全てののInnerText		
		/// </returns>
		public string[] GetNodeValues(string fmt, params Object[] args)
		{
			// Expands the pattern the same way as GetNodeValue(fmt, args), then collects every
			// non-empty value.
			StringBuilder builder = new StringBuilder(128);
			builder.AppendFormat(fmt, args);

			return GetNodeValues(builder.ToString());
		}

		/// <summary>
		/// 指定したキー値からSettingファイル内のノード値を取得する。
		/// </summary>
		/// <param name="path">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <returns>
		/// nullの場合:そのようなノードが存在しません。
		/// 見つかったノードのInnerText		
		/// </returns>
		/// <exception cref="NcFatalException">
		/// 指定したキー値が存在しない場合など。
		/// </exception>
		public string GetNodeValue(string path)
		{
			try
			{
				// Only the first node found is used, taken from the earliest document in the list
				// that has a match.
				XmlNode resultNode = this.SelectSingleNode(path);

				if (resultNode == null)
					return null;

				// The result is the first child's Value: the text of an element such as <A>x</A>
				// or of an attribute node. An empty element gives null, and so does an element
				// whose first child is another element.
				if (resultNode.ChildNodes.Count <= 0)
					return null;

				return resultNode.ChildNodes[0].Value;
			}
			catch (XPathException xpe)
			{
				// Only XPath syntax errors become NcFatalException; a missing node is reported as
				// null, not as an exception.
				throw new NcFatalException("An error occurred during the XML(XPath) analysis. ", xpe);
			}
		}

		/// <summary>
		/// 指定した属性名、XPathからSettingファイル内のノード値を取得する。
		/// </summary>
		/// <param name="xpath">XPath</param>
		/// <param name="attrName">属性名</param>
		/// <returns>
		/// null:そのような属性が存在しません、そのような要素が存在しません。
		/// 見つかった要素の属性値
		/// </returns>
		public string GetAttrivuteValue(string xpath, string attrName)
		{
			// For example xpath "Root!Item" and attrName "id" give "Root!Item/@id", which
			// MakeXPath turns into "/Root/Item/@id"; the attribute's text child supplies the
			// value.
			string val = GetNodeValue("{0}/@{1}", xpath, attrName);
			return val;
		}

		/// <summary>
		/// 指定した属性名、XPathからターゲットの属性値を配列で取得する。
		/// 取得条件により、属性名及び属性値はnullを指定できる。
		/// ex) attrName := null, attrValue := null 
		///		Path(basePath+"/@"+targetAttrName)が対象となってターゲットの属性値を取得する。
		///		else
		///		Path(basePath+"[@attrName='attrValue']"+"/"+targetNodeName+"/@"+targetAttrName)が対象となる。
		/// </summary>
		/// <param name="basePath">XPath</param>
		/// <param name="attrName">取得条件となる属性名</param>
		/// <param name="attrValue">取得条件となる属性名</param>
		/// <param name="targetNodeName">ターゲットの属性あるノード名(basePath直下にある要素名でnullは選択なし)</param>
		/// <param name="targetAttrName">値を取得するターゲットの属性名</param>
		/// <returns></returns>
		public string[] GetAttributeValues(string basePath, 
					string attrName, string attrValue, 
					string targetNodeName, string targetAttrName)
		{
			StringBuilder builder = new StringBuilder();
			// The predicate is added only when both attrName and attrValue are given; e.g.
			// basePath "Root/Item", "id", "1", "Sub", "name" builds
			// "Root/Item[@id='1']/Sub/@name".
			if ((attrName == null) || (attrValue == null))
			{
				if (targetNodeName == null)
					builder.AppendFormat("{0}/@{1}", basePath, targetAttrName);
				else
					builder.AppendFormat("{0}/{1}/@{2}", basePath, targetNodeName, targetAttrName);
			}
			else
			{
				if (targetNodeName == null)
					builder.AppendFormat("{0}[@{1}='{2}']/@{3}", basePath, attrName, attrValue, targetAttrName);
				else
					builder.AppendFormat("{0}[@{1}='{2}']/{3}/@{4}", basePath, attrName, attrValue, targetNodeName, targetAttrName);
			}
			// Values come only from the first document with a match, and empty attribute values
			// are left out of the array.
			string[] ret = GetNodeValues(builder.ToString());
			return ret;
		}

		/// <summary>
		/// 指定した属性名、XPathから要素を配列で取得する。
		/// 取得条件により、属性名及び属性値はnullを指定できる。
		/// ex) attrName := null, attrValue := null 
		///		Path(basePath)が対象となる。
		///		else
		///		Path(basePath+"[@attrName='attrValue']")が対象となる。
		/// </summary>
		/// <param name="basePath">XPath</param>
		/// <param name="attrName">取得条件となる属性名</param>
		/// <param name="attrValue">取得条件となる属性名</param>
		/// <returns></returns>
		public string[] GetAttributes(string basePath, string attrName, string attrValue)
		{
			StringBuilder builder = new StringBuilder();
			// Without both condition parts the base path is used unchanged. Otherwise a
			// [@name='value'] predicate is added, and only the first matching element's attribute
			// names are returned.
			if ((attrName == null) || (attrValue == null))
			{
				builder.AppendFormat("{0}", basePath);
			}
			else
			{
				builder.AppendFormat("{0}[@{1}='{2}']", basePath, attrName, attrValue);
			}

			string[] ret = GetAttributes(builder.ToString());
			
			return ret;
		}

		/// <summary>
		/// basePathで指定した要素のうち、属性attrNameの値がattrValueである要素の
		/// 子要素targetNodeNameの属性を辞書のリストで取得する。
		/// </summary>
		/// <param name="basePath">XPath</param>
		/// <param name="attrName">取得条件となる属性名</param>
		/// <param name="attrValue">取得条件となる属性値</param>
		/// <param name="targetNodeName">属性を取得する子要素名</param>
		/// <returns></returns>
		public List<Dictionary<string, string>> GetAttributes(
						string basePath, 
						string attrName, string attrValue, string targetNodeName)
		{
			List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

			// The condition is checked by walking attributes in code rather than through XPath,
			// and nodes come only from the first document that yields any.
			XmlNodeList nodeList = SelectNodes(basePath);
			if (nodeList == null) 
				return null;
			if (nodeList.Count <= 0) 
				return null;

			foreach (XmlNode node in nodeList)
			{
				if (node.ChildNodes.Count > 0)
				{
					// Set when any attribute's name and value both equal the condition, compared
					// case-sensitively. Because of that, a null attrName or attrValue matches
					// nothing here, unlike in the other overloads.
					bool seldom = false;
					foreach (XmlAttribute xa in node.Attributes)
					{
						if (xa.Name.Equals(attrName) && xa.Value.Equals(attrValue))
						{
							seldom = true;
						}
					}

					if (seldom == false)
						continue;

					// Each child with the target name adds one dictionary of all its attributes,
					// so one parent can contribute several entries.
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name.Equals(targetNodeName))
						{
							Dictionary<string, string> dic = new Dictionary<string, string>();
							XmlAttributeCollection attrs = child.Attributes;
							for (int i = 0; i < attrs.Count; i++)
							{
								XmlAttribute attr = attrs[i];
								dic.Add(attr.Name, attr.Value);
							}

							ret.Add(dic);
						}
					}
				}
			}

			// Null means no node matched basePath; an empty list means nodes were found but none
			// qualified.
			return ret;					
		}




		/// <summary>
		/// 指定したキー値からSettingファイル内のノードリストから値を配列で取得する。
		/// </summary>
		/// <param name="path">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <returns>
		/// nullの場合:Empty:ノードは存在するが値が存在しない。
		/// 見つかったノードリスト全てののInnerText		
		/// </returns>
		public string[] GetNodeValues(string path)
		{
			try
			{
				// Nodes are read from the first document with matches only.
				XmlNodeList nodeList = SelectNodes(path);

				if (nodeList == null)
					return null;
				if (nodeList.Count <= 0)
					return null;

				// まず配列の要素数を数える
				int size = 0;
				// The first pass counts usable values so the array can be sized exactly. The
				// second pass must use the same test, or the indexes would run past the array.
				foreach (XmlNode node in nodeList)
				{
					// 要素数っぽいのを増やす
					if (node.ChildNodes.Count > 0 && !string.IsNullOrEmpty(node.ChildNodes[0].Value))
					{
						size++;
					}
				}

				// For nodes holding "a", "" and "b", size is 2 and the result is ["a", "b"]. If
				// every value is empty, null is returned instead of an empty array.
				if (size <= 0)
					return null;
				
				string[] ret = new string[size];

				// 配列に値をセットする
				int i = 0;
				foreach (XmlNode node in nodeList)
				{
					if (node.ChildNodes.Count > 0 && !string.IsNullOrEmpty(node.ChildNodes[0].Value))
					{
						ret[i] = node.ChildNodes[0].Value;
						i++;
					}
				}

				// 配列を返却
				return ret;

			}
			catch (XPathException xpe)
			{
				throw new NcFatalException("An error occurred during the XML(XPath) analysis. ", xpe);
			}
		}

		/// <summary>
		/// 指定したキー値からSettingファイル内のノード値を取得する。
		/// </summary>
		/// <param name="path">取得ベースとなるXPath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <param name="nodeName">取得する子ノード名</param>
		/// <param name="keyAttrName">取得するキー属性名</param>
		/// <returns>
		/// nullの場合:そのようなノードが存在しません。
		/// キー属性値をキーとしたノードデータの辞書
		/// </returns>
		public Dictionary<string, XmlNodeData> GetNodeData(string path, string nodeName, string keyAttrName)
		{
			Dictionary<string, XmlNodeData> retData = new Dictionary<string, XmlNodeData>();

			try
			{
				XmlNodeList nodeList = SelectNodes(path);

				if (nodeList == null)
					return null;
				if (nodeList.Count <= 0)
					return null;

				// The stored XPath is built from the raw path argument, not the converted one,
				// with "/NcPolicy" removed. E.g. path "/NcPolicy/Devices" and a child <Device
				// id="A"> give key "A" and XPath "/Devices/Device".
				string basePath = path.Replace("/NcPolicy","");
				foreach (XmlNode node in nodeList)
				{
					if (node.ChildNodes.Count <= 0)
						continue;

					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name.Equals(nodeName) == false)
							continue;

						XmlAttributeCollection attrs = child.Attributes;
						for (int i = 0; i < attrs.Count; i++)
						{
							XmlAttribute attr = attrs[i];
							// Only the first attribute named keyAttrName is used; children without
							// it are skipped.
							if (keyAttrName.Equals(attr.Name))
							{
								StringBuilder sb = new StringBuilder(basePath);
								sb.Append("/");
								sb.Append(child.Name);
								XmlNodeData data = new XmlNodeData();
								data.XPath = sb.ToString();
								data.AttrName = keyAttrName;
								data.AttrVal = attr.Value;

								// Add throws ArgumentException when two children share a key
								// value. That exception is not caught here, so it reaches the
								// caller.
								retData.Add(attr.Value, data);

								break;

							}
						}

					}



				}


				return retData;

			}
			catch (XPathException xpe)
			{
				throw new NcFatalException("An error occurred during the XML(XPath) analysis. ", xpe);
			}

		}

		/// <summary>
		/// パスで指定したノードの子ノードのノード名を配列で返す。
		/// パスで指定したノードの子ノードがなければnull
		/// </summary>
		/// <param name="path">パスで指定したノード</param>
		/// <returns>パスで指定したノードの子ノードのノード名の配列</returns>
		public string[] GetChildNodeNames(string path)
		{
			// Null conditions turn off the attribute filter.
			return GetChildNodeNames(path, null, null);
		}

		/// <summary>
		/// パスで指定したノードの子ノードのノード名を配列で返す。
		/// 条件:パスで指定したノードの属性attrNameの値がattrValueならば、その子ノードは取得対象(attrNameまたはattrValueが空なら制限なし)
		/// パスで指定したノードの子ノードがなければnull
		/// </summary>
		/// <param name="path">パスで指定したノード</param>
		/// <param name="attrName">子ノードを返すための条件となる属性</param>
		/// <param name="attrValue">子ノードを返すための条件となる属性値</param>
		/// <returns>パスで指定したノードの子ノードのノード名の配列</returns>
		public string[] GetChildNodeNames(string path, string attrName, string attrValue)
		{
            string[] retNames = null;

			try
			{
				XmlNodeList nodeList = SelectNodes(path);

				if (nodeList == null)
				{
					return null;
				}
				if (nodeList.Count <= 0)
				{
					return null;
				}

				List<string> names = new List<string>();
                
				foreach (XmlNode node in nodeList)
				{
					if (node.ChildNodes.Count > 0)
					{
						// The filter applies only when both attrName and attrValue are non-empty;
						// a node lacking the attribute is skipped.
						if (string.IsNullOrEmpty(attrName) || string.IsNullOrEmpty(attrValue) || 
							(node.Attributes[attrName] != null && node.Attributes[attrName] != null && node.Attributes[attrName].Value == attrValue))
						{
							foreach (XmlNode child in node.ChildNodes)
							{
								// Text nodes are kept and appear as "#text".
								if (child.NodeType != XmlNodeType.Comment)	// コメントタイプは除外
								{
                                    names.Add(child.Name);
								}
							}
						}
					}
				}
                
				// When nodes were found but none contributed a name, an empty array is returned;
				// null comes only from finding no nodes.
				retNames = new string[names.Count];
				for (int i = 0; i < names.Count; i++)
				{
					retNames[i] = names[i];
				}

				return retNames;
			}
			catch (XPathException xpe)
			{
				throw new NcFatalException("An error occurred during the XML(XPath) analysis. ", xpe);
			}
		}

		/// <summary>
		/// Cache機能をチェックする。
		/// Cache機能をオンにすると、読み込まれたノードがクラス内部に保管されるので、二回目以降の読み込みが高速化されています。
		/// Cache機能はメモリを消費します。オンの状態で大量のデータを読み込むとメモリを消費して途中でアウトオブメモリのリスクがあります。
		/// Cache機能はマスター(Live)運用に関して、開始時(起動候に運用が開始されるまで)に一度解放することで、解消できます。
		/// </summary>
		public bool CacheMode
		{
			get
			{
				return isCacheMode;
			}
			set
			{
				if (value == true)
				{
                    if (isCacheMode == false)
					{
						// Only a real change of state does anything. Turning caching on discards
						// old dictionaries and creates empty ones, and turning it off discards
						// them. Setting the same value again keeps what is cached.
						isCacheMode = true;
						ClearCache();
						InitCache();
					}
				}
				else
				{
					if (isCacheMode == true)
					{
						isCacheMode = false;
						ClearCache();
					}
                }
            }
		}


		/// <summary>
		/// 各XMLファイルの値　Keyは属性名
		/// </summary>
		/// <param name="path">パスで指定したノード</param>
		/// <returns></returns>
		public Dictionary<string, string> GatValueDic(string path, string file)
		{
			Dictionary<string, string> nodeDic = new Dictionary<string, string>();
			MethodBase methodBase = MethodBase.GetCurrentMethod();
			//今操作するファイルの対象Node＋値取得
			try
			{
				// The lambda parameter is an XmlFileObject, so its Equals(string) override
				// compares paths ignoring case. The lookup uses path, and a miss gives -1, which
				// makes the indexer below throw.
				int fileIndexFlg = xmlFileList.FindIndex(fileName => fileName.Equals(path));
				// Iterating an XmlDocument visits its top-level nodes. For a root
				// <Config><A>1</A><B><x/></B></Config> the result is {A: "1", B: "<x />"}.
				foreach (XmlNode node in xmlDocList[fileIndexFlg])
				{
					if (node.ChildNodes.Count > 0)
					{
						foreach (XmlNode child in node.ChildNodes)
						{
							// A repeated child name makes Add throw; like any other failure it is
							// caught and reported as IOException.
							nodeDic.Add(child.Name, child.InnerXml);
						}
					}
				}
			}
			catch (Exception e)
			{
				NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLから値の辞書を取得する処理が失敗しました。", path);
				throw new IOException("Failed to acquire the dictionary with values from XML. ", e);
			}
			return nodeDic;
		}

		/// <summary>
		/// 指定したキー値からSettingファイル内の属性リスト取得する。
		/// </summary>
		/// <param name="path">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <returns></returns>
		public string[] GetAttributes(string path)
		{
			try
			{
				// Reads from the first node found, which may come from the cache.
				XmlNode resultNode = this.SelectSingleNode(path);

				if (resultNode == null)
					return null;

				// An element without attributes gives null rather than an empty array.
				if (resultNode.Attributes.Count <= 0)
					return null;

				string[] ret = new string[resultNode.Attributes.Count];
				int index = 0;
				foreach (XmlNode attx in resultNode.Attributes)
				{
					ret[index++] = attx.Name;
				}

				return ret;
			}
			catch (XPathException xpe)
			{
				throw new NcFatalException("An error occurred during the XML(XPath) analysis. ", xpe);
			}
		}
		#endregion ---------- Public Method ----------
		
		#region Other Method

		/// <summary>
		/// Xpath書式文字列(XPathの!は/に置き換えられる)を正しいXPathへ変換します。
		/// 例えば(language!@MemberID:100110)が(language[@MemberID=’100110’])に変換されます。
		/// </summary>
		/// <param name="p">変換したいXpath書式文字列</param>
		/// <returns>変換されたXPath</returns>
		private string MakeXPath(string p)
		{
			// Paths starting with "/" are treated as real XPath and returned unchanged.
			if (p.StartsWith("/"))
				return p;

			StringBuilder xpath = new StringBuilder(p.Length + 10);
			// Empty segments are removed, so "a!!b" is treated as "a!b".
			string [] nodeNames = p.Split(new char[] { '!' } ,StringSplitOptions.RemoveEmptyEntries);

			foreach (string n in nodeNames)
			{
				if (n.StartsWith("@"))
				{
					if (n.IndexOf(":") >= 0)
					{
						// A segment "@MemberID:100110" splits into ["@MemberID", "100110"] and
						// becomes "[@MemberID='100110']". Text after a second colon is dropped.
						string[] args = n.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
						xpath.Append("[");
						xpath.Append(args[0]);
						xpath.Append("=");
						xpath.Append("'");
						xpath.Append(args[1]);
						xpath.Append("'");
						xpath.Append("]");
					}
					else
					{
						// Without a colon, "@name" is appended as "/@name" to select the attribute
						// itself.
						xpath.Append("/");
						xpath.Append(n);
					}
				}
				else
				{
					// Every step is prefixed with "/", so even a one-segment path "Root" becomes
					// the absolute "/Root".
					xpath.Append("/");
					xpath.Append(n);
				}
			}

			return xpath.ToString();
		}


		/// <summary>
		/// clear cache.
		/// </summary>
		private void ClearCache()
		{
			// Empties and drops both dictionaries under lockCache; CacheMode calls this only
			// together with a change of isCacheMode.
			lock (lockCache)
			{
				if (cacheNode != null)
				{
					cacheNode.Clear();
					cacheNode = null;
				}

				if (cacheNodeList != null)
				{
					cacheNodeList.Clear();
					cacheNodeList = null;
				}
            }
		}

		/// <summary>
		/// create cache.
		/// </summary>
		private void InitCache()
		{
			lock (lockCache)
			{
				cacheNode = new Dictionary<string, XmlNode>();
				cacheNodeList = new Dictionary<string, XmlNodeList>();
            }
		}

		/// <summary>
		/// Does node cache exists key?
		/// </summary>
		private bool ContainsKeyInNodeCahce(string key)
		{
			// Checked first because the dictionaries are null whenever caching is off.
			if (isCacheMode == false)
				return false;

			return cacheNode.ContainsKey(key);
		}

		/// <summary>
		/// Does nodelist cache exists key?
		/// </summary>
		private bool ContainsKeyInNodeListCahce(string key)
		{
			if (isCacheMode == false)
				return false;

			return cacheNodeList.ContainsKey(key);
		}

		/// <summary>
		/// Add node to cache.
		/// </summary>
		private XmlNode AddNodeCahce(string key, XmlNode node)
		{
			if (isCacheMode == false)
				return node;

			// Add would throw on an existing key. SelectSingleNode calls this only after the
			// Contains check failed for the same key.
			cacheNode.Add(key, node);

			return node;
		}

		/// <summary>
		/// Add nodelist to cache.
		/// </summary>
		private XmlNodeList AddNodeListCahce(string key, XmlNodeList nodeList)
		{
			if (isCacheMode == false)
				return nodeList;

			cacheNodeList.Add(key, nodeList);

			return nodeList;
        }

		/// <summary>
		/// get node from cache.
		/// </summary>
		private XmlNode GetNodeInCahce(string key)
		{
			if (isCacheMode == false)
				return null;

			// The trace message is built only when that log kind is enabled.
			if (NcUtilLogger.Valid(LogKind.NcTrace))
				NcUtilLogger.TraceL1(null, "XmlConfigFile: Hit in chache ({0}).", key);

			// Callers check the key first, so the indexer finds it. Stored values are never null
			// because only found nodes are added.
			return cacheNode[key];
		}

		/// <summary>
		/// get nodelist from cache.
		/// </summary>
		private XmlNodeList GetNodeListInCahce(string key)
		{
			if (isCacheMode == false)
				return null;

			if (NcUtilLogger.Valid(LogKind.NcTrace))
				NcUtilLogger.TraceL1(null, "XmlConfigFile: Hit in chache ({0}).", key);

			// As in GetNodeInCahce, the key was checked by the caller before this lookup.
			return cacheNodeList[key];
		}

		#endregion ---------- Other Method ----------

		/// <summary>
		/// 各XMLドキュメントのリストを返却する。
		/// </summary>
		public List<XmlDocument> GetXmlDocumentList()
		{
			// Returns the internal list itself. The caller sees later additions and removals, and
			// any change it makes alters the search order of the select methods.
			return this.xmlDocList;
		}
        
		/// <summary>
		/// 各XMLファイルの名前をリストを返却する。
		/// </summary>
		public List<string> GetXmlFileList()
		{
			// Builds a new list of paths in search order; changing it does not affect this
			// instance.
			List<string> ret = new List<string>(this.xmlFileList.Count);
			foreach (XmlFileObject o in xmlFileList)
			{
				ret.Add(o.FilePath);
			}

			return ret;
		}

		#region XML File Management Method

		/// <summary>
		/// XMLファイルを追加する
		/// </summary>
		/// <param name="file">追加したいファイル名</param>
		public void AddXmlFile(string file)
		{
			// Appended files are searched after those already loaded.
			this.AddXmlFileObject(file, null, false);
		}

		/// <summary>
		/// XMLファイルを追加する
		/// </summary>
		/// <param name="file">追加したいファイル名</param>
		/// <param name="stm">追加したいストリーム</param>
		public void AddXmlFile(string file, Stream stm)
		{
			this.AddXmlFileObject(file, stm, false);
		}

		/// <summary>
		/// XMLファイルを列の先頭に追加する
		/// </summary>
		/// <param name="file">追加したいファイル名</param>
		public void PrependXmlFile(string file)
		{
			// Prepended files are searched first, so their nodes hide matching nodes in files
			// added earlier.
			this.AddXmlFileObject(file, null, true);
		}

		/// <summary>
		/// XMLファイルを列の先頭に追加する
		/// </summary>
		/// <param name="file">追加したいファイル名</param>
		/// <param name="stm">追加したいストリーム</param>
		public void PrependXmlFile(string file, Stream stm)
		{
			this.AddXmlFileObject(file, stm, true);
		}



		/// <summary>
		/// XMLファイルを追加する
		/// </summary>
		/// <param name="file">追加したいファイル名</param>
		/// <param name="stm">追加したいストリーム</param>
		/// <param name="isPrepend">列の先頭に追加するかどうか</param>
		private void AddXmlFileObject(string file, Stream stm, bool isPrepend)
		{
			// The existence check runs even when a stream is supplied, so the path must name a
			// real file in every case.
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			// ファイルが存在しない場合は例外
			if ( !FileUtil.ExistFile(file) )
				throw new FileNotFoundException(string.Format("Unable to find the specified XML setting file{0}.", file));

			// 既に追加されていたら追加しない
			foreach (XmlFileObject o in xmlFileList)
			{
				// A file that CompareFileName reports as already present is only logged and
				// skipped; the existing entry keeps its position.
				if ( FileUtil.CompareFileName( o.FilePath, file ) )
				{
					NcUtilLogger.Warning(methodBase, "既に読み込み済みのファイルをＸＭＬ参照に追加しようとしている：{0}", file);
					return;
				}
			}

			try
			{
				NcUtilLogger.Information(methodBase, "XmlConfig: XML File Load \"{0}\".", file);
				// The document is parsed before the lock is taken, so a parse failure leaves both
				// lists untouched. XmlException from malformed XML is not among the caught types
				// and reaches the caller unchanged.
				XmlDocument xdoc = new XmlDocument();
				if (stm == null)
					xdoc.Load(file);
				else
					xdoc.Load(stm);

				lock (lockList)
				{
					// Both lists change together under lockList so each file entry stays at the
					// same index as its document. The release, save and write methods depend on
					// this.
					if (isPrepend)
					{
						this.xmlFileList.Insert(0, new XmlFileObject(file, stm));
						this.xmlDocList.Insert(0, xdoc);
					}
					else
					{
						this.xmlFileList.Add(new XmlFileObject(file, stm));
						this.xmlDocList.Add(xdoc);
					}
				}
			}
			catch (PathTooLongException pexc)
			{
				// Path and access errors are rewrapped as IOException, with the original as inner
				// exception.
				throw new IOException("Failed to read the XML file. ", pexc);
			}
			catch (DirectoryNotFoundException dexc)
			{
				throw new IOException("Failed to read the XML file. ", dexc);
			}
			catch (UnauthorizedAccessException uexc)
			{
				throw new IOException("XFailed to read the XML file. ", uexc);
			}
			catch (NotSupportedException nexc)
			{
				throw new IOException("Failed to read the XML file. ", nexc);
			}
			catch (System.Security.SecurityException sexc)
			{
				throw new IOException("Failed to read the XML file. ", sexc);
			}
		}

		/// <summary>
		/// 指定したXMLファイルを解放する
		/// </summary>
		/// <param name="file">解放したいファイル名</param>
		public void ReleaseXmlFile(string file)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();
			int indexFile = -1;

			// The search runs outside the lock. The first entry CompareFileName matches is
			// removed, and an unknown file is ignored.
			for (int i = 0; i < xmlFileList.Count; i++)
			{
				if (FileUtil.CompareFileName( xmlFileList[i].FilePath, file ) )
				{
					indexFile = i;
					break;
				}
			}

			if (indexFile < 0)
				return;

			lock (lockList)
			{
				NcUtilLogger.Information(methodBase, "XmlConfigFile: {0}({1}) の解放", file, indexFile);
				// Document and file entry are removed at the same index to keep the lists aligned,
				// and a stream handed over at load time is closed.
				xmlDocList.RemoveAt(indexFile);
				if (xmlFileList[indexFile].FileStream != null)
					xmlFileList[indexFile].FileStream.Close();
				xmlFileList.RemoveAt(indexFile);
			}
		}

		/// <summary>
		/// 全てのXMLファイルを解放する
		/// </summary>
		public void ReleaseAllFile()
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			lock (lockList)
			{
				// xmlDocList's count is used to index xmlFileList, which relies on both lists
				// having equal length.
				int length = xmlDocList.Count;
				for (int i = 0; i < length; i++)
				{
					if (xmlFileList[i].FileStream != null)
					{
						xmlFileList[i].FileStream.Close();
						xmlFileList[i].FileStream = null;
					}
					else
					{
						xmlFileList[i].FilePath = null;
					}
					NcUtilLogger.Information(methodBase, "XmlConfigFile: {0}({1}) の解放", xmlFileList[i].FilePath, i);
				}
				xmlFileList.Clear();
				xmlDocList.Clear();
			}
		}
		#endregion

		#region DeskClearSetting Method

		/// <summary>
		/// 指定パスに属性値を書き込む
		/// </summary>
		/// <param name="file">XMLのファイル名</param>
		/// <param name="path">ノードのパス</param>
		/// <param name="value">変更後の値</param>
		/// <param name="flush">オブジェクト上の更新をファイルに書き出すかどうか</param>
		public bool WriteAttribute(string file, string path, string value, bool flush)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			try
			{
				// The file must match a loaded entry, ignoring case. Otherwise the index is -1 and
				// the resulting exception is wrapped in IOException.
				int fileIndexFlg = xmlFileList.FindIndex(fileName => fileName.Equals(file));

				XmlDocument xdoc = this.xmlDocList[fileIndexFlg];
				// path goes straight to CreatNode as standard XPath, without the '!' conversion.
				// CreatNode returns an existing node or one built for it.
				XmlNode node = this.CreatNode(xdoc, path);
				if (node == null)
					return false;

				// For an attribute path such as "Root/Item/@name", this sets the attribute's
				// value.
				node.Value = value;

				// Without flush the change stays in memory, where the read methods already see it;
				// SaveSettings can write it later.
				if (flush)
					xdoc.Save(file);
			}
			catch (Exception e)
			{
				NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLを更新が失敗しました。", file);
				throw new IOException("Failed to write the XML file. ", e);
			}

			return true;
		}

		/// <summary>
		/// 指定パスに値を書き込む
		/// </summary>
		/// <param name="file">XMLのファイル名</param>
		/// <param name="path">ノードのパス</param>
		/// <param name="value">変更後の値</param>
		/// <param name="flush">オブジェクト上の更新をファイルに書き出すかどうか</param>
		public bool WriteValue(string file, string path, string value, bool flush)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			try
			{
				int fileIndexFlg = xmlFileList.FindIndex(fileName => fileName.Equals(file));

				XmlDocument xdoc = this.xmlDocList[fileIndexFlg];
				XmlNode node = this.CreatNode(xdoc, path);
				if (node == null)
					return false;

				// InnerText replaces all children of the node with a single text node holding
				// value.
				node.InnerText = value;

				if (flush)
					xdoc.Save(file);
			}
			catch (Exception e)
			{
				NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLを更新が失敗しました。", file);
				throw new IOException("Failed to write the XML file. ", e);
			}

			return true;
		}
		
		/// <summary>
		/// XMLファイルを保存する
		/// </summary>
		/// <param name="file">保存したいファイル名</param>
		public void SaveSettings(string file)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLを更新します。", file);

			try
			{
				int fileIndexFlg = xmlFileList.FindIndex(fileName => fileName.Equals(file));

				// Saves to the given path, which is also the path used to find the document.
				this.xmlDocList[fileIndexFlg].Save(file);
			}
			catch (Exception e)
			{
				NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLを更新が失敗しました。", file);
				throw new IOException("Failed to write the XML file. ", e);
			}

			NcUtilLogger.Debug(methodBase, "ファイル名={0}のXMLを更新が成功しました。", file);
		}
		#endregion

		#region Privete Method

		/// <summary>
		/// Returns the single node the XPath selects, and null when it selects several. When it
		/// selects none, the path is built one segment at a time from the document, each step
		/// handled by QueryCreateNode.
		/// </summary>
		private XmlNode CreatNode(XmlDocument xmlDoc, string path)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			NcUtilLogger.Debug(methodBase, "{0}のノードを作成します。", path);

			XmlNode parentNode = xmlDoc;
			XmlNodeList xmlNodes = xmlDoc.SelectNodes(path);

			if (xmlNodes.Count == 1)
				return xmlNodes.Item(0);

			if (xmlNodes.Count == 0)
			{
				bool isAttrFlg = false;
				int startIndex = -1;

				// Segments are split on '/' except inside double quotes, so [@dir="a/b"] stays
				// whole. "Root/Item/@name" yields "Root", "Item" and "@name".
				for (int i = 0; i < path.Length; i++)
				{
					if (isAttrFlg == false)
					{
						if (path[i] == '/' || path[i] == '\0' || i == path.Length - 1)
						{
							if (startIndex != -1)
							{
								// At the final character the end moves one past it so the last
								// segment keeps its last letter.
								if (i == path.Length - 1)
									i++;
								parentNode = QueryCreateNode(xmlDoc, parentNode, path.Substring(startIndex, i - startIndex));
								startIndex = -1;
								continue;
							}
						}
					}

					if (path[i] == '"')
						isAttrFlg = !isAttrFlg;
					else if (startIndex == -1)
						startIndex = i;
				}
				// A segment still open when the scan ends is processed here.
				if (startIndex != -1)
					parentNode = QueryCreateNode(xmlDoc, parentNode, path.Substring(startIndex));
			}
			else
			{
				NcUtilLogger.Error(methodBase, "{0}のパスが複数存在するため新規ノードが作成できません。", path);
				return null;
			}

			return parentNode;
		}

		private XmlNode QueryCreateNode(XmlDocument xmlDoc, XmlNode node, string path)
		{
			MethodBase methodBase = MethodBase.GetCurrentMethod();

			NcUtilLogger.Debug(methodBase, "現在の処理対象ノード={0}、XPath={1}", node.Name, path);

			int startIndex = -1;
			int attrIndex = -1;
			int i;
			for (i = 0; i < path.Length; i++)
			{
				if (attrIndex == -1 && startIndex == -1)
				{
					if (path[i] == '@')
						attrIndex = i + 1;
					else
						startIndex = i;
				}
				// The name ends at '[' or at the end of the segment. In the second case i moves
				// past the last character so the substring includes it.
				if (path[i] == '[' || i == path.Length - 1)
					break;
			}
			if (i == path.Length - 1)
				i++;

			if (startIndex != -1)
			{
				// The whole segment, predicate included, is used for the lookup. An existing
				// element without the predicate's attributes is therefore not reused, and a new
				// one with the plain name is appended.
				XmlNodeList nodeList = node.SelectNodes(path);
				if (nodeList.Count == 1)
					return nodeList.Item(0);
				else if (nodeList.Count == 0)
					node = node.AppendChild(xmlDoc.CreateElement(path.Substring(startIndex, i - startIndex)));
				else
				{
					NcUtilLogger.Error(methodBase, "{0}のパスが複数存在するため新規ノードが作成できません。", path);
					return null;
				}
			}
			else if (attrIndex != -1)
			{
				XmlAttributeCollection attrs = node.Attributes;
				// The attribute step returns the attribute node itself, which WriteAttribute then
				// sets.
				node = attrs.GetNamedItem(path.Substring(attrIndex, i - attrIndex));
				if (node == null)
					node = attrs.SetNamedItem(xmlDoc.CreateAttribute(path.Substring(attrIndex, i - attrIndex)));
			}

			int attrName = -1;
			int attrValue = -1;
			// Reads @name="value" pairs from the predicate. The name is the text between '@' and
			// the two characters before the opening quote; the value is the text between the
			// quotes. E.g. [@id="1"] adds id="1". Only double quotes are recognised.
			for (; i < path.Length; i++)
			{
				if (path[i] == '@')
					attrName = i + 1;
				else if (path[i] == '"')
				{
					if (attrValue == -1)
					{
						attrValue = i + 1;
					}
					else
					{
						XmlNode namedItem = node.Attributes.GetNamedItem(path.Substring(attrName, i - attrName));
						if (namedItem == null)
						{
							namedItem = xmlDoc.CreateAttribute(path.Substring(attrName, attrValue - attrName - 2));
							namedItem.Value = path.Substring(attrValue, i - attrValue);
							node.Attributes.SetNamedItem(namedItem);
						}

						attrName = -1;
						attrValue = -1;
					}
				}
				else if (path[i] == ']')
					break;
			}

			return node;
		}
		#endregion

		#region Select Method

		/// <summary>
		/// Xpathから単独のノードを選択します。
		/// </summary>
		/// <param name="path">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <returns>選択されたノード</returns>
		private XmlNode SelectSingleNode(string path)
		{
			// The converted XPath is the cache key, so two spellings of the same path are cached
			// separately.
			string xpath = MakeXPath(path);

			if (ContainsKeyInNodeCahce(xpath))
				return GetNodeInCahce(xpath);
            
			// Documents are searched in list order, and the first hit is cached and returned. A
			// miss is not cached, so the next call searches again.
			foreach (XmlDocument doc in this.xmlDocList)
			{
				XmlNode nd = doc.SelectSingleNode(xpath);
				if (nd != null)
					return AddNodeCahce(xpath, nd);
			}

			return null;
		}
		
		/// <summary>
		/// Xpathから複数のノードを選択します。
		/// 複数のXMLドキュメントを検索して、
		/// 最初のものを返却します。
		/// </summary>
		/// <param name="path">Xpath書式文字列(XPathの!は/に置き換えられる、@AAA:BBBは[AAA='BBB']に置き換えられる</param>
		/// <returns>選択されたノードリスト</returns>
		private XmlNodeList SelectNodes(string path)
		{
			string xpath = MakeXPath(path);

			if (ContainsKeyInNodeListCahce(xpath))
				return GetNodeListInCahce(xpath);
            
			foreach (XmlDocument doc in this.xmlDocList)
			{
				XmlNodeList nodelist = doc.SelectNodes(xpath);
				if (nodelist != null)
				{
					// An empty list counts as no match, so the next document is tried; null is
					// returned when no document matches.
					if ( nodelist.Count > 0 ) 
						return AddNodeListCahce(xpath, nodelist);
				}
			}
            
			return null;
		}

		#endregion


	}
}
