/*
 * Registers a sync table named after a type's short name; the type itself is only checked for
 * null.
 */
using System;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class FirebirdSyncTableCollection : SyncTableCollection
    {
        public void AddTable(Type type)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(type, "");
            Add(new SyncTable(type.Name));
        }
    }
}
