using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.Exceptions;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// Key/value store guarded by a reader/writer lock. Derived holders that touch
    /// <see cref="_collection"/> directly take <see cref="_lock"/> through ReaderWriterLockService.
    /// </summary>
    public class GenericSimpleHolder<KEY, VALUE>
    {
        protected readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        protected readonly Dictionary<KEY, VALUE> _collection = new Dictionary<KEY, VALUE>();

        /// <summary>
        /// A read-only holder keeps the first value set for a key: setting the key again throws.
        /// </summary>
        protected readonly bool _readOnly;

        /// <summary>
        /// When a key is missing, GetValue creates a value through VALUE's public parameterless
        /// constructor and stores it; types without one give default(VALUE).
        /// </summary>
        protected readonly bool _createValueIfMiss;

        protected GenericSimpleHolder(bool readOnly, bool createValueIfMiss)
        {
            _readOnly = readOnly;
            _createValueIfMiss = createValueIfMiss;
        }

        protected void SetValue(KEY key, VALUE value)
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                if (_readOnly && _collection.ContainsKey(key))
                {
                    throw new InvalidOperationException(ExceptionsResources.HolderCannotReplaceValue);
                }

                _collection[key] = value;
            }
        }

        protected VALUE GetValue(KEY key)
        {
            VALUE value;
            using (ReaderWriterLockService.GetReader(_lock))
            {
                if (_collection.TryGetValue(key, out value) || !_createValueIfMiss || !CanCreateValue())
                {
                    return value;
                }
            }

            using (ReaderWriterLockService.GetWriter(_lock))
            {
                if (!_collection.TryGetValue(key, out value))
                {
                    value = Activator.CreateInstance<VALUE>();
                    _collection[key] = value;
                }

                return value;
            }
        }

        protected bool TryGetValue(KEY key, out VALUE value)
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.TryGetValue(key, out value);
            }
        }

        protected void Remove(KEY key)
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                _collection.Remove(key);
            }
        }

        static bool CanCreateValue()
        {
            var type = typeof(VALUE);
            return type.IsValueType || (!type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null);
        }
    }
}
