/*
 * Event raised for a preset transfer tied to an alarm. It carries the channel where the alarm was
 * detected, the alarm rule, the preset transfer trigger parameters, the detection time and an
 * active flag. Serialization writes the three objects, then the time, then the flag, and only
 * after them the base event fields. DeserializeInternal reads them back in the same order.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class PresetTransferEvent : EventDataBase
    {
        public const string ID = "PresetTransferEvent";

        /// <summary>
        /// Канал, на котором была детектирована тревога
        /// </summary>
        public MarshalChannel Channel;
        /// <summary>
        /// Правило, которое привело к тревоге.
        /// </summary>
        public MarshalAlarmRule AlarmRule;
        /// <summary>
        /// Параметры правила тревоги
        /// </summary>
        public MarshalTriggerPresetTransferParameters Parameter { get; private set; }
        /// <summary>
        /// Время детекции тревоги
        /// </summary>
        public DateTime Date;

        public bool IsActive;

        /// <summary>
        /// Stores the arguments as given; none of them is checked for null.
        /// </summary>
        public PresetTransferEvent(MarshalChannel channel, MarshalAlarmRule alarmRule, MarshalTriggerPresetTransferParameters mParameters, DateTime date, bool isActive)
            : base(ID)
        {
            Channel = channel;
            AlarmRule = alarmRule;
            Parameter = mParameters;
            Date = date;
            IsActive = isActive;
        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Channel);
            bw.WriteObject(AlarmRule);
            bw.WriteObject(Parameter);
            bw.Write(Date);
            bw.Write(IsActive);

            base.SerializeInternal(bw);
        }

        #region Deserialization

        protected PresetTransferEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            // These reads match the writes in SerializeInternal one for one: channel, alarm rule,
            // parameters. Swapping any two would hand one type's data to another type's reader.
            Channel = br.ReadObject<MarshalChannel>();
            AlarmRule = br.ReadObject<MarshalAlarmRule>();
            Parameter = br.ReadObject<MarshalTriggerPresetTransferParameters>();
            Date = br.ReadDateTime();
            IsActive = br.ReadBoolean();

            base.DeserializeInternal(br);
        }

        #endregion
    }
}
