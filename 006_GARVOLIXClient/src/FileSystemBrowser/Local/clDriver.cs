/*
 * Lists this machine's drives through DriveInfo.GetDrives and keeps each one's name, root path and
 * drive type as taken when the object is built.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARVOLIX.Client.FileSystemBrowser.Local
{
    /// <summary>
    /// A drive of this computer.
    /// </summary>
    public class clDriver : clObject
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public DriveType DriveType { get; set; }

        /// <summary>
        /// The values are read once here, so later changes to the drive do not show in this object.
        /// </summary>
        public clDriver(DriveInfo driveInfo)
        {
            Name = driveInfo.Name;
            Path = driveInfo.RootDirectory.FullName;
            DriveType = driveInfo.DriveType;
        }

        public static List<clDriver> GetAll()
        {
            return DriveInfo.GetDrives().Select(driveInfo => new clDriver(driveInfo)).ToList();
        }
    }
}
