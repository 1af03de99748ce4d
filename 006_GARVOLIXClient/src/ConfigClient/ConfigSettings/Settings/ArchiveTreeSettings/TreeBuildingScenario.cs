using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings
{
    /// <summary>
    /// How the archive tree is built (whether the video type filter is free to choose).
    /// </summary>
    public class TreeBuildingScenario : CustomSetting<bool>
    {
        public TreeBuildingScenario(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }

        /// <summary>
        /// The Guid the server keeps this setting under.
        /// </summary>
        public static Guid SettingGuid
        {
            get { return ClientParameters.ArchiveTreeSetting_TreeBuildingScenario; }
        }
    }
}
