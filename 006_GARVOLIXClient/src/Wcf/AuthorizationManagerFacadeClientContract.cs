/*
 * Client-side implementation of the authorization facade, so callers can use it as a local
 * IAuthorizationManagerFacade. Each method passes a lambda that calls the same-named operation on
 * the proxy to the inherited wrapper's Execute, and returns whatever that yields. The base
 * ClientContract is built from the given server metadata with buffered transfer. WcfEndpointName
 * supplies the endpoint name. Login and Logout take a login string, while the four access checks
 * take marshal security operations, alone or grouped by object.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Wcf
{
    public class AuthorizationManagerFacadeClientContract:ClientContract<IAuthorizationManagerFacade>, IAuthorizationManagerFacade
    {
        /// <summary>
        /// Buffered mode means WCF reads each whole message into memory instead of streaming it.
        /// </summary>
        public AuthorizationManagerFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered) { }

        protected override string WcfEndpointName
        {
            get { return "AuthorizationManagerFacade"; }
        }

        public bool CheckAccess(MarshalSecurityOperation operation)
        {
            return wrapper.Execute<bool>(proxy => proxy.CheckAccess(operation));
        }

        /// <summary>
        /// The reply maps each operation to a flag, so several checks share one round trip instead
        /// of one CheckAccess call each.
        /// </summary>
        public Dictionary<MarshalSecurityOperation, bool> CheckAccessList(List<MarshalSecurityOperation> operations)
        {
            return wrapper.Execute<Dictionary<MarshalSecurityOperation, bool>>(proxy => proxy.CheckAccessList(operations));
        }

        public Dictionary<MarshalSecurityOperation, bool> CheckObjectAccess(Guid objectGuid, MarshalSecurityObjectType objectType, 
            List<MarshalSecurityOperation> operations)
        {
            return wrapper.Execute<Dictionary<MarshalSecurityOperation, bool>>(
                proxy => proxy.CheckObjectAccess(objectGuid, objectType, operations));
        }

        /// <summary>
        /// The input and the reply are both nested: the outer key is the object, and the inner map
        /// gives the operation flags for that object.
        /// </summary>
        public Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>> CheckObjectAccessList(
            Dictionary<MarshalObject, List<MarshalSecurityOperation>> operations)
        {
            return wrapper.Execute<Dictionary<MarshalObject, Dictionary<MarshalSecurityOperation, bool>>>
                (proxy => proxy.CheckObjectAccessList(operations));
        }

        public bool Login(string userLogin, string password)
        {
            return wrapper.Execute<bool>(proxy => proxy.Login(userLogin, password));
        }

        public void Logout(string userLogin)
        {
            // Logout returns nothing, so it uses the non-generic Execute form.
            wrapper.Execute(proxy => proxy.Logout(userLogin));
        }

    }
}
