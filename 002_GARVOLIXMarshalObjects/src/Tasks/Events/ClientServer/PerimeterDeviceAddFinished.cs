/*
 * Event marking the end of adding perimeter devices, carrying a Guid and a manual flag.
 * Serialization writes the Guid, then the flag, then the base event fields. DeserializeInternal
 * reads the same three parts in the same order, so any new field must go in at the matching point
 * in both methods.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class PerimeterDeviceAddFinished : EventDataBase
    {
        public const string ID = "PerimeterDeviceAddFinished";

        public Guid Guid;
        public bool IsManual;

        public PerimeterDeviceAddFinished(Guid guid, bool isManual)
            : base(ID)
        {
            Guid = guid;
            IsManual = isManual;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(Guid);
            bw.Write(IsManual);

            base.SerializeInternal(bw);
        }

        #region Deserialization

        protected PerimeterDeviceAddFinished(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Guid = br.ReadGuid();
            IsManual = br.ReadBoolean();

            base.DeserializeInternal(br);
        }

        #endregion
    }
}
