using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    /// <summary>
    /// XM device authorization; opens and shares the SDK login sessions of the devices.
    /// </summary>
    interface IXmDeviceAutorization : IBaseDeviceAutorization<int>
    {
    }
}
