namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Тревоги устройства: an alarm input of the device.
    /// </summary>
    public enum DeviceAlarmTypes
    {
        Alarm = 1,
    }
}
