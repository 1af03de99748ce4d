using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces
{
    /// <summary>
    /// Roles and the users assigned to them.
    /// </summary>
    internal interface IRoleImp : IRoleFacade
    {
    }
}
