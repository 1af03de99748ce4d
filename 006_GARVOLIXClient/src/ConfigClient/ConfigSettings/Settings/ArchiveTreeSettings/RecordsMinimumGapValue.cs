using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings
{
    /// <summary>
    /// The smallest gap between records that splits them in the archive tree.
    /// </summary>
    public class RecordsMinimumGapValue : CustomSetting<int>
    {
        public RecordsMinimumGapValue(MarshalCustomSetting mSetting)
            : base(mSetting)
        {
        }

        /// <summary>
        /// The Guid the server keeps this setting under.
        /// </summary>
        public static Guid SettingGuid
        {
            get { return ClientParameters.ArchiveTreeSetting_RecordsMinimumGapValue; }
        }
    }
}
