using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    /// <summary>
    /// Opens and closes the SDK logins of Dahua devices.
    /// </summary>
    internal interface IDahuaDeviceAutorization : IBaseDeviceAutorization<int>
    {
    }
}
