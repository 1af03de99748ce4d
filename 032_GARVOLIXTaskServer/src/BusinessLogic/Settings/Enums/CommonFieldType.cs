namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Идентификаторы полей общих настроек устройства
    /// </summary>
    public enum CommonFieldType
    {
        /// <summary>
        /// Member names appear in setting keys through GenerateKey, so renaming one changes the
        /// key.
        /// </summary>
        Name,
        DeviceType,
        SerialNumber,
        ModelName,
        FirmwareVersion,
        AlarmInputNum,
        AlarmOutputNum,
        WebInterfaceAddress
    }
}
