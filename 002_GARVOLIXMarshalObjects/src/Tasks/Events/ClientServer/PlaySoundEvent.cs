/*
 * Event asking for a sound to be played, carrying a preset number and sound trigger parameters.
 * Both values are fixed once the event is built: their setters are private and run only in the
 * constructor and in DeserializeInternal. The stream holds the int preset number, then the
 * parameters object, then the base event fields.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class PlaySoundEvent : EventDataBase
    {
        public const string ID = "PlaySoundEvent";

        public int PresetNumber { get; private set; }

        public MarshalTriggerSoundParameters Parameter { get; private set; }

        public PlaySoundEvent(int presetNumber, MarshalTriggerSoundParameters mParameters)
            : base(ID)
        {
            PresetNumber = presetNumber;
            Parameter = mParameters;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(PresetNumber);
            bw.WriteObject(Parameter);

            base.SerializeInternal(bw);
        }

        #region Deserialization

        protected PlaySoundEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            PresetNumber = br.ReadInt32();
            // Read after the 32-bit preset number, mirroring the write order in SerializeInternal.
            Parameter = br.ReadObject<MarshalTriggerSoundParameters>();

            base.DeserializeInternal(br);
        }

        #endregion
    }
}
