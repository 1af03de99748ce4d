/*
 * Extends the archive event facade with a parameterless EventRemovedByRing and removal of events
 * by channel Guid.
 */
using GARVOLIX.TaskServer.Interface.Interfaces;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents.Interfaces
{
    interface IArchiveEventImp : IArchiveEventFacade
    {
        void EventRemovedByRing();
        void RemoveForChannel(Guid channel);
    }
}
