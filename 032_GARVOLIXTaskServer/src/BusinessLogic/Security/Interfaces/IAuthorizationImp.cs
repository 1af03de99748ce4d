using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces
{
    /// <summary>
    /// Login, logout and access checks of the current user.
    /// </summary>
    internal interface IAuthorizationImp : IAuthorizationManagerFacade
    {
    }
}
