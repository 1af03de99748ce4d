/*
 * Lists the event subtypes that belong to one general event type Guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    internal interface IEventSubtypeImp
    {
        List<MarshalEventSubtype> GetAll(Guid eventGeneralTypeGuid);
    }
}
