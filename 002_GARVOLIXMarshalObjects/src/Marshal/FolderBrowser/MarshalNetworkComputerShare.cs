using System;

namespace GARVOLIX.MarshalObjects.Marshal.FolderBrowser
{
    /// <summary>
    /// A shared folder of a network computer, by its name and UNC path.
    /// </summary>
    [Serializable]
    public class MarshalNetworkComputerShare
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
