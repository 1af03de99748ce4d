using System;

namespace GARVOLIX.MarshalObjects.Marshal.Configs
{
    /// <summary>
    /// A client workplace of the configuration system, known by its address or host name.
    /// </summary>
    [Serializable]
    public class MarshalConfigClient : MarshalObject
    {
        public Guid ConfigSystemGuid { get; set; }

        public string IP { get; set; }
    }
}
