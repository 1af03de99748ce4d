namespace GARVOLIX.PluginCore.Enums
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no device type.
    /// </summary>
    public enum DeviceTypes
    {
        Other = 1,
        Ipc = 2,
        Dvr = 3,
        Nvr = 4,
        Nvs = 5,
        Nvd = 6,
        Svr = 7,
        PcNvr = 8,
        HDvr = 9,
        Dvs = 10
    }
}
