using System;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes
{
    /// <summary>
    /// Sent by a server to open messaging with another server.
    /// </summary>
    [Serializable]
    public class MarshalServerMessagingInitData
    {
    }
}
