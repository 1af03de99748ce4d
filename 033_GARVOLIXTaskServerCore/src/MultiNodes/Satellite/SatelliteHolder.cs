using System;
using System.Linq;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Satellite
{
    public class SatelliteHolder : NodeBaseHolder<SatelliteMetadata>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SatelliteHolder"/> class.
        /// </summary>
        private SatelliteHolder()
        {
        }

        /// <summary>
        /// The instance.
        /// </summary>
        public static readonly SatelliteHolder Instance = new SatelliteHolder();

        /// <summary>
        /// Gets satellite by server identifier.
        /// </summary>
        /// <param name="serverId">Identifier of the server.</param>
        /// <returns>Returns satellite by server identifier.</returns>
        public SatelliteMetadata GetByServerId(string serverId)
        {
            // Returns null when no satellite has this id; a satellite whose ServerId is null would
            // throw here.
            return GetAllSatellites().Values.FirstOrDefault(sm => sm.ServerId.Equals(serverId));
        }
    }
}
