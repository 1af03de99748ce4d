/*
 * Event carrying a server, an alarm rule, trigger window parameters, a date supplied by the caller
 * and an active flag. SerializeInternal writes these fields first and the EventDataBase data last.
 * DeserializeInternal reads in exactly the same order, so a new field must be added at the same
 * position in both methods.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
    using GARVOLIX.MarshalObjects.Marshal.Configs;

    [Serializable]
    public class AlarmEvent : EventDataBase
    {
        #region Constants: Public

        public const string ID = "AlarmEvent";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalConfigServer Server;
        public MarshalAlarmRule AlarmRule;
        /// <summary>
        /// The private setter means only the constructor and DeserializeInternal assign this.
        /// </summary>
        public MarshalTriggerWindowParameters Parameter { get; private set; }
        /// <summary>
        /// Unlike several sibling events, the date comes from the caller rather than from
        /// DateTime.Now.
        /// </summary>
        public DateTime Date;
        public bool IsActive;

        #endregion

        #region Constructors: Public

        public AlarmEvent(
            MarshalConfigServer server,
            MarshalAlarmRule alarmRule,
            MarshalTriggerWindowParameters mParameters,
            DateTime date,
            bool isActive)
            : base(ID)
        {
            Server = server;
            AlarmRule = alarmRule;
            Parameter = mParameters;
            Date = date;
            IsActive = isActive;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Server);
            bw.WriteObject(AlarmRule);
            bw.WriteObject(Parameter);
            bw.Write(Date);
            bw.Write(IsActive);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected AlarmEvent(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Server = br.ReadObject<MarshalConfigServer>();
            AlarmRule = br.ReadObject<MarshalAlarmRule>();
            Parameter = br.ReadObject<MarshalTriggerWindowParameters>();
            Date = br.ReadDateTime();
            // This is the last of the event's own fields; the base class data follows in the
            // stream.
            IsActive = br.ReadBoolean();

            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
