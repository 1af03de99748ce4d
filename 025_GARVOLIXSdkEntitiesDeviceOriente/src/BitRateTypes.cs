namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Тип битрейта: the device's bit rate control code, 0 constant, 1 variable.
    /// </summary>
    public enum BitRateTypes
    {
        Cbr = 0,
        Vbr = 1,
    }
}
