/*
 * Client-server task that asks a server for stream information about a channel, given a server id,
 * a vendor id, the channel and a stream type number. RunSync builds the task, runs it and returns
 * the result object as StreamInfoHelper. The serialized form extends the base chain: after the
 * fields written by ClientServerBizTask and DynamicClientServerBizTask come its own version
 * marker, the channel and the stream type. DeserializeInternal must read them in that order.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    [Serializable]
    public class NodeServerOnlineParametersTask : DynamicClientServerBizTask
    {
        public MarshalChannel mChannel { get; set; }

        public uint StreamType { get; set; }

        #region задача

        public const string ID = "NodeServerOnlineParametersTask";

        public const string StageStart = "StageStart";

        public const string StageExecute = "StageExecute";

        /// <summary>
        /// Sets the public ServerId field of DynamicClientServerBizTask here and, through the base
        /// constructor, the _serverId of ClientServerBizTask. The node-limit defaults from
        /// DynamicClientServerBizTask stay in place, and SetDontChangeServerNode is not called.
        /// </summary>
        public NodeServerOnlineParametersTask(string serverId, int vendorId,
            MarshalChannel mChannel, uint streamType)
            : base(ID, serverId)
        {
            ServerId = serverId;
            VendorId = vendorId;

            this.mChannel = mChannel;
            StreamType = streamType;

            // Устанавливаем признаки выполнения задачи на сервере
            _sendOnServer = true;
            TrackMode = BpTrackMode.Track;
            PopulateExceptions = true;
        }

        /// <summary>
        /// Синхронный запуск на стороне сервера.
        /// </summary>
        public static StreamInfoHelper RunSync(string serverId, int vendorId,
            MarshalChannel mChannel, uint streamType)
        {
            var task = new NodeServerOnlineParametersTask(serverId, vendorId, mChannel, streamType);

            var result = task.Run<NodeServerOnlineParametersTask>().Result;
            // The as cast gives null when the result object is not a StreamInfoHelper, so callers
            // must handle null.
            return result.ResultObject as StreamInfoHelper;
        }

        #endregion

        #region Compression-related

        #region Serialization

        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Сериализация
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // Версия структуры
            bw.Write(VersionMark_V0);
            // Сохраняем оригиналы
            bw.WriteObject(mChannel);
            bw.Write(StreamType);
        }
        #endregion // Serialization

        #region Desrialization
        protected NodeServerOnlineParametersTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Десериализация
        /// </summary>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            //Версия структуры
            string ver = br.ReadString();
            // Only the V0 layout is recognised. Any other marker throws before the channel is
            // read, so a new layout needs its own branch here.
            if (ver == VersionMark_V0)
            {
                mChannel = br.ReadObject<MarshalChannel>();
                StreamType = br.ReadUInt32();
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(NodeServerOnlineParametersTask), ver);
            }
        }
        #endregion // Deserialization
        #endregion // Compression-related

        #region Clone

        /// <summary>
        /// Получение копии объекта
        /// </summary>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            var copy = new NodeServerOnlineParametersTask(this, cloneContext);

            return copy;
        }

        public NodeServerOnlineParametersTask(NodeServerOnlineParametersTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Channel and stream type are copied only for the SendOnServer context. Any other
            // context leaves them at null and 0, while the base constructors still copy their own
            // fields.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                mChannel = origin.mChannel;
                StreamType = origin.StreamType;
            }
        }

        #endregion

        public override string GetTaskDescription()
        {
            return TaskResources.NodeServerOnlineParametersTask_SearchCodec;
        }

        public override string GetTaskOperationDescription()
        {
            return GetTaskDescription();
        }

    }
}
