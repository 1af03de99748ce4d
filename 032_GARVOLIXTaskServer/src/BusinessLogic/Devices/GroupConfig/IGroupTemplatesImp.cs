using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    /// <summary>
    /// Group template operations used inside the business layer, on top of the public facade.
    /// </summary>
    internal interface IGroupTemplatesImp : IGroupTemplatesFacade
    {
        /// <summary>
        /// получение шаблона по Гуиду
        /// </summary>
        /// <param name="templateGuid"></param>
        /// <param name="loadChilds"></param>
        /// <returns></returns>
        MarshalGroupTemplate GetByGuid(Guid templateGuid, bool loadChilds = true);

        /// <summary>
        /// Удаление статусов цели по списку элементов
        /// </summary>
        /// <param name="targets"></param>
        void RemoveStatusByTargets(IEnumerable<Guid> targets);
    }
}
