/*
 * Reads log view rows for a time range, a list of type Guids and a count.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    public interface ISystemLogViewImp
    {
        List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count);
    }
}
