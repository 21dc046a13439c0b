/*
 * Wraps a string so it is kept in plain form in memory, while ToString, the implicit string
 * conversion, enumeration and the hash code all yield the encrypted form produced by NcCoding. The
 * string constructor and the Encrypt setter take ciphertext and decrypt it, while Decrypt reads
 * and writes the plain text directly. Equality and ordering compare the plain text, and a null
 * reference ranks below any instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvato.Util.Security {
    [Serializable]
    public sealed class CryptString
        : ICloneable, IEnumerable, IComparable, IComparable<CryptString>, IEquatable<CryptString>, IEnumerable<char> {
        public CryptString(
            string text
        ) {
            // Non-empty input is treated as ciphertext and decrypted. Null or empty input is
            // stored unchanged.
            if (!String.IsNullOrEmpty(text)) {
                this.Encrypt = text;
            } else {
                this.Text = text;
            }
        }

        public CryptString(
        ) : this(String.Empty) {
        }

        /// <summary>
        /// Holds the decrypted value, the only state of the instance.
        /// </summary>
        private String Text { get; set; }

        public String Encrypt {
            get {
                try {
                    if (String.IsNullOrEmpty(this.Text)) {
                        return this.Text;
                    }
                    return NcCoding.EncryptString(this.Text);
                } catch (Exception ex) {
                    // Any NcCoding failure becomes an InvalidOperationException that carries only
                    // the message, not the inner exception.
                    throw new InvalidOperationException(ex.Message);
                }
            }
            set {
                try {
                    if (String.IsNullOrEmpty(value)) {
                        this.Text = value;
                    } else {
                        this.Text = NcCoding.DecryptString(value);
                    }
                } catch (Exception ex) {
                    throw new InvalidOperationException(ex.Message);
                }
            }
        }

        public String Decrypt {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public TypeCode GetTypeCode(
        ) {
            return TypeCode.String;
        }

        public override String ToString(
        ) {
            return this.Encrypt;
        }

        public Boolean IsNullOrEmpty(
        ) {
            return IsNullOrEmpty(this);
        }

        public static Boolean IsNullOrEmpty(
            CryptString crypt
        ) {
            // The cast makes this a reference check rather than a call to the overloaded ==
            // operator.
            return ((Object)crypt == null) || String.IsNullOrEmpty(crypt.Text);
        }

        public override Int32 GetHashCode(
        ) {
            return this.Encrypt.GetHashCode();
        }

        public override Boolean Equals(
            Object obj
        ) {
            return 0 == this.CompareTo(obj);
        }

        public static Boolean operator ==(CryptString a, CryptString b) {
            // Object.Equals is true for the same reference or two nulls and false if only one is
            // null. Otherwise it calls Equals(Object), which goes through CompareTo.
            return Object.Equals(a, b);
        }

        public static Boolean operator !=(CryptString a, CryptString b) {
            return !Object.Equals(a, b);
        }

        public static implicit operator CryptString(String value) {
            return ((Object)value == null) ? null : new CryptString(value);
        }

        public static implicit operator String(CryptString value) {
            return ((Object)value == (Object)null) ? null : value.Encrypt;
        }

        public Object Clone(
        ) {
            // Returns the same instance, so setting Decrypt on the clone also changes the
            // original.
            return this;
        }

        public IEnumerator GetEnumerator(
        ) {
            return this.Encrypt.GetEnumerator();
        }

        public Int32 CompareTo(
            Object obj
        ) {
            if ((Object)obj == null) {
                return 1;
            }
            if (obj is CryptString) {
                return this.CompareTo((CryptString)obj);
            }
            // A string argument is compared with the plain text, so a CryptString holding "abc" is
            // Equals to the string "abc".
            return String.Compare(this.Text, obj.ToString());
        }

        public Int32 CompareTo(
            CryptString other
        ) {
            if ((Object)other == null) {
                return 1;
            }
            return String.Compare(this.Text, other.Text);
        }

        public Boolean Equals(
            CryptString other
        ) {
            if ((Object)other == null) {
                return false;
            }
            return String.Equals(this.Text, other.Text);
        }

        IEnumerator<char> IEnumerable<char>.GetEnumerator(
        ) {
            return this.Encrypt.GetEnumerator();
        }
    }
}
