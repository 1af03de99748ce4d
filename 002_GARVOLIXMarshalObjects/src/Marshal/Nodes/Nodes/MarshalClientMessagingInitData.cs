using System;

namespace GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes
{
    /// <summary>
    /// Sent by a client to open messaging with a server.
    /// </summary>
    [Serializable]
    public class MarshalClientMessagingInitData
    {
    }
}
