// Stand-in for UniRx (ReactiveDictionary), handing on to System.Reactive through Subject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public readonly struct DictionaryAddEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue Value { get; }

        public DictionaryAddEvent(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString() => $"Key:{Key} Value:{Value}";
    }

    public readonly struct DictionaryRemoveEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue Value { get; }

        public DictionaryRemoveEvent(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString() => $"Key:{Key} Value:{Value}";
    }

    public readonly struct DictionaryReplaceEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue OldValue { get; }
        public TValue NewValue { get; }

        public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override string ToString() => $"Key:{Key} OldValue:{OldValue} NewValue:{NewValue}";
    }

    public class ReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IDisposable
    {
        private readonly Dictionary<TKey, TValue> inner;
        private readonly Subject<DictionaryAddEvent<TKey, TValue>> added = new Subject<DictionaryAddEvent<TKey, TValue>>();
        private readonly Subject<DictionaryRemoveEvent<TKey, TValue>> removed = new Subject<DictionaryRemoveEvent<TKey, TValue>>();
        private readonly Subject<DictionaryReplaceEvent<TKey, TValue>> replaced = new Subject<DictionaryReplaceEvent<TKey, TValue>>();

        public ReactiveDictionary() => inner = new Dictionary<TKey, TValue>();
        public ReactiveDictionary(IEqualityComparer<TKey> comparer) => inner = new Dictionary<TKey, TValue>(comparer);
        public ReactiveDictionary(Dictionary<TKey, TValue> innerDictionary) => inner = innerDictionary;

        public int Count => inner.Count;
        public ICollection<TKey> Keys => inner.Keys;
        public ICollection<TValue> Values => inner.Values;

        public TValue this[TKey key]
        {
            get => inner[key];
            set
            {
                if (inner.TryGetValue(key, out var oldValue))
                {
                    inner[key] = value;
                    replaced.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, oldValue, value));
                }
                else
                {
                    inner[key] = value;
                    added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
            added.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        public bool Remove(TKey key)
        {
            if (!inner.Remove(key, out var oldValue)) return false;
            removed.OnNext(new DictionaryRemoveEvent<TKey, TValue>(key, oldValue));
            return true;
        }

        /// <summary>
        /// Clear publishes nothing in this stub, unlike UniRx's ReactiveDictionary, whose Clear
        /// notifies ObserveReset subscribers and, if the dictionary held items, ObserveCountChanged
        /// subscribers.
        /// </summary>
        public void Clear() => inner.Clear();

        public bool ContainsKey(TKey key) => inner.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => inner.TryGetValue(key, out value);

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() => added;
        public IObservable<DictionaryRemoveEvent<TKey, TValue>> ObserveRemove() => removed;
        public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() => replaced;

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            added.Dispose();
            removed.Dispose();
            replaced.Dispose();
        }
    }
}
