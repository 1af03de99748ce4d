namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Идентификаторы полей настроек обслуживания устройства
    /// </summary>
    public enum MaintenanceFieldType
    {
        /// <summary>
        /// Member names form setting keys through GenerateKey.
        /// </summary>
        ByAutoRebootDay,
        AutoRebootTime,
        AutoDeleteFilesTime
    }
}
