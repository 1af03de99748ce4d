/*
 * Base for events passed between client and server. Each event records its type id and the login
 * of the client that created it, and it may nest sub-events to any depth. GetObjectData and the
 * matching constructor pack the type id and the virtual SerializeInternal output into one byte
 * array, and subclasses extend SerializeInternal and DeserializeInternal. GetEvents searches the
 * event and all its nested sub-events.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events
{
    [Serializable]
    public abstract class EventDataBase : ItemData, ISerializable
    {
        /// <summary>
        /// Идентификатор события
        /// </summary>
        public readonly string EventTypeId;

        /// <summary>
        /// Авторизованный логин пользователя, выполнившего событие.
        /// </summary>
        public string UserLogin
        {
            get { return _userLogin; }
        }

        [NonSerialized]
        private string _sourceServerId;
        /// <summary>
        /// Filled from the client login at construction and carried through serialization. By
        /// contrast, _sourceServerId is marked NonSerialized and is not written by
        /// SerializeInternal, so after deserialization it stays null until set.
        /// </summary>
        private string _userLogin = "";
        /// <summary>
        /// В какой базе было создано данное событие
        /// </summary>
        public string SourceServerId
        {
            get { return _sourceServerId; }
            set { _sourceServerId = value; }
        }

        /// <summary>
        /// Под-события
        /// </summary>
        public readonly List<EventDataBase> SubEvents = new List<EventDataBase>();

        protected EventDataBase(string eventTypeId)
        {
            EventTypeId = eventTypeId;
            _userLogin = ContextDataHelper.GetClientLogin();
        }

        public List<E> GetEvents<E>(E ev) where E : EventDataBase
        {
            List<E> list = new List<E>();
            GetEvents<E>(ev, list);
            return list;
        }

        /// <summary>
        /// This is a pre-order walk: the event is tested before its sub-events. For a parent with
        /// sub-events A and B, where A has its own sub-event C, the list order is parent, A, C, B.
        /// The cast holds because CheckEquality passes only when this event has the same runtime
        /// type as ev.
        /// </summary>
        private void GetEvents<E>(E ev, List<E> list) where E : EventDataBase
        {
            if (CheckEquality(this, ev))
                list.Add((E)this);

            foreach (EventDataBase data in SubEvents)
            {
                data.GetEvents(ev, list);
            }
        }

        public List<E> GetEvents<E>() where E : EventDataBase
        {
            List<E> list = new List<E>();
            GetEvents<E>(list);
            return list;
        }

        private void GetEvents<E>(List<E> list) where E : EventDataBase
        {
            // Unlike the search by ev, this matches by type alone, so events of classes derived
            // from E are collected too.
            if (this is E)
                list.Add((E)this);

            foreach (EventDataBase data in SubEvents)
            {
                data.GetEvents<E>(list);
            }
        }

        #region Serializable
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                using (var bw = new CustomBinaryWriter(ms))
                {
                    bw.Write(EventTypeId);
                    SerializeInternal(bw);
                }

                // The whole event, its type id first, is stored as one byte array under the key
                // "_"; the constructor below reads that key.
                info.AddValue("_", ms.ToArray());
            }
        }

        protected virtual void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(UserLogin);

            bw.Write(SubEvents.Count);
            foreach (EventDataBase eventData in SubEvents)
            {
                bw.Write(eventData.EventTypeId);
                eventData.SerializeInternal(bw);
            }
        }

        protected EventDataBase(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new System.IO.MemoryStream((byte[])info.GetValue("_", typeof(byte[]))))
            {
                using (var br = new CustomBinaryReader(ms))
                {
                    EventTypeId = br.ReadString();
                    DeserializeInternal(br);
                }
            }
        }

        protected virtual void DeserializeInternal(CustomBinaryReader br)
        {
            _userLogin = br.ReadString();

            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var eventTypeId = br.ReadString();
                // Sub-events have no GetObjectData wrapper. The instance comes from
                // EventTypeHolder by the type id that SerializeInternal wrote, then reads its own
                // fields straight from the shared reader. A count of zero reads nothing more.
                var subEvent = EventTypeHolder.Instance.GetEventInstance(eventTypeId);
                subEvent.DeserializeInternal(br);
                SubEvents.Add(subEvent);
            }
        }
        #endregion
    }
}
