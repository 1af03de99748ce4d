/*
 * Event that carries a changed server configuration to clients. The server object is written ahead
 * of the base event fields (user login and sub-events), and DeserializeInternal reads it back from
 * that same position. The two methods must therefore change together: if one side reorders, the
 * reader takes base fields as server data.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    /// <summary>
    /// Произведено изменение конфигурации ноды, для оповещения клиентов.
    /// </summary>
    [Serializable]
    public class NodeDataChanged : EventDataBase
    {
        public const string ID = "NodeDataChanged";

        public MarshalConfigServer Server;

        #region Ctor
        public NodeDataChanged(MarshalConfigServer server)
            : base(ID)
        {
            Server = server;
        }
        #endregion

        #region Serialization
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);

            base.SerializeInternal(bw);
        }
        #endregion
        #region Deserialization
        protected NodeDataChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();

            base.DeserializeInternal(br);
        }
        #endregion

    }
}
