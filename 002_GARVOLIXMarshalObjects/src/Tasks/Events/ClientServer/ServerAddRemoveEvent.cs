/*
 * Event announcing that a server was added to or removed from the configuration, carrying the
 * server and its state. The server object is written first, then the state as a 32-bit integer,
 * then the base event fields. DeserializeInternal reads them in that order.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class ServerAddRemoveEvent : EventDataBase
    {
        public const string ID = "ServerAddRemoveEvent";

        /// <summary>
        /// Событие на добавление/удаление сервера
        /// </summary>
        public MarshalConfigServer Server;

        public ConfigServerState State;

        #region Ctor
        public ServerAddRemoveEvent(MarshalConfigServer server, ConfigServerState state)
            : base(ID)
        {
            Server = server;
            State = state;
        }
        #endregion

        #region Serialization
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            bw.Write((int)State);

            base.SerializeInternal(bw);
        }
        #endregion
        #region Deserialization
        protected ServerAddRemoveEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            // The cast accepts any integer, so a value outside the ConfigServerState members
            // arrives unchanged. Changing the enum's numeric values changes how stored values read
            // back.
            State = (ConfigServerState)br.ReadInt32();

            base.DeserializeInternal(br);
        }
        #endregion
    }
}
