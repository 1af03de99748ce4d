using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.ConfigClient
{
    /// <summary>
    /// Automatic login of a client workplace: the server it connects to and the user it logs in
    /// as without asking.
    /// </summary>
    [Serializable]
    public class MarshalAutoLoginClient : MarshalObject
    {
        public bool IsAutoEnter { get; set; }

        public Guid ConfigClientGuid { get; set; }

        public MarshalConfigClient ConfigClient { get; set; }

        public Guid ConfigServerGuid { get; set; }

        public MarshalConfigServer ConfigServer { get; set; }

        public Guid UserGuid { get; set; }
    }
}
