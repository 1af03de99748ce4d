namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Идентификаторы полей сетевых настроек устройства
    /// </summary>
    public enum NetworkFieldType
    {
        /// <summary>
        /// Member names form setting keys, for example "group_Network-field_Dhcp".
        /// </summary>
        IpVer,
        Dhcp,
        Ip,
        SubnetMask,
        DefaultGateway,
        PrimaryDns,
        SecondaryDns
    }
}
