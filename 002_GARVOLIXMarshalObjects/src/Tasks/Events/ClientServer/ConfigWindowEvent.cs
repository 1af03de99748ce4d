/*
 * Event that carries a single config window object. SerializeInternal writes the object before the
 * base data, and DeserializeInternal reads it in the same order, so the two methods must stay in
 * step.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class ConfigWindowEvent : EventDataBase
    {
        public const string ID = "ConfigWindowEvent";

        public MarshalConfigWindow ConfigWindow;

        public ConfigWindowEvent(MarshalConfigWindow configWindow)
            : base(ID)
        {
            this.ConfigWindow = configWindow;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // The object goes ahead of the base data, so DeserializeInternal has to read it first.
            bw.WriteObject(ConfigWindow);

            base.SerializeInternal(bw);
        }

        protected ConfigWindowEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            ConfigWindow = br.ReadObject<MarshalConfigWindow>();

            base.DeserializeInternal(br);
        }
    }
}
