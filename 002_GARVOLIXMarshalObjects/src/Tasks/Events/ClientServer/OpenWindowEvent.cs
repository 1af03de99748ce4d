/*
 * Event carrying a surveillance grid and trigger window parameters. Both objects are written
 * through WriteObject before the EventDataBase data and read back in the same order.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
    using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

    [Serializable]
    public class OpenWindowEvent : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id passed to the base constructor.
        /// </summary>
        public const string ID = "OpenWindowEvent";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        /// <summary>
        /// Both properties have private setters, so only the constructor and DeserializeInternal
        /// assign them.
        /// </summary>
        public MarshalSurvGrid SurvGrid { get; private set; }
        public MarshalTriggerWindowParameters Parameter { get; private set; }

        #endregion

        #region Constructors: Public

        public OpenWindowEvent(
            MarshalSurvGrid survGrid,
            MarshalTriggerWindowParameters mParameters)
            : base(ID)
        {
            SurvGrid = survGrid;
            Parameter = mParameters;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(SurvGrid);
            // Grid first, then parameters; DeserializeInternal expects this order.
            bw.WriteObject(Parameter);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected OpenWindowEvent(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            SurvGrid = br.ReadObject<MarshalSurvGrid>();
            Parameter = br.ReadObject<MarshalTriggerWindowParameters>();

            // The base class data is read after the event's own fields, mirroring
            // SerializeInternal.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
