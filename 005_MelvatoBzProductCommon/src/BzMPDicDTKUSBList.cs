/*
 * Holds one row of the prohibited-device table as a serializable BzBaseData object. A row has an
 * identity (vendor ID, product ID and serial string), a device-check mode that picks which
 * identity parts count, control and level values, and flags. Both constructors set every property.
 * The parameterless one does this through InitializeData, which ClearInData reuses, so a cleared
 * object returns to the same defaults. getPolicyKeys lists one string key constant per policy
 * value. isMatchDevice tests a seen device against this row, and isMatchValue tests another row
 * against this one; both pick the fields to compare from this row's USBDeviceCheck.
 */
namespace Melvato.BzProduct.Common {
    /// <summary>
    /// 禁止デバイステーブル BzMPDicDTKUSBList格納クラス
    /// </summary>
    [global::System.Serializable]
    public class BzMPDicDTKUSBList : BzBaseData {
        /// <summary>ポリシー情報キー名称</summary>
        public const string Code = "Code";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBName = "szUSBNameV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBDeviceName = "szUSBDeviceNameV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBVenderID = "iUSBVenderIDV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBProductID = "iUSBProductIDV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBSerialNo = "szUSBSerialNoV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBDeviceCheck = "iUSBDeviceCheckV14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBControl = "iUSBControl";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum1 = "iUSBNum1V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum2 = "iUSBNum2V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum3 = "iUSBNum3V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum4V14 = "iUSBNum4V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum5V14 = "iUSBNum5V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBNum6V14 = "iUSBNum6V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBChr1 = "iUSBChr1V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBChr2 = "iUSBChr2V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBChr3V14 = "szUSBChr3V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBChr4V14 = "szUSBChr4V14";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBExpirationDate = "iUSBExpirationDate";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBExpirationDateOffline = "iUSBExpirationDateOffline";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBDeviceKind = "iUSBDeviceKind";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBDeviceDetailKind = "iUSBDeviceDetailKind";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_USBMtpPtp = "iUSBMtpPtp";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Valid = "Valid";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Visible = "Visible";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicDTKUSBList() {
            // Delegates to InitializeData so that a new object and one reset through ClearInData
            // start from identical defaults.
            this.InitializeData();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void InitializeData() {
            // Every property is assigned here, so a reset leaves nothing from earlier data;
            // strings start as string.Empty rather than null, and in the == comparisons of the
            // match methods an empty stored value matches only another empty string, not null.
            this.CODE = 0;                      // 番号
            this.USBName = string.Empty;        // USBデバイス名称登録
            this.USBDeviceName = string.Empty;  // USBデバイス名称取得
            this.USBVenderID = 0;               // ベンダー名取得
            this.USBProductID = 0;              // 製品名取得
            this.USBSerialNo = string.Empty;    // USB-ID取得
            // The default mode is MatchSerial (3), so a fresh row compares vendor ID and serial
            // and ignores the product ID; once vendor 100 and serial "X" are set, a device (100,
            // 999, "X") matches.
            this.USBDeviceCheck = (int)UsbDeviceCheck.MatchSerial;          // デバイス照合キー
            this.USBControl = 0;                // 制限方法
            // The three level values are only stored and reset; nothing in this class reads them.
            this.USBNum1 = 0;                   // 書き込み危険レベル値（機密情報） またシグネチャでありドライブ文字
            this.USBNum2 = 0;                   // 読み取り危険レベル値（内部情報） またシグネチャでありドライブ種別
            this.USBNum3 = 0;                   // 書き込み危険レベル値（機密情報＋内部情報）
            this.USBChr1 = string.Empty;        // 解除認証ID
            this.USBChr2 = string.Empty;        // USBデバイス名 スキャンログにのみ記録される
            this.USBExpirationDate = 0;         // 使用可能期間
            this.USBExpirationDateOffline = 0;  // 期限切れ猶予日数
            // 0 is UsbDeviceKind.Usb, so a fresh row is typed as a USB storage device.
            this.USBDeviceKind = 0;             // デバイス種別
            this.USBDetailKind = 0;             // デバイス詳細種別
            this.USBNum4 = 0;                   // USBシグネチャテストサイズ(4/16/32/64 KB)(V14新規登録)
            this.USBNum5 = 0;                   // USBアクセス制御情報(V14新規登録)
            this.USBNum6 = 0;                   // 転送速度の制御値(V14新規登録)
            this.USBChr3 = string.Empty;        // シグネチャキー値(V14新規登録)
            this.USBChr4 = string.Empty;        // PolicyJSON文字列を入れるV14フィールド
            // isMatchValue requires this flag to be equal on both rows, so two rows differing only
            // here do not match.
            this.USBMtpPtp = false;
            // Neither match method reads VALID or VISIBLE, so a row marked invalid or hidden still
            // matches in isMatchDevice.
            this.VALID = true;                  // 有効/無効
            this.VISIBLE = true;                // 表示/非表示
            // AutoRegist has no key in getPolicyKeys and no parameter in the full constructor, so
            // it stays false unless set through the property.
            this.AutoRegist = false;            // 自動登録
        }

        /// <summary>
        /// コンストラクタ
        /// 全て指定する
        /// </summary>
        public BzMPDicDTKUSBList(
                int code,
                string name,
                string deviceName,
                int venderID,
                int productID,
                string serialNo,
                int deviceCheck,
                int control,
                int num1,
                int num2,
                int num3,
                int num4,
                int num5,
                int num6,
                string chr1,
                string chr2,
                string chr3,
                string chr4,
                int expirationDate,
                int expirationDateOffline,
                int deviceKind,
                int detailKind,
                bool mtpPtp,
                bool valid,
                bool visible)
        {
            // Every value is stored as given with no range or null check. A null string stays
            // null, unlike the empty strings InitializeData sets. USBDeviceCheck may hold a value
            // outside UsbDeviceCheck, and then both match methods return false.
            this.CODE = code;                           // 番号
            this.USBName = name;                        // USBデバイス名称登録
            this.USBDeviceName = deviceName;            // USBデバイス名称取得
            this.USBVenderID = venderID;                //（IDVENDOR：SMEXW.exeがWindowsコントロールから取得したベンダーID）
            this.USBProductID = productID;              //（IDPRODUCT：SMEXW.exeがWindowsコントロールから取得したプロダクトID）
            this.USBSerialNo = serialNo;                // USB-ID取得
            this.USBDeviceCheck = deviceCheck;
            this.USBControl = control;                  // 制限方法
            this.USBNum1 = num1;                        // 書き込み危険レベル値（機密情報） またシグネチャでありドライブ文字
            this.USBNum2 = num2;                        // 読み取り危険レベル値（内部情報） またシグネチャでありドライブ種別
            this.USBNum3 = num3;                        // 書き込み危険レベル値（機密情報＋内部情報）
            this.USBNum4 = num4;                        // USBシグネチャテストサイズ(4/16/32/64 KB)(V14新規登録)
            this.USBNum5 = num5;                        // USBアクセス制御情報(V14新規登録)
            this.USBNum6 = num6;                        // 転送速度の制御値(V14新規登録)
            this.USBChr1 = chr1;                        // 解除認証ID 例 サポートに問い合わせた際、サポートから連絡される認証ID 
            this.USBChr2 = chr2;                        // USBデバイス名 スキャンログにのみ記録される
            this.USBChr3 = chr3;                        // シグネチャキー値(V14新規登録)
            this.USBChr4 = chr4;                        // PolicyJSON文字列を入れるV14フィールド
            this.USBExpirationDate = expirationDate;    // 使用可能期間
            this.USBExpirationDateOffline = expirationDateOffline;  // 期限切れ猶予日数
            this.USBDeviceKind = deviceKind;            // デバイス種別
            this.USBDetailKind = detailKind;            // デバイス詳細種別
            this.USBMtpPtp = mtpPtp;
            this.VALID = valid;                         // 有効/無効
            this.VISIBLE = visible;                     // 表示/非表示
            // AutoRegist is forced to false whatever the arguments are, since the constructor has
            // no parameter for it.
            this.AutoRegist = false;                     // 自動登録
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicDTKUSBList() {
            // 特になし
        }

        // クラス変数
        /// <summary>
        /// マスタデータ番号
        /// </summary>
        public int CODE { get; set; }

        /// <summary>
        /// USBデバイス名称登録
        /// </summary>
        public string USBName { get; set; }

        /// <summary>
        /// USBデバイス名称取得
        /// </summary>
        public string USBDeviceName { get; set; }

        /// <summary>
        /// ベンダー名取得
        /// </summary>
        public int USBVenderID { get; set; }

        /// <summary>
        /// 製品名取得
        /// </summary>
        public int USBProductID { get; set; }

        /// <summary>
        /// USB-ID取得
        /// </summary>
        public string USBSerialNo { get; set; }

        /// <summary>
        /// デバイス照合キー
        /// </summary>
        public int USBDeviceCheck { get; set; }

        /// <summary>
        /// 制限方法
        /// </summary>
        public int USBControl { get; set; }

        /// <summary>
        /// 書き込み危険レベル値 (機密情報) またシグネチャでありドライブ文字
        /// </summary>
        public int USBNum1 { get; set; }

        /// <summary>
        /// 読み取り危険レベル値(内部情報) またシグネチャでありドライブ種別
        /// </summary>
        public int USBNum2 { get; set; }

        /// <summary>
        /// 書き込み危険レベル値(機密情報 ＋ 内部情報)
        /// </summary>
        public int USBNum3 { get; set; }

        /// <summary>
        /// Set from num4 by the full constructor and reset to 0 by InitializeData; neither match
        /// method reads it.
        /// </summary>
        public int USBNum4 { get; set; }

        /// <summary>
        /// Like USBNum4, it is only stored and reset here and takes no part in matching.
        /// </summary>
        public int USBNum5 { get; set; }

        /// <summary>
        /// Only stored and reset here; neither match method compares it.
        /// </summary>
        public int USBNum6 { get; set; }

        /// <summary>
        /// 解除認証ID
        /// </summary>
        public string USBChr1 { get; set; }

        /// <summary>
        /// USBデバイス名 スキャンログにのみ記録される
        /// </summary>
        public string USBChr2 { get; set; }

        /// <summary>
        /// Stored from chr3 and reset to an empty string; neither match method compares it.
        /// </summary>
        public string USBChr3 { get; set; }

        /// <summary>
        /// Stored from chr4 and reset to an empty string; like the other Chr values it plays no
        /// part in matching.
        /// </summary>
        public string USBChr4 { get; set; }

        /// <summary>
        /// 使用可能期間
        /// </summary>
        public int USBExpirationDate { get; set; }

        /// <summary>
        /// 期限切れ猶予日数
        /// </summary>
        // 使用可能期間が指定されていた場合のみ意味を持つ
        public int USBExpirationDateOffline { get; set; }

        /// <summary>
        /// デバイス種別
        /// </summary>
        public int USBDeviceKind { get; set; }

        /// <summary>
        /// デバイス詳細種別
        /// </summary>
        // 記録用の値
        public int USBDetailKind { get; set; }

        /// <summary>
        /// MTP/PTP設定
        /// </summary>
        // false は MTPも使用可能
        // true はMTPは使用不可
        public bool USBMtpPtp { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool VALID { get; set; }

        /// <summary>
        /// 表示フラグ
        /// </summary>
        public bool VISIBLE { get; set; }

        /// <summary>
        /// 自動登録フラグ
        /// </summary>
        public bool AutoRegist { get; set; }

        /// <summary>
        /// ポリシー情報キー名称を取得する
        /// </summary>
        /// <returns></returns>
        public static string[] getPolicyKeys() {

            // Lists all 25 key constants declared in this class, in an order that does not follow
            // property order, so callers must not rely on an index lining up with a property;
            // AutoRegist has no key.
            string[] names = { Code,
                               Key_USBChr1, Key_USBChr2,
                               Key_USBControl, Key_USBDeviceCheck,
                               Key_USBDeviceDetailKind, Key_USBDeviceKind,
                               Key_USBExpirationDate, Key_USBExpirationDateOffline,
                               Key_USBMtpPtp,
                               Key_USBNum1, Key_USBNum2, Key_USBNum3,
                               Key_USBNum4V14, Key_USBNum5V14, Key_USBNum6V14,
                               Key_USBProductID, Key_USBVenderID,
                               Key_USBChr3V14, Key_USBChr4V14,
                               Key_USBDeviceName, Key_USBName, Key_USBSerialNo,
                               Valid, Visible };

            // The array initializer builds a new array on every call, so a caller that changes the
            // returned array does not alter what later calls return.
            return names;
        }

        /// <summary>
        /// デバイス照合を行い、一致チェックを行った結果を返す
        /// </summary>
        /// <param name="venderId"></param>
        /// <param name="productId"></param>
        /// <param name="serialNo"></param>
        /// <returns>true ... 一致 / false ... 不一致</returns>
        public bool isMatchDevice(int venderId, int productId, string serialNo) {

            // デバイス照合キー={0:デバイス照合しない, 1:ベンダーID+プロダクトID+シリアル番号, 2:ベンダーID+プロダクトID, 3:ベンダーID+シリアル番号}

            // 完全一致
            if (this.USBDeviceCheck == (int) UsbDeviceCheck.MatchFull) {
                // Full mode (1) needs all three identity parts equal; the serial uses string ==,
                // an ordinal, case-sensitive comparison, so "abc" and "ABC" differ.
                if (this.USBVenderID == venderId &&
                    this.USBProductID == productId &&
                    this.USBSerialNo == serialNo
                    ) {
                    return true;
                }
            }
            // ベンダー、シリアル一致
            else if (this.USBDeviceCheck == (int) UsbDeviceCheck.MatchSerial) {
                // Serial mode (3) skips the product ID: stored (100, 200, "X") matches a device
                // (100, 999, "X") here but would not in full mode.
                if (this.USBVenderID == venderId &&
                    this.USBSerialNo == serialNo
                    ) {
                    return true;
                }
            }
            // ベンダー、プロダクト一致
            else if (this.USBDeviceCheck == (int) UsbDeviceCheck.MatchProduct) {
                // Product mode (2) skips the serial, so every unit with the same vendor and
                // product matches, whatever its serial.
                if (this.USBVenderID == venderId &&
                    this.USBProductID == productId
                    ) {
                    return true;
                }
            }
            // ベンダー、プロダクト、シリアルすべて一致
            else if (this.USBDeviceCheck == (int) UsbDeviceCheck.Unusable) {
                // Mode 0 compares the same three parts as full mode, so it matches exactly when
                // full mode would.
                if (this.USBVenderID == venderId &&
                    this.USBProductID == productId &&
                    this.USBSerialNo == serialNo
                    ) {
                    return true;
                }
            }

            // Reached when the selected fields differ or when USBDeviceCheck holds a value outside
            // 0 to 3, which never matches.
            return false;
        }

        /// <summary>
        /// 受け取ったポリシーと設定値の一致チェックを行う
        /// </summary>
        /// <param name="polcy">ポリシー</param>
        /// <returns></returns>
        public bool isMatchValue(BzMPDicDTKUSBList polcy) {

            // USB 制限方法のチェック用
            // DeviceCheckの有効性を見る
            if (this.USBDeviceCheck == (int)UsbDeviceCheck.MatchFull) {
                // The branch is chosen by this row's mode, and the other row must carry the same
                // mode, USBControl and USBMtpPtp before its identity fields count; CODE, levels,
                // Chr values, expiry, kinds and flags are not compared, and a null polcy throws
                // NullReferenceException here.
                if (this.USBDeviceCheck == polcy.USBDeviceCheck &&
                    this.USBControl == polcy.USBControl &&
                    this.USBMtpPtp == polcy.USBMtpPtp &&
                    this.USBVenderID == polcy.USBVenderID &&
                    this.USBProductID == polcy.USBProductID &&
                    this.USBSerialNo == polcy.USBSerialNo
                    ) {
                    return true;
                }
            }
            else if (this.USBDeviceCheck == (int)UsbDeviceCheck.MatchSerial) {
                // Serial mode leaves product IDs out, so two rows that differ only in product ID
                // count as equal.
                if (this.USBDeviceCheck == polcy.USBDeviceCheck &&
                    this.USBControl == polcy.USBControl &&
                    this.USBMtpPtp == polcy.USBMtpPtp &&
                    this.USBVenderID == polcy.USBVenderID &&
                    this.USBSerialNo == polcy.USBSerialNo
                    ) {
                    return true;
                }
            }
            else if (this.USBDeviceCheck == (int)UsbDeviceCheck.MatchProduct) {
                // Product mode leaves serials out: this row (mode 2, control 10, vendor 100,
                // product 200) equals any other row with those same values and any serial.
                if (this.USBDeviceCheck == polcy.USBDeviceCheck &&
                    this.USBControl == polcy.USBControl &&
                    this.USBMtpPtp == polcy.USBMtpPtp &&
                    this.USBVenderID == polcy.USBVenderID &&
                    this.USBProductID == polcy.USBProductID
                    ) {
                    return true;
                }
            }
            else if (this.USBDeviceCheck == (int) UsbDeviceCheck.Unusable) {
                // Mode 0 checks the same fields as full mode.
                if (this.USBDeviceCheck == polcy.USBDeviceCheck &&
                    this.USBControl == polcy.USBControl &&
                    this.USBMtpPtp == polcy.USBMtpPtp &&
                    this.USBVenderID == polcy.USBVenderID &&
                    this.USBProductID == polcy.USBProductID &&
                    this.USBSerialNo == polcy.USBSerialNo
                    ) {
                    return true;
                }
            }
            // A mode outside 0 to 3 reaches here without reading polcy, so in that case even a
            // null polcy returns false.
            return false;
        }

        /// <summary>
        /// データモデル名を取得する
        /// </summary>
        /// <returns></returns>
        protected override string GetDataModelName() {
            // A fixed literal equal to the class name; renaming the class does not change it.
            return "BzMPDicDTKUSBList";
        }

        /// <summary>
        /// 保持しているデータをクリアする
        /// </summary>
        protected override void ClearInData() {
            // Resets through the same InitializeData the parameterless constructor uses, so a
            // cleared row again has USBDeviceCheck MatchSerial, VALID and VISIBLE true, AutoRegist
            // false and empty strings.
            InitializeData();
        }

        /// <summary>制限方法区分</summary>
        public enum UsbControl {
            /// <summary>読み取り専用</summary>
            ReadOnly = 10,
            /// <summary>書き込み可能</summary>
            Writable = 15,
            /// <summary>読み取り制限</summary>
            ReadingLimits = 12,
            /// <summary>書き込み制限</summary>
            WritingLimits = 14,
        }

        /// <summary>デバイス照合キー区分</summary>
        public enum UsbDeviceCheck {
            /// <summary>デバイス照合しない</summary>
            Unusable = 0,
            /// <summary>ベンダーID＋プロダクトID＋シリアル番号</summary>
            MatchFull = 1,
            /// <summary>ベンダーID＋プロダクトID</summary>
            MatchProduct = 2,
            /// <summary>ベンダーID＋シリアル番号</summary>
            MatchSerial = 3,
        }

        /// <summary>デバイス種別区分</summary>
        public enum UsbDeviceKind
        {
            /// <summary>USB記憶デバイス</summary>
            Usb = 0,
            /// <summary>PCカードデバイス</summary>
            PcCard = 1,
            /// <summary>MTP/PTPデバイス</summary>
            MTP_PTP = 2,
        }
    }
}
