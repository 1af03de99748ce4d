namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Тип устройства. Each kind has one value; the vendor code names it in the SDK's words (Ipc,
    /// Dvr...) and the server's converters in the long form (IPCamera, DVR...), so those names are
    /// aliases of the same value. Dvs is the dome camera kind (IPDomeCamera). The codes (stored as the
    /// device's type id) are those of the plug-ins' DeviceTypes, numbered from 1 so that 0 is no kind.
    /// </summary>
    public enum DeviceTypes
    {
        Other = 1,
        OtherDevice = Other,
        Ipc = 2,
        IPCamera = Ipc,
        Dvr = 3,
        DVR = Dvr,
        Nvr = 4,
        NVR = Nvr,
        Nvs = 5,
        NVS = Nvs,
        Nvd = 6,
        NVD = Nvd,
        Svr = 7,
        SVR = Svr,
        PcNvr = 8,
        PCNVR = PcNvr,
        HDvr = 9,
        HDVR = HDvr,
        Dvs = 10,
        IPDomeCamera = Dvs,
    }
}
