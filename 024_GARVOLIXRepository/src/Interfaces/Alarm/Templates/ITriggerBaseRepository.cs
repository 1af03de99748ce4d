/*
 * Generic base for trigger repositories that adds listing by template GUID and deleting by
 * config-client GUID; T is unconstrained here.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerBaseRepository<T> : IRepository<T>
    {
        List<T> GetByTemplate(Guid id);
 
        void DeleteConfigClient(Guid configClientGuid);
    }
}
