/*
 * Event marking the start of adding perimeter devices, with a Guid, a manual flag and a device
 * count. The stream holds the Guid, the flag and the 32-bit count ahead of the base event fields,
 * and DeserializeInternal reads them back in that order. The fields carry no version marker, so
 * both methods must stay in step.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class PerimeterDeviceAddStarted : EventDataBase
    {
        public const string ID = "PerimeterDeviceAddStarted";

        public Guid Guid;
        public bool IsManual;
        public int DevicesCount;

        public PerimeterDeviceAddStarted(Guid guid, bool isManual, int devicesCount)
            : base(ID)
        {
            Guid = guid;
            IsManual = isManual;
            DevicesCount = devicesCount;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(Guid);
            bw.Write(IsManual);
            bw.Write(DevicesCount);

            base.SerializeInternal(bw);
        }

        #region Deserialization

        protected PerimeterDeviceAddStarted(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Guid = br.ReadGuid();
            IsManual = br.ReadBoolean();
            DevicesCount = br.ReadInt32();

            base.DeserializeInternal(br);
        }

        #endregion
    }
}
