namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Идентификаторы полей настроек подключений устройства
    /// </summary>
    public enum ConnectionFieldType
    {
        /// <summary>
        /// Member names form setting keys, so renaming them changes those keys.
        /// </summary>
        MaxConnections,
        TcpPort,
        HttpPort,
        RtspPort
    }
}
