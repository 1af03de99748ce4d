/*
 * Holds one process-wide cache of archive event lists whose entries expire after
 * ClientParameters.EventIntersectionExpirationInterval seconds; the private constructor leaves
 * Instance as the only object.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Archive;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.Helpers
{
    class EventWithRecordsCache : GenericSimpleCache<List<clArchiveEvent>>
    {
        private EventWithRecordsCache(TimeSpan liveInterval) : base(liveInterval)
        { }

        public static readonly EventWithRecordsCache Instance = new EventWithRecordsCache(TimeSpan.FromSeconds(ClientParameters.EventIntersectionExpirationInterval));
    }
}
