/*
 * Lists the general event types of the system log.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    internal interface IEventGeneralTypeImp
    {
        List<MarshalEventGeneralType> GetAll();
    }
}
