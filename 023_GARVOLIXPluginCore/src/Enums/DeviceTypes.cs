namespace GARVOLIX.PluginCore.Enums
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no device type. The plug-ins name the
    /// kinds in their SDK's words; those names are aliases of the kind they fold into.
    /// </summary>
    public enum DeviceTypes
    {
        Other = 1,
        Unknown = Other,
        Undefined = Other,
        NotDefinite = Other,
        IncompatibleDevice = Other,
        DecoderPanelStorage = Other,
        Ipc = 2,
        Camera = Ipc,
        IpCamera = Ipc,
        IpChannel = Ipc,
        PTZCamera = Ipc,
        Dvr = 3,
        DVR = Dvr,
        SingleChannelDvr = Dvr,
        Nvr = 4,
        NVR = Nvr,
        Nvs = 5,
        NVS = Nvs,
        Encoder = Nvs,
        TransmissionEquipment = Nvs,
        ChannelBox = Nvs,
        Nvd = 6,
        Decoder = Nvd,
        Svr = 7,
        NAS = Svr,
        PcNvr = 8,
        HDvr = 9,
        Hvr = HDvr,
        Vr = HDvr,
        Dvs = 10
    }
}
