/*
 * Wraps a concurrent key/value map that derived holders reach through the protected field or these
 * helpers. While replacement is denied, the constructor default, SetValue throws
 * InvalidOperationException instead of overwriting an existing key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Generics
{
    public class GenericSimpleHolder<KEY, VALUE>
    {
        protected bool _denyValueReplacement;
        protected ConcurrentDictionary<KEY, VALUE> _collection = new ConcurrentDictionary<KEY, VALUE>();

        protected GenericSimpleHolder(bool denyValueReplacement = true)
        {
            _denyValueReplacement = denyValueReplacement;
        }

        protected void SetValue(KEY key, VALUE value)
        {
            if (_denyValueReplacement && _collection.ContainsKey(key))
            {
                throw new System.InvalidOperationException(string.Format(PluginCoreResources.HolderCannotReplaceValue, key, GetType()));
            }

            _collection[key] = value;
        }

        protected void Remove(KEY key)
        {
            VALUE returnValue;
            // A missing key is ignored and the removed value is discarded.
            _collection.TryRemove(key, out returnValue);
        }

        /// <summary>
        /// Returns default(VALUE) when the key is absent, so a missing key and a stored default
        /// value look the same; TryGetValue tells them apart.
        /// </summary>
        protected VALUE GetValue(KEY key)
        {
            VALUE value;
            if (_collection.TryGetValue(key, out value))
                return value;
            return default(VALUE);
        }

        protected bool TryGetValue(KEY key, out VALUE value)
        {
            return _collection.TryGetValue(key, out value);
        }
        
        /// <summary>
        /// Returns the first key whose value Equals the argument, in dictionary enumeration order,
        /// or default(KEY) when none matches.
        /// </summary>
        protected KEY GetKey(VALUE value)
        {
            foreach (KeyValuePair<KEY, VALUE> keyValuePair in _collection)
            {
                if (keyValuePair.Value.Equals(value))
                    return keyValuePair.Key;
            }

            return default(KEY);
        }
    }
}
