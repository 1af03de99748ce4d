using System;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes
{
    /// <summary>
    /// The identity of this server node, made once on first start and kept in the settings.
    /// </summary>
    [Serializable]
    public class MarshalNodeSettings : MarshalObject
    {
        public string ServerId { get; set; }
    }
}
