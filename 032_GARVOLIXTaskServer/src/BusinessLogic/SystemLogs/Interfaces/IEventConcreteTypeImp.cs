/*
 * Reads concrete event types, either all of them under one event subtype Guid or one by integer
 * id.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    internal interface IEventConcreteTypeImp
    {
        List<MarshalEventConcreteType> GetAll(Guid idEventSubType);

        MarshalEventConcreteType GetById(int id);
    }
}
