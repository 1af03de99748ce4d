using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces
{
    /// <summary>
    /// The server's stream settings for the operator cells (main/additional stream choice and the
    /// number of open cells from which the additional stream is used).
    /// </summary>
    internal interface IStreamsSettingsImp : IStreamsSettingsFacade
    {
    }
}
