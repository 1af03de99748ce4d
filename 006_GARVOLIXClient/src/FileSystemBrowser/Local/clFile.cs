namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A file of this computer's file system.
    /// </summary>
    public class clFile : clObject
    {
        public string Path { get; set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public clFile(string path)
        {
            Path = path;
        }
    }
}
