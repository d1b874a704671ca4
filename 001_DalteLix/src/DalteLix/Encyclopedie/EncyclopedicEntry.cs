/*
 * Wraps a string-keyed dictionary as a read-only entry that must hold string "uid" and "type"
 * values, and rejects anything else when it is built. Both public constructors lead into the
 * dictionary constructor, which validates only after the base wrapper exists and keeps its own
 * reference to the same dictionary. Serialization writes from that private reference, and
 * deserialization fills it. The deserialization constructor starts from an empty uid/type
 * template, then overwrites or adds each stored field, and those changes show through the
 * read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace DalteLix.Encyclopedie {
    /// <summary>
    /// A volume of the encyclopedie. It is simply a dictionary with some constraints :
    /// An entry must contain at least a "uid" field of type string and a "type" field of type string.
    /// </summary>
    [System.Serializable]
    public class EncyclopedicEntry : ReadOnlyDictionary<string, object>, ISerializable {
        private IDictionary<string, object> dictionary;
        /// <summary>
        /// Gives a template that passes validation, so the deserialization constructor can chain to
        /// the validating one before the stored values are known.
        /// </summary>
        private static Dictionary<string, object> CreateEmptyDictionary() {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("uid", string.Empty);
            dictionary.Add("type", string.Empty);
            return dictionary;
        }
        /// <summary>
        /// If the array holds a key twice, the Dictionary constructor throws before validation
        /// runs.
        /// </summary>
        public EncyclopedicEntry(KeyValuePair<string, object>[] fields) : this(new Dictionary<string, object>(fields)) { }
        public EncyclopedicEntry(IDictionary<string, object> dictionary) : base(dictionary) {
            if(!IsValid(dictionary)) {
                throw new ArgumentException("Missing required fields");
            }

            this.dictionary = dictionary;
        }

        private bool IsValid(IDictionary<string, object> dictionary) {
            return ContainsFieldOfType<string>(dictionary, "uid")
                && ContainsFieldOfType<string>(dictionary, "type");
        }

        /// <summary>
        /// A missing key fails, and so does a value of another type, null included; for example, a
        /// "uid" holding 42 is rejected.
        /// </summary>
        private bool ContainsFieldOfType<T>(IDictionary<string, object> dictionary, string field) {
            if(!dictionary.TryGetValue(field, out var value)) {
                return false;
            }
            return value is T;
        }

        #region selialization
        private EncyclopedicEntry(SerializationInfo info, StreamingContext context) : this(CreateEmptyDictionary()) {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while(enumerator.MoveNext()) {
                SerializationEntry entry = enumerator.Current;
                if(dictionary.ContainsKey(entry.Name)) {
                    dictionary[entry.Name] = entry.Value;
                } else {
                    dictionary.Add(entry.Name, entry.Value);
                }
            }
        }

        /// <summary>
        /// Writes every field, uid and type included, so the deserialization constructor can
        /// rebuild the entry from the stored names alone.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            foreach(var entry in dictionary) {
                info.AddValue(entry.Key, entry.Value, entry.Value.GetType());
            }
        }
        #endregion
    }
}
