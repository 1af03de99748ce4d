using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin3.Sunell.SessionAutorization
{
    /// <summary>
    /// One SDK session (NVD handle) of a Sunell device.
    /// </summary>
    interface ISunellSessionAutorization : IBaseSessionAutorization<int>
    {
    }
}
