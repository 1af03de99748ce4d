/*
 * Event that carries a server config and a client config, stamped with the local time at which it
 * was created. The server object, the client object and the date are written ahead of the base
 * data, and DeserializeInternal reads them back in exactly that order.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.CustomSerialization;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class ConfigClientEvent : EventDataBase
	{
        public const string ID = "ConfigClientEvent";

        public MarshalConfigServer Server;
        public MarshalConfigClient ConfigClient;
        public DateTime Date;

        public ConfigClientEvent(MarshalConfigServer server, MarshalConfigClient client)
            : base(ID)
        {
            this.Server = server;
            this.ConfigClient = client;
            // DateTime.Now records local time, not UTC.
            this.Date = DateTime.Now;
        }

        /// <summary>
        /// Field order here and in DeserializeInternal must stay identical; the base data always
        /// comes last.
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            bw.WriteObject(ConfigClient);
            bw.Write(Date);
            
            base.SerializeInternal(bw);
        }

        protected ConfigClientEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            ConfigClient = br.ReadObject<MarshalConfigClient>();
            Date = br.ReadDateTime();

            base.DeserializeInternal(br);
        }
    }
}
