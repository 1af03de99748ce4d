/*
 * Client-side proxy for the group template contract on the server node given at construction. Each
 * method sends its arguments through the inherited wrapper's Execute to the proxy operation of the
 * same name and returns that operation's result. Template types and templates are read and saved,
 * and apply statuses are started, updated and queried on the server.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    /// <summary>
    /// Proxy for the group configuration templates on the node given at construction.
    /// </summary>
    public class GroupTemlpateFacadeClientContract : ClientContract<IGroupTemplatesFacade>, IGroupTemplatesFacade
    {
        /// <summary>
        /// Buffered transfer means each request and reply is built fully in memory before it is
        /// sent.
        /// </summary>
        public GroupTemlpateFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "GroupTemplatesFacade"; }
        }

        public IEnumerable<MarshalGroupTemplateType> GetGroupTemplateTypes()
        {
            return wrapper.Execute(proxy => proxy.GetGroupTemplateTypes());
        }

        /// <summary>
        /// The saved template the server returns is a separate object from newTemplate; use it to
        /// see what the server stored.
        /// </summary>
        public MarshalGroupTemplate SaveTemplate(MarshalGroupTemplate newTemplate)
        {
            return wrapper.Execute(proxy => proxy.SaveTemplate(newTemplate));
        }

        public MarshalGroupTemplate GetTemplate(Guid templateGuid)
        {
            return wrapper.Execute(proxy => proxy.GetTemplate(templateGuid));
        }

        /// <summary>
        /// The whole targets sequence is sent as given, and one list of status info comes back for
        /// the template type.
        /// </summary>
        public IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets)
        {
            return wrapper.Execute(proxy => proxy.GetStatuses(templateTypeGuid, targets));
        }

        /// <summary>
        /// The default null for description only applies when a caller leaves it out; the null is
        /// still sent to the server.
        /// </summary>
        public Guid StatusStart(Guid targetGuid, Guid templateGuid, string description = null)
        {
            return wrapper.Execute(proxy => proxy.StatusStart(targetGuid, templateGuid, description));
        }

        /// <summary>
        /// The call returns nothing, so a status change is sent by its status Guid and the new
        /// ApplicationStatus alone.
        /// </summary>
        public void StatusUpdate(Guid statusGuid, ApplicationStatus newStatus, string description = null)
        {
            wrapper.Execute(proxy => proxy.StatusUpdate(statusGuid, newStatus, description));
        }
    }
}
