/*
 * Repository for per-user window configurations, with deletes per client configuration or per user
 * and lookups by user or by window configuration.
 */
namespace GARVOLIX.Repository.Interfaces.ConfigWindows
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IConfigUserWindowRepository : IRepository<MarshalConfigUserWindow>
    {
        /// <summary>
        /// Both delete methods return a list of Guids to the caller, not a count.
        /// </summary>
        List<Guid> DeleteForConfigClient(Guid configClientGuid);
        List<Guid> DeleteForUser(Guid guidUser);

        /// <summary>
        /// A user lookup keyed by client IP and workplace name; the overload below keys it by
        /// client configuration Guid instead.
        /// </summary>
        MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName);
        MarshalConfigUserWindow GetByUserGuid(Guid userGuid, Guid configClientGuid);
        List<MarshalConfigUserWindow> GetByConfigWindow(Guid guidConfigWindow);
    }
}
