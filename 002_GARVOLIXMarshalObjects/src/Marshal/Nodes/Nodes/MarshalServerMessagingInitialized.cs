using System;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes
{
    /// <summary>
    /// A server's acknowledgement that messaging is open.
    /// </summary>
    [Serializable]
    public class MarshalServerMessagingInitialized
    {
    }
}
