using GARVOLIX.PluginCore.Base.Ptz;
namespace GARVOLIX.Plugin3.Sunell.Ptz
{
    /// <summary>
    /// PTZ control of Sunell devices.
    /// </summary>
    interface ISunellDevicePtz : IBaseDevicePtz<int>
    {
    }
}
