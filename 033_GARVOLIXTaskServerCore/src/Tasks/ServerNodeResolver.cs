using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// A client task goes to a satellite when it names a server other than this one and may be
    /// moved there; it runs on that satellite only while the satellite is active.
    /// </summary>
    public class ServerNodeResolver : IServerNodeResolver
    {
        public bool ShouldBeExecutedOnSatellite(IClientServerBizTask task)
        {
            if (task.DontChangeServerNode || string.IsNullOrEmpty(task.ServerId))
                return false;
            return task.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId;
        }

        public SatelliteMetadata GetSatellite(BizTask task)
        {
            var clientTask = task as IClientServerBizTask;
            if (clientTask == null)
                return null;

            SatelliteMetadata satellite = SatelliteHolder.Instance.GetByServerId(clientTask.ServerId);
            if (satellite == null || !SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId))
                return null;
            return satellite;
        }
    }
}
