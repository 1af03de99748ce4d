/*
 * Front door for permission checks and login: every call is delegated to the shared
 * AuthorizationManagerHelper singleton. This class adds only the single-operation wrapper and the
 * null-password and repository-error handling for Login.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.Repository.Exception;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    internal class AuthorizationImp : IAuthorizationImp, IAuthorizationManagerFacade
    {
        #region IAuthorizationManagerFacade

        public bool CheckAccess(MarshalSecurityOperation operation)
        {
            // The single operation is wrapped in a list so the list check can be reused. The
            // result is indexed by that same operation, which the helper always adds as a key.
            var operations = new List<MarshalSecurityOperation> { operation };
            
            return _helper.CheckAccessList(operations)[operation];
        }

        public Dictionary<MarshalSecurityOperation, bool> CheckAccessList(List<MarshalSecurityOperation> operations)
        {
            return _helper.CheckAccessList(operations);
        }
            
        public Dictionary<MarshalSecurityOperation, bool> CheckObjectAccess(Guid objectGuid, MarshalSecurityObjectType objectType, List<MarshalSecurityOperation> operations)
        {
            return _helper.CheckObjectAccess(objectGuid, objectType, operations);
        }

        public Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>> CheckObjectAccessList(Dictionary<MarshalObject, List<MarshalSecurityOperation>> operations)
        {
            return _helper.CheckObjectAccess(operations);
        }

        public bool Login(string userLogin, string password)
        {
            // This guard is needed because the helper's Login skips CheckPassword when the
            // password is null.
            if (password == null)
                return false;

            try
            {
                return _helper.Login(userLogin, password);
            }
            catch (RepositoryException)
            {
                return false;
            }
        }

        public void Logout(string userLogin)
        {
            _helper.Logout(userLogin);
        }

        #endregion

        #region Private Members

        private readonly AuthorizationManagerHelper _helper = AuthorizationManagerHelper.Instance;

        #endregion
    }
}
