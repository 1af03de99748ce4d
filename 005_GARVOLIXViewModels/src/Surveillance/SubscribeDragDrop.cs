/*
 * Fans drag-and-drop channel additions out to every registered receiver through one shared
 * instance. Receivers join with Subscribe and leave with UnSubscribe. AddChannels passes the same
 * drop target, channel list and position to each receiver in registration order. DropData pairs a
 * drag source with the dragged object.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class SubscribeDragDrop
    {
        readonly List<ISubscribeDragDrop> _list = new List<ISubscribeDragDrop>();

        public static readonly SubscribeDragDrop Instance = new SubscribeDragDrop();

        private SubscribeDragDrop()
        {
        }

        public void Subscribe(ISubscribeDragDrop subscribeDragDrop)
        {
            // Duplicates are not checked, so a receiver subscribed twice gets each call twice.
            _list.Add(subscribeDragDrop);
        }

        public void UnSubscribe(ISubscribeDragDrop subscribeDragDrop)
        {
            _list.Remove(subscribeDragDrop);
        }

        public void AddChannels(IDragSource destionation, IEnumerable<clChannel> list, int position = -1)
        {
            foreach (var subscribeDragDrop in _list)
            {
                subscribeDragDrop.AddChannels(destionation, list, position);
            }
        }
    }

    public class DropData
    {
        public IDragSource DragSource { get; private set; }

        public object Data { get; private set; }

        public DropData(IDragSource dragSource, object data)
        {
            DragSource = dragSource;
            Data = data;
        }
    }
}
