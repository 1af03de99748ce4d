namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Типы настроек канала устройства
    /// </summary>
    public enum ChannelSettingsType
    {
        /// <summary>
        /// Channel groups are kept apart from DeviceSettingsType, so device SendForDevice filters
        /// them out.
        /// </summary>
        Encoder,
        WaterMark,
        Masking
    }
}
