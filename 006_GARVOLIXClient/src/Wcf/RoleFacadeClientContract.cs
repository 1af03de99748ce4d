/*
 * Client-side implementation of IRoleFacade that sends role queries and saves to the remote
 * service. Each method passes a lambda calling the matching proxy operation to the inherited
 * wrapper's Execute and returns its result unchanged. The constructor sets up the base
 * ClientContract from server metadata with buffered transfer. WcfEndpointName supplies the
 * endpoint name.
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
    public class RoleFacadeClientContract:ClientContract<IRoleFacade>, IRoleFacade
    {
        public RoleFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered) { }

        protected override string WcfEndpointName
        {
            get { return "RoleFacade"; }
        }

        public MarshalRole GetByGuid(Guid guid)
        {
            return wrapper.Execute<MarshalRole>(proxy => proxy.GetByGuid(guid));
        }

        /// <summary>
        /// The Guid returned comes from the remote Save, not from the role object passed in.
        /// </summary>
        public Guid Save(MarshalRole mRole)
        {
            return wrapper.Execute<Guid>(proxy => proxy.Save(mRole));
        }


        public List<MarshalRole> GetAll()
        {
            return wrapper.Execute<List<MarshalRole>>(proxy => proxy.GetAll());
        }


        public List<MarshalUser> GetUsers(Guid guid)
        {
            return wrapper.Execute<List<MarshalUser>>(proxy => proxy.GetUsers(guid));
        }


        /// <summary>
        /// Gives a yes/no answer in one call, without fetching the whole list through GetUsers just
        /// to test whether it is empty.
        /// </summary>
        public bool HasAnyUser(Guid guid)
        {
            return wrapper.Execute<bool>(proxy => proxy.HasAnyUser(guid));
        }

        public List<MarshalRole> GetAllForUser(Guid userGuid)
        {
            return wrapper.Execute<List<MarshalRole>>(proxy => proxy.GetAllForUser(userGuid));
        }
    }
}
