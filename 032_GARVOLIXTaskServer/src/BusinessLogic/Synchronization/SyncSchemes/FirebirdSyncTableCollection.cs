/*
 * Adds a SyncTable named after a type's simple name, without its namespace, to the collection once
 * the type argument has been checked.
 */
using System;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes
{
    public class FirebirdSyncTableCollection: SyncTableCollection
    {
        public void AddTable(Type type)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(type, "");
            Add(new SyncTable(type.Name));
        }
    }
}
