/*
 * Provides one shared registry of VideoTypeData keyed by record event type, giving names, search
 * order and brushes for each kind of recording. VideoTypes returns the live dictionary, and Clear
 * empties it, so anything registered earlier must be set again afterwards.
 */
using System.Collections.Generic;
using System.Windows.Media;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Utils.Generics;
using GARVOLIX.ViewModels.Holders.Data;

namespace GARVOLIX.ViewModels.Holders
{
    public class VideoTypeHolder : GenericSimpleHolder<MarshalRecordEventType, VideoTypeData>
    {
        public static readonly VideoTypeHolder Instance = new VideoTypeHolder();
        private VideoTypeHolder() : base(true) { }
        public void SetData(MarshalRecordEventType eventType, VideoTypeData data)
        {
            SetValue(eventType, data);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public Dictionary<MarshalRecordEventType, VideoTypeData> VideoTypes { get { return _collection; } }

        public SolidColorBrush GetColor(MarshalRecordEventType eventType)
        {
            // Color is null for entries created without a hex string, so callers can receive a
            // null brush here.
            return GetValue(eventType).Color;
        }
    }
}
