/*
 * Answers permission questions for the user bound to the current call context, and records
 * successful logins. For each call it looks up the user by login, loads the user's roles, and
 * grants an operation if any role is the configured admin role or has a stored security-object
 * record for that role and operation. Channel checks first require the user to be linked to the
 * channel, then fall back to the same role-wide lookup with an empty object and no object type.
 * The repositories and facades come from the IoC container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    internal class AuthorizationManagerHelper
    {
        #region Interface

        /// <summary>
        /// Only instance of this class; the constructor is protected, so code outside this class
        /// and its subclasses reaches the helper through this field.
        /// </summary>
        public static readonly AuthorizationManagerHelper Instance = new AuthorizationManagerHelper();

        /// <summary>
        /// Each operation is checked with an empty object Guid and object type None, so only
        /// role-wide grants count.
        /// </summary>
        public Dictionary<MarshalSecurityOperation, bool> CheckAccessList(List<MarshalSecurityOperation> operations)
        {
            // get user
            var userLogin = ContextDataHelper.GetClientLogin();

            return CheckObjectAccessListInternal(userLogin, Guid.Empty, MarshalSecurityObjectType.None, operations);
        }

        public Dictionary<MarshalSecurityOperation, bool> CheckObjectAccess(Guid objectGuid, MarshalSecurityObjectType objectType, List<MarshalSecurityOperation> operations)
        {
            // get user
            var userLogin = ContextDataHelper.GetClientLogin();

            var user = _userRepository.FindByLogin(userLogin);

            // get roles for user
            var roles = _roleRepository.GetByUserGuid(user.Guid);

            // An admin role grants every requested operation without any per-operation lookup.
            var isAdmin = roles.Any(role => role.Guid == ServerNodeParameters.Instance.CommonParameters.RoleAdmin);
            if (isAdmin)
            {
                return operations.ToDictionary(operation => operation, operation => true);
            }
            else
            {
                if (objectType == MarshalSecurityObjectType.Channel)
                {
                    // A user with no link to the channel is denied every operation, whatever their
                    // roles hold. For example, a non-admin user asking for two operations on an
                    // unlinked channel gets both mapped to false.
                    var exists = _userRepository.ExistChannel(user.Guid, objectGuid);
                    if (!exists)
                    {
                        return operations.ToDictionary(operation => operation, operation => false);
                    }
                    else
                    {
                        // The channel is checked by the user's link above; the role's operations
                        // are stored with no object and no object type, as RoleImp saves them.
                        return CheckObjectAccessListInternal(userLogin, Guid.Empty, MarshalSecurityObjectType.None, operations);                        
                    }
                }
                else
                {
                    // Only channels are handled for non-admin users; any other object type raises
                    // here.
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Each object is checked separately through the single-object overload, so every entry
        /// repeats the user and role lookups.
        /// </summary>
        public Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>> CheckObjectAccess(Dictionary<MarshalObject, List<MarshalSecurityOperation>> operations)
        {
            // get user
            var userLogin = ContextDataHelper.GetClientLogin();

            var ret = new Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>>();
            foreach (var kvp in operations)
            {
                // Objects that are not channels make GetObjectType throw, which ends the whole
                // batch with no partial result.
                var resInternal = CheckObjectAccess(kvp.Key.Guid, GetObjectType(kvp.Key), kvp.Value);

                ret.Add(kvp.Key, resInternal);
            }

            return ret;
        }

        public bool Login(string userLogin, string password = null)
        {
            var user = _userRepository.FindByLogin(userLogin);

            // On success, a history row with the current local time is written before the login
            // event is logged.
            if (password == null || _userFacade.CheckPassword(user.Guid, password))
            {
                _userHistoryRepository.Create(new MarshalUserHistory() {UserGuid = user.Guid, LastLoggedTime = DateTime.Now});
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.UserLoggedIn, user.Login, new string[] { userLogin, "role" }, null, null);
                return true;

            }
            else
                return false;
        }

        public void Logout(string userLogin)
        {
        }

        #endregion

        #region Private Members

        protected AuthorizationManagerHelper()
        {
        }

        private Dictionary<MarshalSecurityOperation, bool> CheckObjectAccessListInternal(string userLogin, Guid objectGuid, MarshalSecurityObjectType objectType, List<MarshalSecurityOperation> operations)
        {
            // A duplicate in operations makes Add throw, as the ToDictionary calls above also do.
            var res = new Dictionary<MarshalSecurityOperation, bool>();
            foreach (var operation in operations)
            {
                var isAccess = CheckAccessInternal(userLogin, new MarshalSecurityObject() { SecurityOperation = operation, ObjectGuid = objectGuid, SecurityObjectType = objectType });
                res.Add(operation, isAccess);
            }

            return res;
        }

        private bool CheckAccessInternal(string userLogin, MarshalSecurityObject securityObject)
        {
            // The user and roles are fetched again for every operation, so a list of n operations
            // costs n lookups of each.
            var user = _userRepository.FindByLogin(userLogin);

            // get roles for user
            var roles = _roleRepository.GetByUserGuid(user.Guid);

            // Access is granted by the first role that matches; with no roles the method returns
            // false. For example, with roles A and B, where only B has a record for the operation,
            // A is skipped and B returns true.
            foreach (var role in roles)
            {
                if (role.Guid == ServerNodeParameters.Instance.CommonParameters.RoleAdmin)
                {
                    return true;
                }

                // A record counts only if its object Guid, object type and operation all match the
                // request together with the role.
                var so = _soRepository.Get(role.Guid, securityObject.ObjectGuid, securityObject.SecurityObjectType,
                                          securityObject.SecurityOperation);
                if (so != null)
                    return true;
            }

            return false;
        }

        private MarshalSecurityObjectType GetObjectType(MarshalObject obj)
        {
            if (obj is MarshalChannel)
                return MarshalSecurityObjectType.Channel;

            throw new ArgumentException("obj");
        }

        /// <summary>
        /// These are resolved once, when the static Instance is built, and then shared by every
        /// call.
        /// </summary>
        private readonly IUserRepository _userRepository = IoCServiceServer.Instance.Get<IUserRepository>();
        private readonly IRoleRepository _roleRepository = IoCServiceServer.Instance.Get<IRoleRepository>();
        private readonly ISecurityObjectRepository _soRepository = IoCServiceServer.Instance.Get<ISecurityObjectRepository>();
        private readonly IUserFacade _userFacade = IoCServiceServer.Instance.Get<IUserFacade>();
        private readonly IUserHistoryRepository _userHistoryRepository = IoCServiceServer.Instance.Get<IUserHistoryRepository>();
        private readonly ISystemLogFacade _systemLog = IoCServiceServer.Instance.Get<ISystemLogFacade>();

        #endregion      
    }
}
