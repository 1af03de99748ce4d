using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// A user of the system, with the roles he holds and the channels he may watch.
    /// </summary>
    [Serializable]
    public class MarshalUser : MarshalObject
    {
        private List<Guid> _roles = new List<Guid>();
        private List<Guid> _channels = new List<Guid>();

        public string Login { get; set; }

        /// <summary>
        /// The password hash as kept in the database, or the plain password a client sends to set
        /// a new one.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Set when Password already holds the stored hash, so the server saves it as it is.
        /// </summary>
        public bool DontNeedHashedPassword { get; set; }

        public DateTime Date { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The Guids of the user's roles.
        /// </summary>
        public List<Guid> Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        /// <summary>
        /// The Guids of the channels the user may watch.
        /// </summary>
        public List<Guid> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }
    }
}
