using System;

namespace GARVOLIX.MarshalObjects.Marshal.FolderBrowser
{
    /// <summary>
    /// A workgroup or domain of the network the server sees.
    /// </summary>
    [Serializable]
    public class MarshalNetworkGroup
    {
        public string Name { get; set; }
    }
}
