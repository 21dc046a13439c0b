/*
 * Represents an IPv4 address as four integer octets and converts it between dotted strings,
 * System.Net.IPAddress, a 32-bit value held in a long, and back. Strings go through SetAddress and
 * ConvertAndCheckIpAddressNumber, which split on dots and require each part to parse into 0–255;
 * the integer constructor and the subnet helpers set octets directly. Two renderings are built
 * lazily and cached in fields: the plain view form used by ToString and GetHashCode, and the
 * zero-padded DB form that CompareTo compares as text. Equality and the ordering operators all
 * route through CompareTo, and SetAddress clears both caches whenever it replaces the octets.
 */
using System;

namespace Melvato.Util {
    // ================================================================
    /// <summary>
    /// IPv4アドレスを扱うクラスです。
    /// インスタンスを生成するとスペースが含まれる場合トリムされます。
    /// </summary>
    public class Ipv4Address : ICloneable, IComparable, IComparable<Ipv4Address>, IEquatable<Ipv4Address>, IFormattable {
        private int element1;
        private int element2;
        private int element3;
        private int element4;
        /// <summary>
        /// Cache for GetViewAddress; null means it has not been built yet or was cleared by
        /// SetAddress.
        /// </summary>
        private string showAddressString;
        /// <summary>
        /// Cache for GetDBAddress, kept and cleared on the same terms as showAddressString.
        /// </summary>
        private string dbStoredAddressString;

        // ----------------------------------------------------------------
        /// <summary>
        /// Ipv4Addressオブジェクトを生成するコンストラクターです。
        /// </summary>
        /// <param name="a1">セット１をあらわす数値</param>
        /// <param name="a2">セット２をあらわす数値</param>
        /// <param name="a3">セット３をあらわす数値</param>
        /// <param name="a4">セット４をあらわす数値</param>
        public Ipv4Address(int a1, int a2, int a3, int a4) {
            // Octets are stored as given with no range check, so callers must pass 0–255
            // themselves; MakeSubnetMaskAddress masks with 255 and GetNetworkAddress ANDs octets
            // that are already in range.
            this.element1 = a1;
            this.element2 = a2;
            this.element3 = a3;
            this.element4 = a4;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// Ipv4Addressオブジェクトを生成するコンストラクターです。
        /// </summary>
        public Ipv4Address() {
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// Ipv4Addressオブジェクトを生成するコンストラクターです。
        /// </summary>
        /// <param name="addr">IPv4アドレスをあらわす文字列であり、
        /// 「xxx.xxx.xxx.xxx」を形式です。</param>
        public Ipv4Address(string addr) {
            // Parsing throws FormatException for a wrong number of parts or a part outside 0–255;
            // a null string cannot be split, so callers must pass a non-null value.
            SetAddress(addr);
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// こちらのインスタンスではアドレスを数値化した結果ですが、プロパティで必要になる可能性は残しておきます。
        /// </summary>
        public long Address {
            get {
                try {
                    return 16777216L * this.element1 + 65536L * this.element2 + 256L * this.element3 + this.element4;
                } catch {
                    return 0L;
                }
            }
        }

        // ------------------------------------------------------------
        /// <summary>
        /// 指定された値を次の形式に変換して Ipv4Address インスタンスを生成した結果を返します。
        /// <para>文字列形式：「xxx.xxx.xxx.xxx」</para>
        /// <para>unsigned int 形式：<see cref="Address"/></para>
        /// <para>IPAddress型</para>
        /// </summary>
        /// <param name="value">変換する値を指定します。文字列形式を正式な形式とし、他の形式はあくまで便宜上の変換方法を提供しているだけです。</param>
        /// <returns>成功した場合は Ipv4Address を返します。失敗した場合は null を返します。</returns>
        public static Ipv4Address Parse(object value) {
            // A null value yields null rather than an exception, and TryParse reads that null as
            // failure.
            if (value == null) {
                return null;
            }
            // An existing instance is returned as is, not cloned, so the caller and the result
            // share the same object.
            if (value is Ipv4Address) {
                return (Ipv4Address)value;
            }
            if ((value) is string) {
                // Goes through SetAddress, so malformed text surfaces as FormatException, not
                // InvalidCastException.
                return new Ipv4Address((string)value);
            }
            if (value is System.Net.IPAddress) {
                // Uses the address's text form; an IPv6 address does not yield four valid dotted
                // parts and fails with FormatException.
                return new Ipv4Address(((System.Net.IPAddress)value).ToString());
            }
            if (value is long) {
                long v = (long)value;
                // Splits the value back into octets, the inverse of Address: 3232235786 gives 192,
                // 168, 1, 10. The top part is not masked, so a value at or above 2^32 produces a
                // first part above 255, and a negative value a negative first part; both are
                // rejected by the range check.
                return new Ipv4Address(string.Format("{0}.{1}.{2}.{3}", v >> 24, (v >> 16) & 255, (v >> 8) & 255, v & 255));
            }
            // Every other type ends here, including a boxed int or uint, since only a boxed long
            // is matched above.
            throw new InvalidCastException();
        }

        // ------------------------------------------------------------
        /// <summary>
        /// 指定された値を次の形式に変換して Ipv4Address インスタンスを生成した結果を返します。
        /// <para>文字列形式：「xxx.xxx.xxx.xxx」</para>
        /// <para>unsigned int 形式</para>
        /// <para>IPAddress型</para>
        /// </summary>
        /// <param name="value">変換する値を指定します。文字列形式を正式な形式とし、他の形式はあくまで便宜上の変換方法を提供しているだけです。</param>
        /// <param name="address">変換に成功した場合に Ipv4Address インスタンスを受け取ります。このパラメータは初期化されずに渡されます。</param>
        /// <returns>成功した場合は true を返します。</returns>
        public static bool TryParse(object value, out Ipv4Address address) {
            // This placeholder is always overwritten, by the parsed instance or by null, before
            // the method returns.
            address = new Ipv4Address();
            try {
                // Parse returns null for a null value, so null input also yields false without an
                // exception.
                address = Ipv4Address.Parse(value);
            } catch {
                // Any exception, whether FormatException from bad text or InvalidCastException
                // from an unsupported type, becomes a false result.
                address = null;
            }
            return address != null;
        }

        // ------------------------------------------------------------
        /// <summary>
        /// 指定された文字列を明示的に変換し Ipv4Address インスタンスを生成するための演算子です。
        /// </summary>
        /// <param name="value">変換する文字列を指定します。</param>
        /// <returns>Ipv4Address インスタンスを返します。</returns>
        public static implicit operator Ipv4Address(string value) {
            try {
                // A null string maps to a null reference instead of throwing, so assigning null to
                // an Ipv4Address variable stays valid.
                return (value == null) ? null : new Ipv4Address(value);
            } catch (Exception tex) {
                // Rewraps the FormatException from parsing, keeping its message and the original
                // as inner exception, so a failed conversion is reported as a cast failure.
                throw new InvalidCastException(tex.Message, tex);
            }
        }

        // ------------------------------------------------------------
        /// <summary>
        /// Ipv4Address インスタンスから文字列表現に変換するための演算子です。
        /// </summary>
        /// <param name="value">Ipv4Address インスタンスを指定します。</param>
        /// <returns>変換された文字列を返します。</returns>
        public static implicit operator string(Ipv4Address value) {
            try {
                return value == null ? null : value.ToString();
            } catch (Exception tex) {
                throw new InvalidCastException(tex.Message, tex);
            }
        }

        // ------------------------------------------------------------
        /// <summary>
        /// System.Net.IPAddress を明示的に変換し Ipv4Address インスタンスを生成するための演算子です。
        /// </summary>
        /// <param name="value">変換する System.Net.IPAddress を指定します。</param>
        /// <returns>Ipv4Address インスタンスを返します。</returns>
        public static implicit operator Ipv4Address(System.Net.IPAddress value) {
            try {
                // Round-trips through text; an IPv6 address fails in SetAddress and comes out as
                // InvalidCastException.
                return value == null ? null : new Ipv4Address(value.ToString());
            } catch (Exception tex) {
                throw new InvalidCastException(tex.Message, tex);
            }
        }

        // ------------------------------------------------------------
        /// <summary>
        /// Ipv4Address インスタンスから System.Net.IPAddress に変換するための演算子です。
        /// </summary>
        /// <param name="value">Ipv4Address インスタンスを指定します。</param>
        /// <returns>System.Net.IPAddress を返します。</returns>
        public static implicit operator System.Net.IPAddress(Ipv4Address value) {
            try {
                // Parses the view string rather than copying bytes as GetAddress does; for octets
                // in 0–255 both give the same address.
                return null == value ? null : System.Net.IPAddress.Parse(value.GetViewAddress());
            } catch (Exception tex) {
                throw new InvalidCastException(tex.Message, tex);
            }
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// ２つの Ipv4Address が等価であるかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>等価であれば true を返します。等価でなければ、false を返します。</returns>
        public static bool operator ==(Ipv4Address a, Ipv4Address b) {
            // object.Equals returns true for two nulls or the same reference, false when only one
            // side is null, and otherwise calls the Equals(object) override, which compares
            // through CompareTo.
            return object.Equals(a, b);
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// ２つの Ipv4Address が異なるかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>異なる場合は true を返します。同じ場合は、false を返します。</returns>
        public static bool operator !=(Ipv4Address a, Ipv4Address b) {
            // Negation of the same object.Equals path, so null handling mirrors ==.
            return !object.Equals(a, b);
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 左辺値が小さいかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>左辺値が小さければ true を返します。左辺値が大きいか同じ場合は、false を返します。</returns>
        public static bool operator <(Ipv4Address a, Ipv4Address b) {
            // The left operand must not be null, since CompareTo is called on it; a null right
            // operand counts as smaller, so a < null is false.
            return a.CompareTo(b) < 0;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 左辺値が小さいもしくは等しいかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>左辺値が小さいもしくは等しい場合は true を返します。左辺値が大きい場合は、false を返します。</returns>
        public static bool operator <=(Ipv4Address a, Ipv4Address b) {
            // Same null rules as <: a must be non-null, and any instance is greater than a null b.
            return a.CompareTo(b) <= 0;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 左辺値が大きいかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>左辺値が大きければ true を返します。左辺値が小さいか同じ場合は、false を返します。</returns>
        public static bool operator >(Ipv4Address a, Ipv4Address b) {
            // For a non-null a, a > null is true, since CompareTo(null) returns 1.
            return a.CompareTo(b) > 0;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 左辺値が大きいもしくは等しいかどうかを判断します。
        /// </summary>
        /// <param name="a">左辺値</param>
        /// <param name="b">右辺値</param>
        /// <returns>左辺値が大きいもしくは等しい場合は true を返します。左辺値が小さい場合は、false を返します。</returns>
        public static bool operator >=(Ipv4Address a, Ipv4Address b) {
            return a.CompareTo(b) >= 0;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定された文字列を解釈し、Ipv4Addressの値を設定します。
        /// </summary>
        /// <param name="addr">IPv4アドレスをあらわす文字列であり、
        /// 「xxx.xxx.xxx.xxx」を形式である必要があります。</param>
        /// <exception cref="FormatException">addrのフォーマットが正しくない場合に発生します。</exception>
        [Obsolete("このメソッドはプライベートメソッドに変更します。外部から（インスタンス後に）ＩＰアドレスを変更するのは避けてください。")]
        public void SetAddress(string addr) {
            // A null addr fails here. Exactly four dot-separated parts are required, so "1.2.3"
            // and "1.2.3.4.5" both throw, while an empty part such as the third one in "1.2..4"
            // fails later in the number check.
            string[] strOctets = addr.Split(new Char[] { '.' });
            if (strOctets.Length != 4) {
                throw new FormatException("It does not consist of 4 sets of values. ");
            }
            // Each part is parsed on its own; the number passed in only labels the error message.
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " 10 "
            // becomes 10 and "+0" becomes 0, which is how spaces disappear from the stored
            // address.
            this.element1 = this.ConvertAndCheckIpAddressNumber(1, strOctets[0]);
            this.element2 = this.ConvertAndCheckIpAddressNumber(2, strOctets[1]);
            this.element3 = this.ConvertAndCheckIpAddressNumber(3, strOctets[2]);
            this.element4 = this.ConvertAndCheckIpAddressNumber(4, strOctets[3]);

            // このインスタンス呼び出し中に表示用文字列を生成すると非効率なため、
            // インスタンス呼び出し後に再度生成できるように消しておきます。
            this.showAddressString = null;
            // Both caches are cleared together; without this, GetViewAddress, GetDBAddress and
            // GetHashCode would keep returning the previous address. The hash therefore changes,
            // so an instance should not be re-addressed while it is a key in a hashed collection.
            this.dbStoredAddressString = null;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 文字列を数値化し0から255の範囲内かどうかを確認した結果を返します。
        /// </summary>
        /// <param name="elementNo">エレメント番号。</param>
        /// <param name="strnum">各エレメントに該当する文字列。</param>
        /// <returns>strnumを数値化した値。</returns>
        /// <exception cref="FormatException">strnumとして不適切な場合に発生します。（数値でない、範囲外など）</exception>
        private int ConvertAndCheckIpAddressNumber(int elementNo, string strnum) {
            int result = 0;
            try {
                result = int.Parse(strnum, System.Globalization.NumberStyles.Integer);
            } catch (FormatException) {
                // Non-numeric or empty text, e.g. "abc" or "", lands here.
                throw new FormatException(string.Format("The {0}th set is incorrect as a value.", elementNo));
            } catch (OverflowException) {
                // Digits beyond int range, e.g. "99999999999", land here; both parse failures are
                // rethrown as FormatException so callers handle a single exception type.
                throw new FormatException(string.Format("The {0}th set has an invalid value. ", elementNo));
            }
            // Inclusive range check: "0" and "255" pass, while "256" and "-1" throw the third
            // message.
            if ((0 <= result) && (result <= 255)) {
                return result;
            } else {
                throw new FormatException(string.Format("The {0}th set has an invalid value for IPv4.", elementNo));
            }
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// グリッド等に表示するのに適した形式で、IPv4アドレスの文字列表現を生成し返却します。
        /// </summary>
        /// <returns>IPv4アドレスの文字列表現。</returns>
        public string GetViewAddress() {
            // Built once and reused until SetAddress clears the cache; new instances and clones
            // start without a cached string and build their own.
            if (this.showAddressString == null) {
                var strb = new System.Text.StringBuilder();
                // Ipv4Addressクラスはパフォーマンスにかなり影響を与えるクラスです。
                // StringBuilder.Appendを繰り返す方式にしました。
                strb.Append(this.element1);
                strb.Append('.');
                strb.Append(this.element2);
                strb.Append('.');
                strb.Append(this.element3);
                strb.Append('.');
                strb.Append(this.element4);

                this.showAddressString = strb.ToString();
            }
            return this.showAddressString;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// データベースに適した形式で、IPv4アドレスの文字列表現を生成し返却します。
        /// </summary>
        /// <returns>IPv4アドレスの文字列表現。</returns>
        public string GetDBAddress() {
            // Same lazy caching as GetViewAddress, held in its own field and built independently.
            if (this.dbStoredAddressString == null) {
                var strb = new System.Text.StringBuilder();
                // Ipv4Addressクラスはパフォーマンスにかなり影響を与えるクラスです。
                // StringBuilder.Appendを繰り返す方式にしました。
                strb.AppendFormat("{0:D3}", this.element1);
                strb.Append('.');
                strb.AppendFormat("{0:D3}", this.element2);
                strb.Append('.');
                strb.AppendFormat("{0:D3}", this.element3);
                strb.Append('.');
                strb.AppendFormat("{0:D3}", this.element4);

                this.dbStoredAddressString = strb.ToString();
            }
            return this.dbStoredAddressString;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定したサブネットマスクの情報より、このIPアドレスが属すネットワークアドレスを生成し返却します。
        /// </summary>
        /// <param name="subnetMask">サブネットマスクを表す文字列。</param>
        /// <returns>生成されたネットワークアドレスの値。</returns>
        public Ipv4Address GetNetworkAddress(string subnetMask) {
            // The mask text is parsed with the same rules as any address, so an invalid mask
            // throws FormatException; it is not checked for contiguous bits, and each octet is
            // simply ANDed.
            Ipv4Address subnetMaskAddr = new Ipv4Address(subnetMask);
            var newElement1 = this.element1 & subnetMaskAddr.element1;
            var newElement2 = this.element2 & subnetMaskAddr.element2;
            var newElement3 = this.element3 & subnetMaskAddr.element3;
            var newElement4 = this.element4 & subnetMaskAddr.element4;
            return new Ipv4Address(newElement1, newElement2, newElement3, newElement4);
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定したCIDRのビット数より、サブネットマスクを生成し返却します。
        /// </summary>
        /// <param name="cidrBit">CIDRを2進数で見たとき、上位ビットから連続して現れる1の数を表す値。</param>
        /// <returns>生成されたサブネットマスクの値。</returns>
        public static Ipv4Address MakeSubnetMaskAddress(int cidrBit) {
            // Valid prefix lengths are 0 through 32 inclusive; anything else throws
            // ArgumentException.
            if ((cidrBit < 0) || (32 < cidrBit)) {
                throw new ArgumentException("The value which shows CIDR is incorrect.");
            }
            // Zero needs its own case because C# masks an int shift count to five bits, so -1 <<
            // 32 would equal -1 << 0, all ones, instead of 0. Otherwise the ones shifted left
            // leave cidrBit high bits set: 20 gives -1 << 12, i.e. 0xFFFFF000.
            int address = (cidrBit == 0) ? 0 : -1 << (32 - cidrBit);
            // The right shift of a negative int is arithmetic, so each octet is masked with 255 to
            // keep it in 0–255; 0xFFFFF000 becomes 255, 255, 240, 0.
            var newElement1 = ((address >> 24) & 255);
            var newElement2 = ((address >> 16) & 255);
            var newElement3 = ((address >> 8) & 255);
            var newElement4 = (address & 255);
            return new Ipv4Address(newElement1, newElement2, newElement3, newElement4);
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定したサブネットマスクの情報より、このIPアドレスが属すネットワークアドレスを生成し返却します。
        /// </summary>
        /// <param name="cidrBit">CIDRを2進数で見たとき、上位ビットから連続して現れる1の数を表す値。</param>
        /// <returns>生成されたネットワークアドレスの値。</returns>
        public Ipv4Address GetNetworkAddress(int cidrBit) {
            // An out-of-range cidrBit throws ArgumentException from MakeSubnetMaskAddress before
            // any octet is touched.
            Ipv4Address subnetMaskAddr = MakeSubnetMaskAddress(cidrBit);
            var newElement1 = this.element1 & subnetMaskAddr.element1;
            var newElement2 = this.element2 & subnetMaskAddr.element2;
            var newElement3 = this.element3 & subnetMaskAddr.element3;
            var newElement4 = this.element4 & subnetMaskAddr.element4;
            return new Ipv4Address(newElement1, newElement2, newElement3, newElement4);
        }

        #region 互換用メソッド。将来的に使用変更や削除の予定です。

        // ----------------------------------------------------------------
        /// <summary>
        /// このインスタンスを System.Net.IPAddress に変換した結果を返します。
        /// </summary>
        /// <returns>変換された System.Net.IPAddress。</returns>
        [Obsolete("暗黙的または明示的型変換を使用してください")]
        public System.Net.IPAddress GetAddress() {
            // Builds the address from raw bytes instead of text; the (byte) casts keep the low 8
            // bits, which for octets set through a string are the values themselves.
            byte[] array = new byte[4];
            array[0] = (byte)this.element1;
            array[1] = (byte)this.element2;
            array[2] = (byte)this.element3;
            array[3] = (byte)this.element4;
            // A four-byte array makes an IPv4 IPAddress.
            System.Net.IPAddress ipAddr = new System.Net.IPAddress(array);

            return ipAddr;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定IPアドレスと等価であるかどうかを判断します。
        /// </summary>
        /// <param name="dstIp">判断の対象となるIPアドレス。</param>
        /// <returns>true:このインスタンスが指定した引数と等しい false:このインスタンスが指定した引数と等価でない。</returns>
        [Obsolete("Equals(Ipv4Address) を使用してください")]
        public bool EqualOf(Ipv4Address dstIp) {
            // Compares the octets directly instead of going through CompareTo; dstIp must be
            // non-null, since its fields are read.
            return this.element1 == dstIp.element1 &&
                this.element2 == dstIp.element2 &&
                this.element3 == dstIp.element3 &&
                this.element4 == dstIp.element4;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定文字列と等価であるかどうかを判断します。
        /// </summary>
        /// <param name="dstIpStr">指定文字列。</param>
        /// <returns>true:このインスタンスが指定した引数と等しい false:このインスタンスが指定した引数と等価でない。</returns>
        [Obsolete("Equals(object) を使用してください")]
        public bool EqualOf(string dstIpStr) {
            // Parses the text first, so an invalid string throws FormatException instead of
            // returning false.
            return EqualOf(new Ipv4Address(dstIpStr));
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定IPアドレスがローカルループバックアドレスであるかどうか。
        /// </summary>
        /// <returns>ローカルループバックアドレスのとき：true以外:false。</returns>
        public bool IsLoopback() {
            return element1 == 127 && element2 == 0 && element3 == 0 && element4 == 1;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定IPアドレスが適切かどうか。
        /// </summary>
        /// <returns>適切なIPアドレスのとき：true以外:false。</returns>
        public static bool IsIpAddress(string ip) {
            try {
                if (StringUtil.IsNull(ip)) {
                    return false;
                }
                // An empty string is rejected here; Char.IsDigit(ip, 0) below needs at least one
                // character.
                if (ip.Length < 1) {
                    return false;
                }
                if (Char.IsDigit(ip, 0)) {
                    // The instance is built only to run the parsing checks and is then discarded;
                    // any failure is caught below and gives false.
                    new Ipv4Address(ip);
                    return true;
                }
                return false;
            } catch (Exception) {
                return false;
            }
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 文字列IPアドレスをIpv4Addressへ変換する。
        /// </summary>
        /// <returns>変換されたIpv4Address。変換できない場合は null。</returns>
        [Obsolete("暗黙的または明示的型変換を使用してください")]
        public static Ipv4Address ConvertIpAddress(string ip) {
            try {
                // Null or malformed text yields null instead of an exception.
                return new Ipv4Address(ip);
            } catch (Exception) {
                return null;
            }
        }

        #endregion

        #region オーバーライドメソッド

        // ----------------------------------------------------------------
        /// <summary>
        /// インスタンスに関していハッシュコードを取得できます。
        /// ハッシュコードはハッシュテーブル等のデータ格納において使用されます。
        /// </summary>
        /// <returns>このインスタンスのハッシュコード。</returns>
        /// <seealso cref="System.Collections.Hashtable"/>
        public override int GetHashCode() {
            // Hashes the cached view string; two Ipv4Address instances that are equal have
            // identical view strings, so their hashes agree.
            return GetViewAddress().GetHashCode();
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// このインスタンスが指定したオブジェクトと等しいかどうかを判断します。
        /// </summary>
        /// <param name="other">比較の対象オブジェクト。</param>
        /// <returns>指定したオブジェクトが等価である場合は true を返却します。指定したオブジェクトが等価でない場合は false を返却します。</returns>
        public override bool Equals(object other) {
            return this.CompareTo(other) == 0;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// このインスタンスを表す文字列を返却します。
        /// </summary>
        /// <returns>インスタンスを表す文字列。</returns>
        public override String ToString() {
            // Gives the same result as the "VIEW" format.
            return ToString(null, null);
        }
        #endregion

        #region インタフェースIFormattableの実装

        // ----------------------------------------------------------------
        /// <summary>
        /// このインスタンスを表す文字列の表現形式化した文字列表現を返します。
        /// </summary>
        /// <param name="format">書式指定。</param>
        /// <param name="formatProvider">書式情報。</param>
        /// <returns>このインスタンスの値の形式が指定された文字列表現。</returns>
        public String ToString(String format, IFormatProvider formatProvider) {
            // 書式文字列の指定が最も優先度が高い。
            if (string.IsNullOrEmpty(format)) {
                // The format provider is ignored; only the format string picks the output.
                return GetViewAddress();
            }
            if ("VIEW".Equals(format, StringComparison.OrdinalIgnoreCase)) {
                return GetViewAddress();
            }
            if ("DB".Equals(format, StringComparison.OrdinalIgnoreCase)) {
                return GetDBAddress();
            }
            // 特に指定しない場合は表示向けの文字列表現を返却する。
            return GetViewAddress();
        }

        #endregion

        #region インタフェースIEquatableの実装

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定した値と等価であるかどうかを判断します。
        /// </summary>
        /// <param name="other">比較の対象オブジェクト。</param>
        /// <returns>指定したオブジェクトが等価である場合は true を返却します。指定したオブジェクトが等価でない場合は false を返却します。</returns>
        public bool Equals(Ipv4Address other) {
            // This == resolves to the overloaded operator, which calls object.Equals(other, null);
            // that returns without calling back into this method, so there is no recursion.
            if (other == null) {
                return false;
            }
            return this.CompareTo(other) == 0;
        }
        #endregion

        #region インタフェースIComparableの実装

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定オブジェクトと等価であるかどうかを判断します。
        /// </summary>
        /// <param name="other">判断の対象となるオブジェクト。</param>
        /// <returns>大小関係 1:このインスタンスが引数より大きい。 0:このインスタンスが指定した引数と等しい。 -1:このインスタンスが引数より小さい。</returns>
        public int CompareTo(object other) {
            try {
                // Parse turns null into null, which CompareTo(Ipv4Address) ranks as smaller;
                // strings, IPAddress values and longs are compared by their parsed address.
                return CompareTo(Ipv4Address.Parse(other));
            } catch {
                // otherがIPv4AddressでないかIP Addressとして不正な文字列なら等価ではないので、
                // このインスタンスが大きいものとして 1 を返却する。
                return 1;
            }
        }
        #endregion

        #region IComparable<Ipv4Address> メンバ

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定オブジェクトと等価であるかどうかを判断します。
        /// </summary>
        /// <param name="other">判断の対象となるオブジェクト。</param>
        /// <returns>大小関係 1:このインスタンスが引数より大きい。 0:このインスタンスが指定した引数と等しい。 -1:このインスタンスが引数より小さい。</returns>
        public int CompareTo(Ipv4Address other) {
            // Any instance sorts after null.
            if (other == null) {
                return 1;
            }
            return this.GetDBAddress().CompareTo(other.GetDBAddress());
        }
        #endregion

        #region インタフェースICloneableの実装

        // ----------------------------------------------------------------
        /// <summary>
        /// このインスタンスのディープコピーを生成します。
        /// </summary>
        /// <returns>このインスタンスのコピー。</returns>
        public Object Clone() {
            // Copies only the octets; the new instance builds its own cached strings on first use.
            return new Ipv4Address(this.element1, this.element2, this.element3, this.element4);
        }
        #endregion

    }
}
