using System;

namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
    /// <summary>
    /// Answer to whether a record folder may be added: Error tells why it may not, Message warns
    /// about a folder that may be added but already holds data. Both are null when all is well.
    /// </summary>
    [Serializable]
    public class MarshalCanCreateFolder
    {
        public string Error { get; set; }

        public string Message { get; set; }
    }
}
