/*
 * Message describing a service process: its process id, IP, service name, display name, and
 * whether it is working. Fields are written after the base message data in a fixed order and read
 * back in the same order, so adding a field means changing both methods together.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Messages.Satellite
{
    /// <summary>
    /// Сообщение с клиента к экспорту о запросе
    /// </summary>
    [Serializable]
    public class SatelliteInformationMessage : MessageBase
    {
        public const string ID = "SatelliteInformationMessage";

        #region Variables
        public int IdProccess;
        public string IP;
        public string ServiceName;
        public string ServiceDisplayName;
        public bool IsWork;
        #endregion Variables

        #region Constructors

        public SatelliteInformationMessage()
            : base(ID)
        { }
        #endregion Constructors

        #region Serialization

        public override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            // Write order is process id, IP, service name, display name, then the working flag.
            bw.Write(IdProccess);
            bw.Write(IP);
            bw.Write(ServiceName);
            bw.Write(ServiceDisplayName);
            bw.Write(IsWork);
        }

        protected SatelliteInformationMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            IdProccess = br.ReadInt32();
            IP = br.ReadString();
            ServiceName = br.ReadString();
            ServiceDisplayName = br.ReadString();
            // There is no version mark, so both ends must use the same field layout.
            IsWork = br.ReadBoolean();
        }
        #endregion Serialization
    }
}
