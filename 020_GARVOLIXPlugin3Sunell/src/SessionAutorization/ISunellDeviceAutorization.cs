using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin3.Sunell.SessionAutorization
{
    /// <summary>
    /// Sunell device authorization; opens and shares the SDK sessions of the devices.
    /// </summary>
    interface ISunellDeviceAutorization : IBaseDeviceAutorization<int>
    {
        void AutoCloseSessionId(string ip, ushort port);
    }
}
