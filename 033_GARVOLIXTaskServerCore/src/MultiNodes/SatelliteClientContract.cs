/*
 * Calls a satellite's Satellite service over WCF with buffered transfer. It forwards Initialize
 * with its init data and Poll through the inherited wrapper and returns their remote results. The
 * endpoint name comes from ServerNetworkConstants.
 */
using System.ServiceModel;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    /// <summary>
    /// Client side of a satellite's "Satellite" service.
    /// </summary>
    public class SatelliteClientContract : ClientContract<ISatellite>, ISatellite
    {
        public SatelliteClientContract(NodeBaseMetadata satellite)
            : base(satellite, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return ServerNetworkConstants.Satellite; }
        }

        public int Initialize(SatelliteInitData satelliteInitData)
        {
            return wrapper.Execute(proxy => proxy.Initialize(satelliteInitData));
        }

        public bool Poll()
        {
            return wrapper.Execute(proxy => proxy.Poll());
        }
    }
}
