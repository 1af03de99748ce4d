/*
 * Lets the satellite service hand its first initialization call to the hosting starter.
 */
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Satellite
{
    public interface ISatelliteInitializer
    {
        int OnInitializeByMainServer(SatelliteInitData satelliteInitData);
    }
}
