/*
 * Declares lookups for T, an IMarshalObject, by its own Guid or by a server config Guid.
 */
using System;

using GARVOLIX.MarshalObjects.Marshal;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    interface IConfigBase<T> where T:IMarshalObject
    {
        T GetByGuid(Guid guid);

        T GetByServerConfig(Guid guidServerConfig);
    }
}
