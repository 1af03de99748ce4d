using System.ServiceModel;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    /// <summary>
    /// Service of a satellite node that the main server calls: it hands the satellite its
    /// parameters and then polls it.
    /// </summary>
    [ServiceContract]
    public interface ISatellite
    {
        /// <summary>
        /// Initializes the satellite with the main server's data and returns the satellite's process id.
        /// </summary>
        [OperationContract]
        int Initialize(SatelliteInitData satelliteInitData);

        [OperationContract]
        bool Poll();
    }
}
