using System;

namespace GARVOLIX.Client.DataCaching
{
    /// <summary>
    /// Client-side cache of data fetched from the servers, by key.
    /// </summary>
    public interface IClientCache
    {
        /// <summary>
        /// False (and the type's default) when nothing of that type is cached under the key.
        /// </summary>
        bool Get<T>(string key, out T value);

        /// <summary>
        /// Keeps the value under the key, for the given time or, without one, until removed.
        /// </summary>
        void Put<T>(string key, T value, TimeSpan? lifetime = null);

        /// <summary>
        /// Drops every entry kept for the object with the given Guid (keys ending with it).
        /// </summary>
        void Remove(Guid guid);

        void Clear();
    }
}
