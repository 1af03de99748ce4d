/*
 * Builds the event type tree from the top: each general type from the repository gets its
 * subtypes, and EventSubtypeImp in turn fills each subtype's concrete types.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.Utils;
using GARVOLIX.TaskServer.Core.Sync.Storage;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    class EventGeneralTypeImp : IEventGeneralTypeImp
    {
        const int eventTypeForIntegration = 3;

        readonly IEventGeneralTypeRepository _eventGeneralTypeRepository = IoCServiceServer.Instance.Get<IEventGeneralTypeRepository>();
        readonly IEventSubtypeImp _eventGeneralTypeImp = IoCServiceServer.Instance.Get<IEventSubtypeImp>();

        public List<MarshalEventGeneralType> GetAll()
        {
            var eventGeneralTypes = _eventGeneralTypeRepository.GetAll();

            // The list from the repository is changed in place and returned, so one call costs one
            // subtype query per general type, plus that subtype call's own queries.
            foreach (MarshalEventGeneralType eventGeneralType in eventGeneralTypes)
            {
                eventGeneralType.SubTypes = _eventGeneralTypeImp.GetAll(eventGeneralType.Guid);
            }

            return eventGeneralTypes;
        }
    }
}
