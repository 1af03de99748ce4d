/*
 * Declares a cache contract for marshal objects of type T, keyed by strings or Guids, with reads
 * that return a bool and hand back the value through an out parameter, plus writes, removals and a
 * full clear.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;

namespace GARVOLIX.Repository.DataCaching
{
    public interface IRepositoryCache<T> where T : class, IMarshalObject
    {
        bool Get(string key, out T value, bool isRegistr = false);

        bool GetList(string key, out List<T> values);

        /// <summary>
        /// This generic overload reads a value of a type other than T under a string key, matching
        /// the Put overload that accepts any object.
        /// </summary>
        bool Get<T1>(string key, out T1 value, bool isRegistr = false);

        T Get();

        void Put(string key, object value, bool isResetCache = false, bool isRegistr = false);

        void Put(Guid key, object value, bool isResetCache = false);

        void Put(string key, List<T> values, bool isResetCache = false);

        void Put(T value, bool isResetCache = false);

        void Remove(string key);

        void RemoveByContainsKey(string key);

        void Remove(Guid key);

        void Remove();

        void Clear();
    }
}
