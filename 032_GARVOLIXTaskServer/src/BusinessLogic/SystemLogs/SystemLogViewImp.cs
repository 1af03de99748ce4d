/*
 * Reads system log view records between two dates, limited by count and optionally filtered by
 * event type guids.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    class SystemLogViewImp : ISystemLogViewImp
    {
        private readonly ISystemLogViewRepository _systemLogViewRepository = IoCServiceServer.Instance.Get<ISystemLogViewRepository>();

        #region Public methods
        public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count)
        {
            // An empty type list uses the repository overload that takes no type list; otherwise
            // the list is passed on as the filter.
            if (types.Count == 0)
            {
                return _systemLogViewRepository.GetAll(start, end, count);
            }
            return _systemLogViewRepository.GetAll(start, end, types, count);
        }
        #endregion
    }
}
