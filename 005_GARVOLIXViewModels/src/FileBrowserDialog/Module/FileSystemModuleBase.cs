/*
 * Abstract module base that adds no behaviour to ModuleBase and only groups the string constants
 * shared by the file-system browser. The node data classes return an Icons value from
 * NodeImageKey, so changing a value changes the image key every consumer of NodeImageKey receives.
 */
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Module
{
    public abstract class FileSystemModuleBase : ModuleBase
    {
        #region constants

        /// <summary>
        /// Each value is an image lookup key with a "FileSystemModule." prefix; DriveNodeData picks
        /// among the drive keys by DriveType, and the other node classes each return one fixed key.
        /// </summary>
        public static class Icons
        {
            public const string IconFolder = "FileSystemModule.IconFolder";
            public const string IconDrive3_5 = "FileSystemModule.IconDrive3_5";
            public const string IconDriveCDROM = "FileSystemModule.IconDriveCDROM";
            public const string IconDriveFixed = "FileSystemModule.IconDriveFixed";
            public const string IconDriveNetwork = "FileSystemModule.IconDriveNetwork";
            public const string IconDriveNoAccess = "FileSystemModule.IconDriveNoAccess";
            public const string IconFile = "FileSystemModule.IconFile";
            public const string IconDesktop = "FileSystemModule.IconDesktop";
            public const string IconNetworkComputer = "FileSystemModule.IconNetworkComputer";
            public const string IconNetworkComputerShare = "FileSystemModule.IconNetworkComputerShare";
            public const string IconComputer = "FileSystemModule.IconComputer";
            public const string IconNetwork = "FileSystemModule.IconNetwork";
            public const string IconNetworkGroup = "FileSystemModule.IconNetworkGroup";
        }

        #endregion

        #region parameter keys

        /// <summary>
        /// Key string for a parameter, kept beside the icon keys under the same prefix.
        /// </summary>
        public static class ParameterKeys
        {
            public const string SelectedServer = "FileSystemModule.SelectedServer";
        }

        #endregion
    }
}
