namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Статус устройства или подключения к нему. Connected and NotAvailable keep the codes of
    /// MarshalDeviceStatuses, so a status passed on to the marshal layer keeps its meaning.
    /// </summary>
    public enum DeviceStatuses
    {
        Connected = 0,
        NotAvailable = 1,
        Connecting = 2,
        Disconnected = 3,
    }
}
