/*
 * Repository for window-monitor entries, each list filtered by either a window configuration Guid
 * or a surveillance grid Guid.
 */
namespace GARVOLIX.Repository.Interfaces.ConfigWindows
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IConfigWindowMonitorRepository : IRepository<MarshalConfigWindowMonitor>
    {
        List<MarshalConfigWindowMonitor> GetByConfigWindow(Guid guid);

        List<MarshalConfigWindowMonitor> GetBySurvGrid(Guid survGridGuid);
    }
}
