using GARVOLIX.PluginCore.Base.Ptz;
namespace GARVOLIX.Plugin1.Dahua.Ptz
{
    /// <summary>
    /// PTZ control of Dahua devices.
    /// </summary>
    internal interface IDahuaDevicePtz : IBaseDevicePtz<int>
    {
    }
}
