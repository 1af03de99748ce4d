using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings
{
    /// <summary>
    /// The format of channel names in the archive tree.
    /// </summary>
    public class ChannelNameFormat : CustomSetting<string>
    {
        public ChannelNameFormat(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }

        /// <summary>
        /// The Guid the server keeps this setting under.
        /// </summary>
        public static Guid SettingGuid
        {
            get { return ClientParameters.ArchiveTreeSetting_ChannelNameFormat; }
        }
    }
}
