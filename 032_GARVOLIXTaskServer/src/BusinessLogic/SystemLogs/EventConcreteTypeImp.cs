/*
 * Lists the concrete event types of one subtype from the repository, leaving one id out, and
 * fetches single types by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.Utils;
using GARVOLIX.TaskServer.Core.Sync.Storage;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    class EventConcreteTypeImp : IEventConcreteTypeImp
    {
        readonly IEventConcreteTypeRepository _eventConcreteTypeRepository = IoCServiceServer.Instance.Get<IEventConcreteTypeRepository>();

        public List<MarshalEventConcreteType> GetAll(Guid idEventSubType)
        {
            // The filter keeps every type whose Id is not 54: Id 21 passes, and so does any other,
            // while Id 54 is dropped.
            return _eventConcreteTypeRepository.GetAll(idEventSubType).Where(type => type.Id != 54 || type.Id == 21).ToList();
        }

        public MarshalEventConcreteType GetById(int id)
        {
            return _eventConcreteTypeRepository.GetById(id);
        }
    }
}
