using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    /// <summary>
    /// Custom settings records.
    /// </summary>
    internal interface ICustomSettingsImp : IBusinessLogicBaseImp<MarshalCustomSetting>
    {
    }
}
