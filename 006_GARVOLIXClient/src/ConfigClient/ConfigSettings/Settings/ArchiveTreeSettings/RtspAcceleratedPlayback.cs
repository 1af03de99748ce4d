using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings
{
    /// <summary>
    /// Accelerated playback of archive over RTSP.
    /// </summary>
    public class RtspAcceleratedPlayback : CustomSetting<int>
    {
        public RtspAcceleratedPlayback(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }

        /// <summary>
        /// The Guid the server keeps this setting under.
        /// </summary>
        public static Guid SettingGuid
        {
            get { return ClientParameters.ArchiveTreeSetting_RtspAcceleratedPlayback; }
        }
    }
}
