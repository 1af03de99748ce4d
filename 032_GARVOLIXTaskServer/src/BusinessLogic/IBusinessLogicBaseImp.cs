/*
 * Declares generic get-all, get-by-Guid and save operations for class types implementing
 * IMarshalObject.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.TaskServer.BusinessLogic
{
    public interface IBusinessLogicBaseImp<T>
        where T : class, IMarshalObject
    {
        List<T> GetAll();
        T GetByGuid(Guid guid);
        /// <summary>
        /// A call passing only a Guid binds to the one-parameter overload above, since C# prefers
        /// the candidate that needs no default argument.
        /// </summary>
        T GetByGuid(Guid guid, bool isLoadChild = true);
        Guid Save(T mEntity);
        void Save(List<T> mEntityList);
    }
}
