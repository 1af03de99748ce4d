using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Ptz
{
    /// <summary>
    /// PTZ control of HikVision devices.
    /// </summary>
    interface IHikVisionDevicePtz : IBaseDevicePtz<HikSessionId>
    {
    }
}
