/*
 * Extends the generic repository for alarm templates with a name check and lookup by name,
 * existence by GUID, and a list query by alarm GUID that pairs with ClearGetByAlarmGuidCache for
 * the same GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface IAlarmTemplateRepository : IRepository<MarshalTemplate>
    {
        bool CheckUniqueName(string name);

        MarshalTemplate FindByName(string name);

        List<MarshalTemplate> GetByAlarmGuid(Guid guid);

        bool IsExist(Guid guid);

        void ClearGetByAlarmGuidCache(Guid guid);
    }
}
