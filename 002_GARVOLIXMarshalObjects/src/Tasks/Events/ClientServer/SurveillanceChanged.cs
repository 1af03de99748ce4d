/*
 * Event carrying one surveillance grid, written with WriteObject before the EventDataBase data and
 * read back in the same order.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;

    [Serializable]
    public class SurveillanceChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "SurveillanceChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalSurvGrid Surveillance;

        #endregion

        #region Constructors: Public

        public SurveillanceChanged(MarshalSurvGrid surveillance)
            : base(ID)
        {
            // Stores the grid reference as given; no copy is made here.
            Surveillance = surveillance;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Surveillance);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected SurveillanceChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Surveillance = br.ReadObject<MarshalSurvGrid>();

            // The base reads after the grid because SerializeInternal wrote the grid first.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
