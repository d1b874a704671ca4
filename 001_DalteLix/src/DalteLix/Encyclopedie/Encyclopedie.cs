/*
 * Keeps an ordered in-memory list of encyclopedia entries, keyed by their "uid" field, and answers
 * queries on it by field presence, field value or "type". Adding a new entry publishes an
 * EncyclopediaEntryUnlockEvent through the message broker. A repeated uid is ignored with no
 * event. Each query that returns entries builds new arrays, so callers can't change the stored
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalteLix.Encyclopedie {
    public class Encyclopedie {
        List<EncyclopedicEntry> entries;

        public Encyclopedie() {
            entries = new List<EncyclopedicEntry>();
        }

        public void AddVolume(EncyclopedicEntry entry) {
            if(ContainsVolume((string)entry["uid"]))
                return;

            entries.Add(entry);
            // Publishes only after the entry is stored, so a subscriber that queries this
            // collection already sees it.
            PubSub.MessageBroker.instance.Publish<EncyclopediaEntryUnlockEvent>(this, new(entry));
        }

        public bool ContainsVolume(string uid) {
            return entries.Where(entry => (string)entry["uid"] == uid).FirstOrDefault() != null;
        }

        public EncyclopedicEntry[] GetAllEntries() {
            return entries.ToArray();
        }


        public EncyclopedicEntry[] GetEntriesContaining(string field) {
            return (from EncyclopedicEntry entry in entries where entry.ContainsKey(field) select entry).ToArray();
        }

        public EncyclopedicEntry[] GetEntriesContainingFieldEqualTo(string field, object value) {
            // Equals here is the static object.Equals, so boxed values compare by value: an entry
            // holding the int 3 matches 3, but not 3L.
            return (from EncyclopedicEntry entry in entries where entry.ContainsKey(field) && Equals(entry[field], value) select entry).ToArray();
        }

        public EncyclopedicEntry[] GetEntriesOfType(string type) {
            return GetEntriesEnumerableOfType(type).ToArray();
        }

        /// <summary>
        /// Drops entries that lack fieldName and groups the rest by that field's value, using the
        /// same Equals rule.
        /// </summary>
        public Dictionary<object, EncyclopedicEntry[]> GetEntriesOfTypeGroupedBy(string type, string fieldName) {
            return GetEntriesEnumerableOfType(type)
                .Where(entry => entry.ContainsKey(fieldName))
                .GroupBy(entry => entry[fieldName])
                .ToDictionary(group => group.Key, group => group.ToArray());
        }

        private IEnumerable<EncyclopedicEntry> GetEntriesEnumerableOfType(string type) {
            return from EncyclopedicEntry entry in entries where (string)entry["type"] == type select entry;
        }
    }
}
