/*
 * Client-side implementation of IUserFacade that gives access to user records held by the remote
 * service. Each method hands a lambda calling the matching proxy operation to the inherited
 * wrapper's Execute and returns what it yields. The base ClientContract is built from the given
 * server metadata with buffered transfer. WcfEndpointName supplies the endpoint name.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Wcf
{
    public class UserFacadeClientContract:ClientContract<IUserFacade>, IUserFacade
    {
        public UserFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered) { }

        protected override string WcfEndpointName
        {
            get { return "UserFacade"; }
        }

        public MarshalUser GetByGuid(Guid guid)
        {
            return wrapper.Execute<MarshalUser>(proxy => proxy.GetByGuid(guid));
        }

        public Guid Save(MarshalUser mUser)
        {
            return wrapper.Execute<Guid>(proxy => proxy.Save(mUser));
        }

        /// <summary>
        /// The password string is passed into the proxy call as given, and the comparison is done
        /// by the remote CheckPassword.
        /// </summary>
        public bool CheckPassword(Guid guid, string password)
        {
            return wrapper.Execute<bool>(proxy => proxy.CheckPassword(guid, password));
        }

        public bool IsAdmin(Guid guid)
        {
            return wrapper.Execute<bool>(proxy => proxy.IsAdmin(guid));
        }

        public MarshalUser GetByLogin(string login)
        {
            return wrapper.Execute<MarshalUser>(proxy => proxy.GetByLogin(login));
        }

        /// <summary>
        /// Returns a yes/no answer without transferring the user object that GetByLogin would
        /// return.
        /// </summary>
        public bool IsExistByLogin(string login)
        {
            return wrapper.Execute<bool>(proxy => proxy.IsExistByLogin(login));
        }

        public List<MarshalUser> GetAll()
        {
            return wrapper.Execute<List<MarshalUser>>(proxy => proxy.GetAll());
        }

        /// <summary>
        /// The method name is kept as spelled in IUserFacade, which this class implements.
        /// </summary>
        public List<MarshalUser> GetExtenalUsers()
        {
            return wrapper.Execute<List<MarshalUser>>(proxy => proxy.GetExtenalUsers());
        }

        /// <summary>
        /// Returns IP addresses as plain strings, with no parsing on the client.
        /// </summary>
        public List<string> GetClientIps()
        {
            return wrapper.Execute<List<string>>(proxy => proxy.GetClientIps());
        }
    }
}
