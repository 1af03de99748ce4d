using System;

namespace GARVOLIX.MarshalObjects.Marshal.FolderBrowser
{
    /// <summary>
    /// A drive of a server, by its name and root path.
    /// </summary>
    [Serializable]
    public class MarshalDriver
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }
}
