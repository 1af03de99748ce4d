/*
 * Builds on the generic business logic base for window monitors, adding a lookup by config window
 * Guid and SetSurvGrid from an old Guid to a new one.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces
{
    interface IConfigWindowMonitorImp : IBusinessLogicBaseImp<MarshalConfigWindowMonitor>
    {
        List<MarshalConfigWindowMonitor> GetByConfigWindow(Guid guid);

        void SetSurvGrid(Guid oldSurvGridGuid, Guid newSurvGridGuid);
    }
}
