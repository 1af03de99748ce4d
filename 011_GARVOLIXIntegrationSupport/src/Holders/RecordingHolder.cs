/*
 * Keeps one shared map from archive events to timers, with lookups made by each event's
 * ExternalEvent guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Utils.Generics;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Holders
{
    public class RecordingHolder : GenericSimpleHolder<MarshalArchiveEvent, TimerAction>
    {
        public static readonly RecordingHolder Instance = new RecordingHolder();

        public IEnumerable<KeyValuePair<MarshalArchiveEvent, TimerAction>> EnumerableCollection
        {
            get { return _collection; }
        }

        private RecordingHolder()
            : base(false)
        {
        }

        /// <summary>
        /// Clears the underlying collection directly; the timers it held are not disposed here.
        /// </summary>
        public void Clear()
        {
            _collection.Clear();
        }

        public void Add(MarshalArchiveEvent ev, TimerAction timer)
        {
            SetValue(ev, timer);
        }

        /// <summary>
        /// Makes a linear scan of the keys and returns the first event whose ExternalEvent equals
        /// the guid, or null when none does.
        /// </summary>
        public MarshalArchiveEvent GetEvent(Guid guid)
        {
            return _collection.Keys.Where(sInfo => sInfo.ExternalEvent == guid).FirstOrDefault();
        }

        public void RemoveEvent(MarshalArchiveEvent ev)
        {
            Remove(ev);
        }

        /// <summary>
        /// An unknown guid leaves the map unchanged; a known one removes the stored event instance.
        /// </summary>
        public void RemoveEvent(Guid guidEvent)
        {
            MarshalArchiveEvent ev = GetEvent(guidEvent);
            if (ev != null)
            {
                Remove(ev);
            }
        }
    }
}
