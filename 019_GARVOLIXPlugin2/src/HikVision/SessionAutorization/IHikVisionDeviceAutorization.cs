using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    /// <summary>
    /// HikVision device authorization; opens and shares the SDK login sessions of the devices.
    /// </summary>
    interface IHikVisionDeviceAutorization : IBaseDeviceAutorization<HikSessionId>
    {
    }
}
