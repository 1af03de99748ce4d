/*
 * Keeps open streams keyed by session id in the inherited collection, plus a second dictionary of
 * parked streams whose keys record when each stream was parked. AddOpenedToRemovedStream and
 * FromRemovedToOpenedStream move a stream between the two under a lock on the parked dictionary,
 * so a session can be set aside and restored later. GetRemovedStreams picks out the streams parked
 * longer than a given span. Device and stream lookups filter each stream through its own Contains.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Generics;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams
{
  /// <summary>
  /// Реализация IBaseStreamHolder
  /// </summary>
  /// <typeparam name="TSID"></typeparam>
  /// <typeparam name="TS"></typeparam>
  public abstract class BaseStreamHolder<TSID, TS> : GenericSimpleHolder<TSID, TS>, IBaseStreamHolder<TSID, TS>
    where TS : class, IBaseStream<TSID>
  {
    /// <summary>
    /// Маркер отправки в помойку
    /// </summary>
    class PrepareForRemoveStream
    {
      public TSID SessionKey { get; private set; }
      public DateTime DateRemoved { get; private set; }

      public PrepareForRemoveStream(TSID sessionKey)
      {
        SessionKey = sessionKey;
        // The local clock time at construction, which GetRemovedStreams measures the age from.
        DateRemoved = DateTime.Now;
      }

      /// <summary>
      /// Equality uses the session key alone and ignores DateRemoved, so a probe built now finds a
      /// key stored earlier.
      /// </summary>
      public override bool Equals(object obj)
      {
        var key = obj as PrepareForRemoveStream;
        if (key != null && key.SessionKey != null)
        {
          return key.SessionKey.Equals(SessionKey);
        }
        return false;
      }

      public override int GetHashCode()
      {
        // The hash also ignores DateRemoved, which keeps it consistent with Equals for dictionary
        // lookups.
        return SessionKey.GetHashCode() ^ GetType().GetHashCode();
      }
    }

    /// <summary>
    /// Удаленные потоки
    /// </summary>
    readonly ConcurrentDictionary<PrepareForRemoveStream, TS> _removed = new ConcurrentDictionary<PrepareForRemoveStream, TS>();


    /// <summary>
    /// New instance BaseStreamHolder
    /// </summary>
    protected BaseStreamHolder() : base(true)
    {
    }

    #region IBaseStreamHolder Members

    public TS GetByKey(TSID key)
    {
      // A null key returns the default at once, before any dictionary lookup.
      if (key == null)
      {
        return default(TS);
      }
      TS value;
      if (_collection.TryGetValue(key, out value))
      {
        return value;
      }
      return default(TS);
    }

    public TS GetRemovedByKey(TSID key)
    {
      var sessionKey = new PrepareForRemoveStream(key);
      // A linear scan finds the stored key instance; a session that is not parked gives null and
      // the default result.
      var removeSessionKey = GetPrepareForRemoveStream(sessionKey);
      TS removedStream;
      if (removeSessionKey != null
            && _removed.TryGetValue(removeSessionKey, out removedStream))
        return removedStream;
      return default(TS);
    }

    /// <summary>
    /// Get all values
    /// </summary>
    public IEnumerable<TS> GetAllValues()
    {
      return _collection.Values;
    }

    public IEnumerable<TS> GetAllValuesByParams(DeviceInfo deviceInfo)
    {
      return _collection.Values.Where(value => value.Contains(deviceInfo));
    }

    public IEnumerable<TS> GetAllValuesByParams(DeviceInfo deviceInfo, StreamInfo streamInfo)
    {
      return _collection.Values.Where(value => value.Contains(deviceInfo, streamInfo));
    }

    /// <summary>
    /// Get all removed values
    /// </summary>
    public IEnumerable<TS> GetAllRemovedValuesByParams(DeviceInfo deviceInfo)
    {
      return _removed.Values.Where(value => value.Contains(deviceInfo));
    }

    public IEnumerable<TS> GetAllRemovedValuesByParams(DeviceInfo deviceInfo, StreamInfo streamInfo)
    {
      return _removed.Values.Where(value => value.Contains(deviceInfo, streamInfo));
    }

    /// <summary>
    /// Добавляет новый поток сессии
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddStream(TSID key, TS value)
    {
      // An existing entry for the key is replaced by the new stream.
      _collection.AddOrUpdate(key, value, (sid, s) => value);
    }

    public void RemoveByKey(TSID key)
    {
    }

    /// <summary>
    /// Поменять местами сессию из открытых в removed
    /// </summary>
    /// <param name="sessionKey"></param>
    public TS FromRemovedToOpenedStream(TSID sessionKey)
    {
      lock (_removed)
      {
        // A session that is not parked leaves both collections untouched and returns the default.
        var prepareSessionKey = GetPrepareForRemoveStream(new PrepareForRemoveStream(sessionKey));
        if (prepareSessionKey != null)
        {
          TS restoredStream;
          _removed.TryRemove(prepareSessionKey, out restoredStream);
          // The restored stream goes back into the open collection under the same session key.
          SetValue(sessionKey, restoredStream);
          return restoredStream;
        }
        return default(TS);
      }
    }

    /// <summary>
    /// add removed session ! and remove !! from open collection
    /// </summary>
    /// <param name="sessionKey"></param>
    public void AddOpenedToRemovedStream(TSID sessionKey)
    {
      lock (_removed)
      {
        // Only a stream that is currently open is moved; an unknown or null key does nothing.
        var openedStream = GetByKey(sessionKey);
        if (openedStream != null)
        {
          Remove(sessionKey);
          _removed.AddOrUpdate(new PrepareForRemoveStream(sessionKey), key => openedStream, (stream, s) => openedStream);
        }
      }
    }

    public IEnumerable<TS> GetRemovedStreams(TimeSpan second)
    {
      // For example, with a span of 30 seconds, a stream parked 45 seconds ago is returned and one
      // parked 10 seconds ago is not. ToList takes a snapshot, and the returned streams stay
      // parked.
      return _removed.Where(pair => (DateTime.Now - pair.Key.DateRemoved).TotalSeconds > second.TotalSeconds)
        .Select(pair => pair.Value).ToList();
    }

    #endregion IBaseStreamHolder Members

    PrepareForRemoveStream GetPrepareForRemoveStream(PrepareForRemoveStream sessionKey)
    {
      // Scans the keys one by one, so the cost grows with the number of parked streams.
      return _removed.Keys.FirstOrDefault(key => key.Equals(sessionKey));
    }
  }
}
