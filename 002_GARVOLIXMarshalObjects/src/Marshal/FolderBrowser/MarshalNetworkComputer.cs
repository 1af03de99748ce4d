using System;

namespace GARVOLIX.MarshalObjects.Marshal.FolderBrowser
{
    /// <summary>
    /// A computer of a network group.
    /// </summary>
    [Serializable]
    public class MarshalNetworkComputer
    {
        public string Name { get; set; }

        public MarshalNetworkGroup Group { get; set; }
    }
}
