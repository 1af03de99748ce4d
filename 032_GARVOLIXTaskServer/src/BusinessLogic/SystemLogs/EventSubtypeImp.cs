/*
 * Loads the subtypes of one general type and attaches to each its concrete types from
 * EventConcreteTypeImp, forming the middle level of the event type tree.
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
    class EventSubtypeImp : IEventSubtypeImp
    {
        readonly IEventSubtypeRepository _eventSubtypeRepository = IoCServiceServer.Instance.Get<IEventSubtypeRepository>();
        readonly IEventConcreteTypeImp _eventConcreteTypeImp = IoCServiceServer.Instance.Get<IEventConcreteTypeImp>();

        public List<MarshalEventSubtype> GetAll(Guid eventGeneralTypeGuid)
        {
            var eventSubtypes = _eventSubtypeRepository.GetAll(eventGeneralTypeGuid);

            // Each subtype is filled in place with one concrete-type query per subtype, and the
            // same list object is returned.
            foreach (MarshalEventSubtype eventSubtype in eventSubtypes)
            {
                eventSubtype.ConcreteTypes = _eventConcreteTypeImp.GetAll(eventSubtype.Guid);
            }
            return eventSubtypes;
        }
    }
}
