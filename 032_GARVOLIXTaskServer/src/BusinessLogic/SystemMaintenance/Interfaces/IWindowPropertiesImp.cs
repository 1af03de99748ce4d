using System;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces
{
    /// <summary>
    /// Window property operations used inside the business layer, on top of the public facade.
    /// </summary>
    public interface IWindowPropertiesImp : IWindowPropertiesFacade
    {
        /// <summary>
        /// Removes every window property record of the given user.
        /// </summary>
        void DeleteAll(Guid user);

        /// <summary>
        /// Удаляет запись если был удален вьюпорт на черновой сетке
        /// </summary>
        /// <param name="survGuid">GUID вьюпорта</param>
        void DeleteIfExistSurveillance(Guid survGuid);
    }
}
