/*
 * Stand-alone contract that lists event subtypes for a general event type Guid.
 */
namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

    public interface IEventSubtypeRepository
    {
        List<MarshalEventSubtype> GetAll(Guid eventGeneralTypeGuid);
    }
}
