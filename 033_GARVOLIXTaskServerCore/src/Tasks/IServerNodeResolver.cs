using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Decides whether a client task runs on a satellite node instead of the main server, and on which.
    /// </summary>
    public interface IServerNodeResolver
    {
        bool ShouldBeExecutedOnSatellite(IClientServerBizTask task);

        /// <summary>
        /// The satellite to run the task on, or null to run it on this server.
        /// </summary>
        SatelliteMetadata GetSatellite(BizTask task);
    }
}
