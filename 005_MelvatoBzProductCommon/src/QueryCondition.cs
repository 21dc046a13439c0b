/*
 * Keeps query parameters as an ordered list of name/value pairs that acts as a dictionary with
 * case-insensitive names and duplicates allowed. Lookups scan the list with OrdinalIgnoreCase and
 * act on the first match. Add appends even when the name exists, while Set and the indexer replace
 * the first match. ToQuery turns the pairs into a name-to-text map, joining repeated names, and
 * hands it to the Replace extension on the query string. Changes and scans lock the list's
 * SyncRoot, but enumeration, Keys, Values and CopyTo run without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melvato.Util.Text;


namespace Melvato.BzProduct.Common {
    [Serializable]
    public class QueryCondition : BzBaseData, IEnumerable<KeyValuePair<string, object>>, IDictionary<string, object> {

        /// <summary>
        /// A list rather than a dictionary keeps insertion order and lets one name appear more than
        /// once.
        /// </summary>
        protected List<KeyValuePair<string, object>> _Conditions = new List<KeyValuePair<string, object>>();

        public QueryCondition() {
        }
        /// <summary>
        /// The prefix is trimmed of spaces and dots, upper-cased and given one trailing dot, and
        /// each name is upper-cased, so prefix " user. " with property Name gives USER.NAME. An
        /// IDictionary source contributes its keys and any other object its public instance
        /// properties; a null value leaves the list empty.
        /// </summary>
        public QueryCondition(object value, string prefix) : this() {
            if (value != null) {
                prefix = string.IsNullOrEmpty(prefix) ? "" : prefix.Trim(new char[] { ' ', '.' }).ToUpper() + ".";
                if (value is IDictionary) {
                    IDictionary dictionary = (IDictionary)value;
                    foreach (object key in dictionary.Keys) {
                        this.Add(prefix + key.ToString().ToUpper(), dictionary[key]);
                    }
                }
                else {
                    foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)) {
                        this.Add(prefix + property.Name.ToUpper(), property.GetValue(value, null));
                    }
                }
            }
        }

        protected override string GetDataModelName() {
            return this.GetType().Name;
        }
        protected override void ClearInData() {
            _Conditions.Clear();
        }

        public int Count {
            get {
                return _Conditions.Count;
            }
        }
        public bool IsEmpty() {
            return (_Conditions.Count <= 0);
        }
        public void RemoveAll() {
            lock (((ICollection)_Conditions).SyncRoot) {
                _Conditions.Clear();
            }
        }
        /// <summary>
        /// Returns the position of the first entry whose name matches when case is ignored, or -1
        /// when none does.
        /// </summary>
        public int IndexOf(string parameterName) {
            int i = -1;
            bool found = false;
            lock (((ICollection)_Conditions).SyncRoot) {
                foreach (var item in _Conditions) {
                    i++;
                    if (item.Key.Equals(parameterName, StringComparison.OrdinalIgnoreCase)) {
                        found = true;
                        break;
                    }
                }
            }
            return found ? i : -1;
        }
        /// <summary>
        /// A stored null and a missing name both give null; TryGetValue tells them apart.
        /// </summary>
        public object ElementAt(string parameterName) {
            int index = IndexOf(parameterName);
            if (index > -1) {
                return _Conditions[index].Value;
            }
            return null;
        }
        /// <summary>
        /// Adds another entry even if the name is already present, so two Adds of ID keep both
        /// values.
        /// </summary>
        public void Add(string parameterName, object value) {
            lock (((ICollection)_Conditions).SyncRoot) {
                _Conditions.Add(new KeyValuePair<string, object>(parameterName, value));
            }
        }
        /// <summary>
        /// Only the first matching entry is replaced, in place, and its name takes the spelling
        /// passed here; with no match the pair is appended.
        /// </summary>
        public void Set(string parameterName, object value) {
            int index = IndexOf(parameterName);
            lock (((ICollection)_Conditions).SyncRoot) {
                if (index > -1) {
                    _Conditions[index] = new KeyValuePair<string, object>(parameterName, value);
                } else {
                    _Conditions.Add(new KeyValuePair<string, object>(parameterName, value));
                }
            }
        }
        /// <summary>
        /// Removes the first match only, so later entries with the same name stay.
        /// </summary>
        public bool Remove(string parameterName) {
            bool removed = false;
            int index = IndexOf(parameterName);
            if (index > -1) {
                lock (((ICollection)_Conditions).SyncRoot) {
                    _Conditions.RemoveAt(index);
                    removed = true;
                }
            }
            return removed;
        }
        public bool RemoveAll(string parameterName) {
            bool removed = false;
            lock (((ICollection)_Conditions).SyncRoot) {
                int i = -1;
                List<int> indices = new List<int>();
                foreach (var item in _Conditions) {
                    i++;
                    if (item.Key.Equals(parameterName, StringComparison.OrdinalIgnoreCase)) {
                        indices.Add(i);
                    }
                }
                // The indices were gathered in ascending order, and removing from the highest down
                // keeps the rest valid. With matches at 1 and 3, removing 3 first leaves index 1
                // pointing at the same entry.
                indices.Reverse();
                foreach (var index in indices) {
                    _Conditions.RemoveAt(index);
                }
                removed = indices.Count > 0;
            }
            return removed;
        }
        /// <summary>
        /// Returns the list's own enumerator, so adding or removing entries while enumerating
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
            return _Conditions.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        /// <summary>
        /// Reading a missing name gives null instead of throwing; writing acts as Set.
        /// </summary>
        public object this[string parameterName] {
            get {
                return ElementAt(parameterName);
            }
            set {
                Set(parameterName, value);
            }
        }

        #region IDictionary<string,object> members

        public bool ContainsKey(string parameterName) {
            bool flag = false;
            lock (((ICollection)_Conditions).SyncRoot) {
                foreach (var item in _Conditions) {
                    if (item.Key.Equals(parameterName, StringComparison.OrdinalIgnoreCase)) {
                        flag = true;
                        break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// A copy taken at the time of the call, with duplicates and original casing included.
        /// </summary>
        public ICollection<string> Keys {
            get {
                List<string> keys = new List<string>(_Conditions.Count);
                foreach (var item in _Conditions) {
                    keys.Add(item.Key);
                }
                return keys;
            }
        }

        public ICollection<object> Values {
            get {
                List<object> values = new List<object>(_Conditions.Count);
                foreach (var item in _Conditions) {
                    values.Add(item.Value);
                }
                return values;
            }
        }

        public bool TryGetValue(string parameterName, out object value) {
            int index = IndexOf(parameterName);
            if (index > -1) {
                value = _Conditions[index].Value;
                return true;
            }
            value = null;
            return false;
        }
        #endregion

        #region ICollection<KeyValuePair<string,object>> members

        public void Add(KeyValuePair<string, object> item) {
            lock (((ICollection)_Conditions).SyncRoot) {
                _Conditions.Add(item);
            }
        }

        /// <summary>
        /// Checks only the first entry with that name, and an entry holding null never counts as
        /// contained.
        /// </summary>
        public bool Contains(KeyValuePair<string, object> item) {
            object o = this.ElementAt(item.Key);
            return (o != null && o.Equals(item.Value));
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) {
            _Conditions.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public bool Remove(KeyValuePair<string, object> item) {
            // Removes the first entry with the key only when its value equals item.Value.
            return this.Contains(item) && this.Remove(item.Key);
        }
        #endregion

        public string ToQuery(string query) {
            return this.ToQuery(query, string.Empty);
        }

        public string ToQuery(string query, string quote) {
            return this.ToQuery(query, quote, ",");
        }

        public string ToQuery(string query, string quote, string separator) {
            // Only query is required; a null quote or separator is treated as empty.
            if (query == null) {
                throw new ArgumentNullException();
            }
            if (separator == null) {
                separator = string.Empty;
            }
            if (quote == null) {
                quote = string.Empty;
            }
            Dictionary<string, object> qc = new Dictionary<string, object>();
            string key = string.Empty;
            foreach (KeyValuePair<string, object> kvp in this) {
                key = kvp.Key;
                // Convert.ToString turns a null value into an empty string. When a quote is set,
                // quotes inside the text are doubled, so quote ' with O'Neil gives 'O''Neil'.
                string text = Convert.ToString(kvp.Value);
                if (quote.Length > 0) {
                    text = text.Replace(quote, quote + quote);
                }
                // Repeated names are joined with the separator, so ID=1 and ID=2 with quote ' and
                // "," give '1','2'. This map compares names with case, so ID and id stay separate
                // here, unlike the lookups above.
                if (!qc.ContainsKey(key)) {
                    qc.Add(key, string.Format("{0}{1}{0}", quote, text));
                } else {
                    string[] list = new string[2] { qc[key].ToString(), string.Format("{0}{1}{0}", quote, text) };
                    qc[key] = string.Join(separator, list);
                }
            }
            return query.Replace(qc);
        }

    }

}
