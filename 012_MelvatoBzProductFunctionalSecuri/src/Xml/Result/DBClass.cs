/*
 * Defines two XML result trees for XmlSerializer. RenkeiXml (root GaibuRenkeiResult) holds one
 * Category whose Items each nest detail/GaibuRenkei/Item sub-results, and both item levels can
 * carry information_list entries of number and remark. SecResultXml (root BfSecResult) holds a
 * Common header and any number of Category elements, each with Items whose detail holds one
 * optional block per check kind. Constructors pre-create most child lists and wrappers so builders
 * can append without null checks; the categories' RstFlag is XmlIgnore and stays in memory only,
 * and the header times are kept as DateTime and serialized through string properties.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Result
{
  /// <summary>
        /// 結果XML用外部連携結果区分類
        /// </summary>
        [System.SerializableAttribute()]
        [XmlRootAttribute("GaibuRenkeiResult", IsNullable = false)]
        public class RenkeiXml
        {
            /// <summary>
            /// 設定ファイルで読んだものを格納する所をNewする
            /// </summary>
            public RenkeiXml()
            {
                // Uses the parameterless RenkeiCategoryData constructor, which leaves Item null
                // and id at its default, so a caller must assign the Item list, or a whole new
                // Category, before adding items.
                Category = new RenkeiCategoryData();
            }
            /// <summary>
            /// A single element, unlike SecResultXml's list, so one GaibuRenkeiResult file carries
            /// exactly one category.
            /// </summary>
            [XmlElement("Category")]
            public RenkeiCategoryData Category { get; set; }
        }

        /// <summary>
        /// 結果XML用カテゴリー類
        /// </summary>
        [System.Serializable]
        public class RenkeiCategoryData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RenkeiCategoryData()
            {
            }

            /// <summary>
            /// カテゴリIDからカテゴリを作るコンストラクタ
            /// </summary>
            public RenkeiCategoryData(BzSecCommonDefine.TypeCategory id)
            {
                // Written as the id attribute of the Category element rather than as a child
                // element.
                this.id = id;
                // Only this constructor creates the Item list; the parameterless one leaves it
                // null.
                Item = new List<RenkeiItemData>();
            }

            /// <summary>
            /// IDを取得、格納する出来るプロパティ
            /// </summary>
            [XmlAttribute("id")]
            public BzSecCommonDefine.TypeCategory id { get; set; }

            /// <summary>
            /// 外部連携ItemDataを格納出来るプロパティ
            /// </summary>
            [XmlElement("Item")]
            public List<RenkeiItemData> Item { get; set; }

            /// <summary>
            /// [非公開]中間ファイルにはいらないㇷ゚ロパティ
            /// </summary>
            [XmlIgnore]
            public char RstFlag { get; set; }
        }

        /// <summary>
        /// 結果XML用アイテム類
        /// </summary>
        [System.Serializable]
        public class RenkeiItemData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RenkeiItemData()
            {
                // Created up front so detail.GaibuRenkei.item is usable at once, because
                // RenkeiDetailData and DetailRenkei in turn create their own children.
                detail = new RenkeiDetailData();
                // Starts empty; an empty list writes no information_list elements.
                information_list = new List<GaibuRenkeiInformation>();
            }

            /// <summary>
            /// Written as an item_key child element; like every string member here it is left out
            /// of the XML when null.
            /// </summary>
            public string item_key { get; set; }

            /// <summary>
            /// タイトル名
            /// </summary>
            public string title_name { get; set; }

            /// <summary>
            /// 結果コードをint型で格納してる（中間ファイルに使うだけ）
            /// </summary>
            public int code { get; set; }

            /// <summary>
            /// Plain text members with no XML attributes, written as elements under their property
            /// names.
            /// </summary>
            public string explanation { get; set; }
            public string information { get; set; }

            /// <summary>
            /// ヘルプへのパス
            /// </summary>
            public string help_path { get; set; }

            /// <summary>
            /// 個別アイテムの結果値をシリアライズする際のディテールのプロパティ
            /// </summary>
            public RenkeiDetailData detail { get; set; }

            /// <summary>
            /// XmlElement on a list flattens it, so each entry becomes a sibling information_list
            /// element directly under Item with no wrapper element.
            /// </summary>
            [XmlElement("information_list")]
            public List<GaibuRenkeiInformation> information_list { get; set; }
        }

        /// <summary>
        /// Wrapper that produces the detail/GaibuRenkei nesting inside each RenkeiItemData.
        /// </summary>
        [System.Serializable]
        public class RenkeiDetailData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public RenkeiDetailData()
            {
                // Pre-created so the item list below can be appended to straight away.
                GaibuRenkei = new DetailRenkei();
            }

            public DetailRenkei GaibuRenkei { get; set; }
        }

        /// <summary>
        /// Holds the sub-items of one external-link item, serialized under the GaibuRenkei element.
        /// </summary>
        [System.Serializable]
        public class DetailRenkei
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DetailRenkei()
            {
                item = new List<DetailGaibuRenkeiItem>();
            }

            /// <summary>
            /// Renames the lowercase property and flattens the list, so each entry appears as a
            /// repeated Item element.
            /// </summary>
            [XmlElement("Item")]
            public List<DetailGaibuRenkeiItem> item { get; set; }
        }


        /// <summary>
        /// One sub-result with an int code, text fields and its own information list;
        /// DetailGaibuProgramRenkei reuses this type for its Item elements.
        /// </summary>
        [System.Serializable]
        public class DetailGaibuRenkeiItem
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DetailGaibuRenkeiItem()
            {
                // Starts empty so information entries can be added without a null check.
                information_list = new List<GaibuRenkeiInformation>();
            }

            /// <summary>
            /// 結果コード
            /// </summary>
            public int code { get; set; }


            /// <summary>
            /// アイテムの説明
            /// </summary>
            public string explanation { get; set; }


            /// <summary>
            /// 情報
            /// </summary>
            public string information { get; set; }

            /// <summary>
            /// Flattened like the item-level list, so entries become repeated information_list
            /// elements.
            /// </summary>
            [XmlElement("information_list")]
            public List<GaibuRenkeiInformation> information_list { get; set; }
        }

        /// <summary>
        /// A numbered remark; number is always written because it is a value type (0 when unset),
        /// while remark is omitted when null.
        /// </summary>
        [System.Serializable]
        public class GaibuRenkeiInformation
        {
            /// <summary>
            /// Public parameterless constructor, which XmlSerializer needs in order to create
            /// instances when reading.
            /// </summary>
            public GaibuRenkeiInformation()
            {
            }

            public int number { get; set; }

            public string remark { get; set; }
        }

        /// <summary>
        /// 結果XML格納場所
        /// </summary>
        [System.Serializable]
        [XmlRootAttribute("BfSecResult", IsNullable = false)]
        public class SecResultXml
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SecResultXml()
            {
                // Only the category list is created; the Common field stays null until assigned,
                // and a null Common is left out of the XML.
                CategoryList = new List<SecCategoryData>();
            }

            /// <summary>
            /// 結果タグに関する情報として以下を格納する
            /// 開始時刻
            /// 終了時刻
            /// </summary>
            [XmlElement("Common")]
            public SecResultCommon Common;

            /// <summary>
            /// カテゴリ区分の一覧を格納する
            /// </summary>
            [XmlElement("Category")]
            public List<SecCategoryData> CategoryList { get; set; }
        }
        
        /// <summary>
        /// カテゴリの結果をシリアライズする時に使うクラス
        /// </summary>
        [System.Serializable]
        public class SecCategoryData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SecCategoryData()
            {
            }

            /// <summary>
            /// カテゴリIDから結果タグを作るコンストラクタ
            /// </summary>
            /// <param name="id">タグの属性として与えるID</param>
            public SecCategoryData(BzSecCommonDefine.TypeCategory id)
            {
                // Written as the id attribute of each Category element.
                this.id = id;
                // Only this constructor creates Item; instances made with the parameterless one
                // need Item assigned before items are added.
                Item = new List<SecItemData>();
            }

            /// <summary>
            /// カテゴリの属性
            /// </summary>
            [XmlAttribute("id")]
            public BzSecCommonDefine.TypeCategory id { get; set; }

            /// <summary>
            /// アイテムの結果をリストで格納する場所
            /// </summary>
            [XmlElement("Item")]
            public List<SecItemData> Item { get; set; }

            /// <summary>
            /// [非公開]中間ファイルにはいらないㇷ゚ロパティ
            /// </summary>
            [XmlIgnore]
            public char RstFlag { get; set; }
        }

        /// <summary>
        /// 個別結果値をシリアライズする際に使うディテールの中のアイテムのコードとタイトル名等
        /// </summary>
        [System.Serializable]
        public class SecItemData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public SecItemData()
            {
                // SecDetailData has no constructor, so each of its blocks starts null, and
                // XmlSerializer writes only the blocks that were assigned.
                detail = new SecDetailData();
            }

            /// <summary>
            /// タイトル名
            /// </summary>
            public string title_name { get; set; }

            /// <summary>
            /// アイテムタグのタイトルコード
            /// </summary>
            public string title_code { get; set; }

            /// <summary>
            /// 結果コードをint型で格納してる（中間ファイルに使うだけ）
            /// </summary>
            public int code { get; set; }

            /// <summary>
            /// OK
            /// NG
            /// </summary>
            public string resultcode { get; set; }

            /// <summary>
            /// Text members written as elements under their own names and omitted when null.
            /// </summary>
            public string explanation { get; set; }

            public string information { get; set; }

            public string policy { get; set; }

            /// <summary>
            /// 個別アイテムの結果値をシリアライズする際のディテールのプロパティ
            /// </summary>
            public SecDetailData detail { get; set; }
        }

        /// <summary>
        /// 個別結果値ディテールをシリアライズする際に使うプロパティの数々
        /// </summary>
        [System.Serializable]
        public class SecDetailData
        {
            /// <summary>
            /// パスワードポリシー格納
            /// </summary>
            public DetailPassword Password { get; set; }

            /// <summary>
            /// WSUS格納
            /// </summary>
            public DetailWsus Wsus { get; set; }

            /// <summary>
            /// 共有フォルダアイテム格納プロパティ
            /// </summary>
            public DetailShareFolder ShareFolder { get; set; }

            /// <summary>
            /// Officeアイテム格納
            /// </summary>
            public DetailOfficeXP OfficeXP { get; set; }

            /// <summary>
            /// 禁止アプリケーションアイテム格納
            /// </summary>
            public DetailProhibitApplication ProhibitApplication { get; set; }

            /// <summary>
            /// 必須アプリケーションアイテム格納
            /// </summary>
            public DetailRequiredApplication RequiredApplication { get; set; }

            /// <summary>
            /// WEBブラウザアイテム格納
            /// </summary>
            public DetailWebBrowser WebBrowser { get; set; }

            /// <summary>
            /// メーラー格納
            /// </summary>
            public DetailMailerSetting MailSoft { get; set; }

            /// <summary>
            /// 外部連携アイテム格納
            /// </summary>
            public DetailGaibuProgramRenkei GaibuRenkei { get; set; }

            /// <summary>
            /// Eラーニングアイテム格納
            /// </summary>
            public DetailElearning Elearning { get; set; }
        }

        /// <summary>
        /// 結果タグ（結果値XMLにおけるヘッダー部）
        /// </summary>
        [System.Serializable]
        public class SecResultCommon
        {
            /// <summary>
            /// 処理開始時刻
            /// </summary>
            [XmlIgnore]
            public System.DateTime StartTime;
            /// <summary>
            /// 処理終了時刻
            /// </summary>
            [XmlIgnore]
            public System.DateTime ExecTime;

            /// <summary>
            /// 合計結果値
            /// </summary>
            public int TotalResult;

            /// <summary>
            /// タグの属性の開始時刻
            /// </summary>
            [XmlElement("StartTime")]
            public string StartTimeString
            {
                // Runs on serialization and converts the XmlIgnore'd StartTime on every access, so
                // the XML follows the current field value; an unset field converts
                // DateTime.MinValue.
                get
                {
                    return Melvato.BzProduct.Common.ServerIFUtil.ConvertDateTimeToString(StartTime);
                }

                set
                {
                    // Runs on deserialization and refills StartTime from the element text; the
                    // string itself is never stored, so a round trip depends on ServerIFUtil
                    // parsing the form it produces.
                    StartTime = Melvato.BzProduct.Common.ServerIFUtil.ConvertStringToDateTime(value);
                }
            }

            /// <summary>
            /// タグの属性の終了時刻
            /// </summary>
            [XmlElement("ExecTime")]
            public string ExecTimeString
            {
                get
                {
                    // Same conversion as StartTimeString, applied to the ExecTime field.
                    return Melvato.BzProduct.Common.ServerIFUtil.ConvertDateTimeToString(ExecTime);
                }

                set
                {
                    // Parses ExecTime back from the element text when reading.
                    ExecTime = Melvato.BzProduct.Common.ServerIFUtil.ConvertStringToDateTime(value);
                }
            }

            /// <summary>
            /// 結果フラグ
            /// </summary>
            public string RstFlag { get; set; }

            /// <summary>
            /// インベントリで取得したポリシー情報IDを格納
            /// </summary>
            [XmlElement("PolicyInfoID")]
            public int PolicyInfoID { get; set; }

            /// <summary>
            /// Uses the same element name as in CommonInventry; omitted when null, as is
            /// AgentVersion below.
            /// </summary>
            [XmlElement("PolicyVersion")]
            public string PolicyVersion { get; set; }

            [XmlElement("AgentVersion")]
            public string AgentVersion { get; set; }

            /// <summary>
            /// オフラインかどうか
            /// </summary>
            [XmlElement("OfflineFlag")]
            public bool OfflineFlag { get; set; }

        }
    }
