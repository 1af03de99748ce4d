using System;
using GARVOLIX.PluginCore.Enums;


namespace GARVOLIX.PluginCore.Info.Settings
{
    /// <summary>
    /// model information manach about settings track
    /// </summary>
    [Serializable]
    public class SettingsInformationInfo : BaseInfo
    {
        /// <summary>
        /// channel number for the intended one track
        /// </summary>
        public int ChannelNumber { get; private set; }
        /// <summary>
        /// templete information configuration
        /// </summary>
        public Guid TemplateTypeGuid { get; private set; }

        /// <summary>
        /// new instance of SettingsInformationInfo
        /// </summary>
        /// <param name="deviceInfo">device full info</param>
        /// <param name="channelNumber">channel number for the intended one track</param>
        /// <param name="templateTypeGuid">templete information configuration</param>
        public SettingsInformationInfo(DeviceInfo deviceInfo, int channelNumber, Guid templateTypeGuid)
            : base(deviceInfo)
        {
            // Neither value is checked. The caller decides the channel numbering and whether
            // TemplateTypeGuid is one of the SettingsTypes identifiers.
            ChannelNumber = channelNumber;
            TemplateTypeGuid = templateTypeGuid;
        }
    }
}
