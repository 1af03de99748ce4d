using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.Helper
{
    /// <summary>
    /// The user logged in to this client and what that user may do, as the configuration server
    /// knows them.
    /// </summary>
    public static class CurrentUserHelper
    {
        public static string GetCurrentLogin()
        {
            return ClientParameters.UserContext.UserLogin;
        }

        public static clUser GetCurrentUser()
        {
            return clUser.GetByLogin(GetCurrentLogin());
        }

        public static Guid GetCurrentUserGuid()
        {
            return GetCurrentUser().Guid;
        }

        public static bool IsCurrentUserAdmin()
        {
            return GetCurrentUser().IsAdmin();
        }

        /// <summary>
        /// An administrator may watch every channel; another user only the channels given to him.
        /// </summary>
        public static bool IsAllowChannel(Guid channelGuid)
        {
            var user = GetCurrentUser();
            return user.IsAdmin() || user.Channels.Contains(channelGuid);
        }

        /// <summary>
        /// The operations the server grants the caller (it knows the caller from the request's
        /// context).
        /// </summary>
        public static List<MarshalSecurityOperation> GetOperations()
        {
            var operations = Enum.GetValues(typeof(MarshalSecurityOperation)).Cast<MarshalSecurityOperation>().ToList();
            var access = ProcessManager.GetAuthorizationManagerFacade().CheckAccessList(operations);
            return access.Where(pair => pair.Value).Select(pair => pair.Key).ToList();
        }

        public static bool HasOperation(MarshalSecurityOperation operation)
        {
            return ProcessManager.GetAuthorizationManagerFacade().CheckAccess(operation);
        }
    }
}
