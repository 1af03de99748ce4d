/*
 * String-keyed cache that fills absent entries through a factory, with an optional lifetime.
 */
using System;

namespace GARVOLIX.TaskServer.DataCaching
{
    public interface IServerCache
    {
        T GetOrAdd<T>(string key, Func<string, T> func, TimeSpan? timeSpan = null);

        void Remove(string key);
    }
}
