namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// Device filter of the Sunell device searcher (SunellClient.DeviceSearcherSetDeviceFilterFlag
    /// takes it as a byte): one bit per device kind, emAll with every bit set.
    /// </summary>
    public enum EmDiscovDevSetSearchFlag : byte
    {
        emAll = 0xFF,
    }
}
