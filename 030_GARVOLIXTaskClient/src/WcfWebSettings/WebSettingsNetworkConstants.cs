namespace GARVOLIX.TaskClient.WcfWebSettings
{
    /// <summary>
    /// Типы подключений к IWebSettingsFacade
    /// </summary>
    public static class WebSettingsNetworkConstants
    {
        /// <summary>
        /// Тип подключения к IWebSettingsFacade
        /// </summary>
        public const string WebSettingsFacade = "WebSettingsFacade";
    }
}
