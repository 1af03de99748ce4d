/*
 * Event carrying one user, written ahead of the EventDataBase data and read back in the same
 * order.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Security;

    [Serializable]
    public class UserChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "UserChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalUser User;

        #endregion

        #region Constructors: Public

        public UserChanged(MarshalUser user)
            : base(ID)
        {
            User = user;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(User);

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected UserChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            User = br.ReadObject<MarshalUser>();

            // The base data comes after the user in the stream, so this call must stay last.
            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
