using GARVOLIX.PluginCore.Base.Ptz;

namespace GARVOLIX.Plugin4.XM.Ptz
{
    /// <summary>
    /// PTZ control of XM devices.
    /// </summary>
    interface IXmDevicePtz : IBaseDevicePtz<int>
    {
    }
}
