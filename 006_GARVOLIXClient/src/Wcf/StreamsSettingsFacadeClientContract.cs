/*
 * Client-side proxy for stream settings. Get and Save move a whole MarshalStreamsSettings object.
 * The three other methods each send one value through the inherited wrapper to the matching
 * IStreamsSettingsFacade operation.
 */
using System.ServiceModel;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    public class StreamsSettingsFacadeClientContract : ClientContract<IStreamsSettingsFacade>, IStreamsSettingsFacade
    {
        public StreamsSettingsFacadeClientContract(ServerMetadata serverMetadata)
            : base(serverMetadata, TransferMode.Buffered)
        { }

        protected override string WcfEndpointName
        {
            get { return "StreamsSettingsFacade"; }
        }
        #region IStreamsSettingsFacade Members

        /// <summary>
        /// The settings type is written out in full because its namespace has no using directive in
        /// this file.
        /// </summary>
        public GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings.MarshalStreamsSettings Get()
        {
            return wrapper.Execute(proxy => proxy.Get());
        }

        public System.Guid Save(GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings.MarshalStreamsSettings settings)
        {
            return wrapper.Execute(proxy => proxy.Save(settings));
        }

        public void SaveSelectMainStream(bool flag)
        {
            wrapper.Execute(proxy => proxy.SaveSelectMainStream(flag));
        }

        public void SaveSelectAdditionalStream(bool flag)
        {
            wrapper.Execute(proxy => proxy.SaveSelectAdditionalStream(flag));
        }

        /// <summary>
        /// The count goes to the server as given, and this client does no range check on it.
        /// </summary>
        public void SaveNumberOpenCells(int count)
        {
            wrapper.Execute(proxy => proxy.SaveNumberOpenCells(count));
        }
        #endregion
    }
}
