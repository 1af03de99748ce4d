using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.FolderBrowser
{
    /// <summary>
    /// A folder on a server's disk, as the server's folder browser shows it: its subfolders and
    /// the names of its files.
    /// </summary>
    [Serializable]
    public class MarshalFolder
    {
        private List<MarshalFolder> _folders = new List<MarshalFolder>();
        private List<string> _files = new List<string>();

        public string Name { get; set; }

        public string Path { get; set; }

        public List<MarshalFolder> Folders
        {
            get { return _folders; }
            set { _folders = value; }
        }

        public List<string> Files
        {
            get { return _files; }
            set { _files = value; }
        }
    }
}
