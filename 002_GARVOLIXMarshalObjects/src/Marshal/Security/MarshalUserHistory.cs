using System;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// A record of a user's login.
    /// </summary>
    [Serializable]
    public class MarshalUserHistory : MarshalObject
    {
        public Guid UserGuid { get; set; }

        public DateTime LastLoggedTime { get; set; }
    }
}
