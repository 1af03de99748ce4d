/*
 * WCF contract for per-user window configuration, adding lookups by user Guid, client IP and
 * workplace name to the IFacadeBase operations.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IConfigUserWindowFacade

    [ServiceContract]
    public interface IConfigUserWindowFacade : IFacadeBase<MarshalConfigUserWindow>
    {
        [OperationContract]
        MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName);

        /// <summary>
        /// A separate Light operation taking the same arguments as GetByUserGuid.
        /// </summary>
        [OperationContract]
        MarshalConfigUserWindow GetByUserGuidLight(Guid userGuid, string clientIp, string workplaceName);
    }

    #endregion
}
