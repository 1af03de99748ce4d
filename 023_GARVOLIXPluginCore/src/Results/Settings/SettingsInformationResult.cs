using System;
using GARVOLIX.PluginCore.Info.Settings;

namespace GARVOLIX.PluginCore.Results.Settings
{
    /// <summary>
    /// track configuration result
    /// </summary>
    [Serializable]
    public sealed class SettingsInformationResult : BaseInformationResult
    {
        /// <summary>
        /// info track configuration
        /// </summary>
        public SettingsInformationInfo Info { get; private set; }

        /// <summary>
        /// setting track configuration result
        /// </summary>
        public SettingsInitializationResult InitializationResult { get; private set; }

        /// <summary>
        /// new instance SettingsInformationResult
        /// </summary>
        /// <param name="info">info setting track</param>
        /// <param name="settingsResult">result setting track</param>
        /// <param name="executeResult">execute task result</param>
        public SettingsInformationResult(SettingsInformationInfo info, SettingsInitializationResult settingsResult, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Both parts are kept as passed, including null. Nothing here ties their presence to
            // ExecuteResult.
            Info = info;
            InitializationResult = settingsResult;
        }
    }
}
