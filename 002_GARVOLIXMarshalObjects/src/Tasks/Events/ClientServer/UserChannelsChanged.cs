/*
 * Event telling clients that a user's rights have changed, carrying that user. The user object is
 * written before the base event fields (login and sub-events) and is read back first in
 * DeserializeInternal. The two calls must keep the same order in both methods.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    [Serializable]
    public class UserChannelsChanged : EventDataBase
    {
        public const string ID = "UserChannelsChanged";

        /// <summary>
        /// Пользователь для которого изменились права.
        /// </summary>
        public MarshalUser User;

        #region Ctor
        public UserChannelsChanged(MarshalUser user)
            : base(ID)
        {
            User = user;
        }
        #endregion

        #region Serialization
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(User);

            base.SerializeInternal(bw);
        }
        #endregion
        #region Deserialization
        protected UserChannelsChanged(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            User = br.ReadObject<MarshalUser>();

            base.DeserializeInternal(br);
        }
        #endregion
    }
}
