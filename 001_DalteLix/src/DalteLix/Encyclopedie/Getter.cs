using System.Collections.Generic;

namespace DalteLix.Encyclopedie {
    /// <summary>
    /// Facilitate access to <see cref="EncyclopedicEntry"/> value by key.
    /// </summary>
    public readonly struct Getter<T> {
        public string key { get; }

        public Getter(string key) {
            this.key = key;
        }

        public T Get(IReadOnlyDictionary<string, object> map)
        {
            return (T)map[key];
        }
    }
}
