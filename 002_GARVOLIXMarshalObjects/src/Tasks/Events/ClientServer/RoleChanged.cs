/*
 * Event carrying a security role and a list of users. The stream holds the role, a user count,
 * each user in turn and then the EventDataBase data. Deserialization mirrors this and always
 * rebuilds Users as a new list.
 */
namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;
    using GARVOLIX.MarshalObjects.Marshal.Security;

    [Serializable]
    public class RoleChanged : EventDataBase
    {
        #region Constants: Public

        /// <summary>
        /// Event type id handed to the base constructor.
        /// </summary>
        public const string ID = "RoleChanged";

        #endregion

        #region Constants: Private

        #endregion

        #region Properties: Public

        public MarshalRole Role;
        public List<MarshalUser> Users; 

        #endregion

        #region Constructors: Public

        public RoleChanged(MarshalRole role, List<MarshalUser> users )
            : base(ID)
        {
            Role = role;
            Users = users;
        }

        #endregion

        #region Methods: Private

        #region Methods: Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.WriteObject(Role);
            if (Users == null)
            {
                // A null list is written as count 0, so the reader gets an empty list, not null.
                bw.Write(0);
            }
            else
            {
                bw.Write(Users.Count);
                foreach (var user in Users)
                {
                    bw.WriteObject(user);
                }
            }

            base.SerializeInternal(bw);
        }

        #endregion

        #region Methods: Deserialization

        /// <summary>
        /// Adds nothing beyond the base deserialization constructor.
        /// </summary>
        protected RoleChanged(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            Role = br.ReadObject<MarshalRole>();
            int count = br.ReadInt32();
            // A negative count stops reading with a SerializationException that names the count,
            // for example "Invalid user count: -1".
            if (count < 0)
            {
                throw new SerializationException("Invalid user count: " + count);
            }

            Users = new List<MarshalUser>();

            // A count of 3, for example, reads exactly three users, and then the base class data
            // follows.
            for (int i = 0; i < count; i++)
            {
                Users.Add(br.ReadObject<MarshalUser>());
            }

            base.DeserializeInternal(br);
        }

        #endregion

        #endregion
    }
}
