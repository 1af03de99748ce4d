using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - ICustomSettingFacade

    /// <summary>
    /// Contract for the system's custom settings (archive tree settings and the like), each known
    /// by its Guid.
    /// </summary>
    [ServiceContract]
    public interface ICustomSettingFacade : IFacadeBase<MarshalCustomSetting>
    {
    }

    #endregion
}
