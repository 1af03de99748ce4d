/*
 * Device settings groups that managers load and send, each valued as a distinct power of two.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Enums
{
    /// <summary>
    /// Типы настроек устройства
    /// </summary>
    public enum DeviceSettingsType
    {
        Common = 0x1,
        Network = 0x2,
        Archive = 0x8,
        DateTimeDstNtp = 0x10,
        Maintainance = 0x20,
        Connections = 0x40
    }
}
