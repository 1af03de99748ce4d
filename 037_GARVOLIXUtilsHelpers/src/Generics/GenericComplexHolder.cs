using System;
using System.Collections.Generic;

namespace GARVOLIX.Utils.Generics
{
    /// <summary>
    /// Base of the registries that map a pair of keys to one value: the first key leads to an inner
    /// dictionary from the second key to the value. Derived holders read <see cref="_collection"/>
    /// directly to enumerate or clear it.
    /// </summary>
    public class GenericComplexHolder<KEY1, KEY2, VALUE>
    {
        protected readonly object _syncRoot = new object();
        protected readonly Dictionary<KEY1, Dictionary<KEY2, VALUE>> _collection = new Dictionary<KEY1, Dictionary<KEY2, VALUE>>();

        /// <summary>
        /// A read-only holder keeps the first value set for a pair of keys: setting the pair again
        /// throws.
        /// </summary>
        protected readonly bool _readOnly;

        protected GenericComplexHolder(bool readOnly)
        {
            _readOnly = readOnly;
        }

        protected void SetValue(KEY1 key1, KEY2 key2, VALUE value)
        {
            lock (_syncRoot)
            {
                Dictionary<KEY2, VALUE> inner;
                if (!_collection.TryGetValue(key1, out inner))
                {
                    inner = new Dictionary<KEY2, VALUE>();
                    _collection[key1] = inner;
                }
                else if (_readOnly && inner.ContainsKey(key2))
                {
                    throw new InvalidOperationException(string.Format("{0}: the value for keys {1}, {2} is already set and cannot be replaced.", GetType(), key1, key2));
                }

                inner[key2] = value;
            }
        }

        /// <summary>
        /// A missing pair of keys gives default(VALUE) (null for reference types).
        /// </summary>
        protected VALUE GetValue(KEY1 key1, KEY2 key2)
        {
            VALUE value = default(VALUE);
            lock (_syncRoot)
            {
                Dictionary<KEY2, VALUE> inner;
                if (_collection.TryGetValue(key1, out inner))
                    inner.TryGetValue(key2, out value);
            }
            return value;
        }
    }
}
