using System;
using System.Collections.Generic;

namespace GARVOLIX.Utils.Generics
{
    /// <summary>
    /// Base of the registries that map a key to one value. Derived holders read
    /// <see cref="_collection"/> directly to enumerate or clear it.
    /// </summary>
    public class GenericSimpleHolder<KEY, VALUE>
    {
        protected readonly object _syncRoot = new object();
        protected readonly Dictionary<KEY, VALUE> _collection = new Dictionary<KEY, VALUE>();

        /// <summary>
        /// A read-only holder keeps the first value set for a key: setting the key again throws.
        /// </summary>
        protected readonly bool _readOnly;

        protected GenericSimpleHolder(bool readOnly)
        {
            _readOnly = readOnly;
        }

        protected void SetValue(KEY key, VALUE value)
        {
            lock (_syncRoot)
            {
                if (_readOnly && _collection.ContainsKey(key))
                {
                    throw new InvalidOperationException(string.Format("{0}: the value for key {1} is already set and cannot be replaced.", GetType(), key));
                }

                _collection[key] = value;
            }
        }

        /// <summary>
        /// A missing key gives default(VALUE) (null for reference types).
        /// </summary>
        protected VALUE GetValue(KEY key)
        {
            VALUE value;
            lock (_syncRoot)
            {
                _collection.TryGetValue(key, out value);
            }
            return value;
        }

        protected bool TryGetValue(KEY key, out VALUE value)
        {
            lock (_syncRoot)
            {
                return _collection.TryGetValue(key, out value);
            }
        }

        protected void Remove(KEY key)
        {
            lock (_syncRoot)
            {
                _collection.Remove(key);
            }
        }
    }
}
