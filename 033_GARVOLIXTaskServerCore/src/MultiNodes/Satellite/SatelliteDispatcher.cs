/*
 * Starts and monitors the satellite nodes listed in the main server configuration, acting as the
 * single shared dispatcher over the SatelliteHolder registry. Registration first loads the
 * configured satellites into the holder. It then initializes each one on its own long-running task
 * and waits for all of them before reporting status changes. Starting and polling both go through
 * ServerNodeManager.GetSatellite, which builds a new client contract on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes.Satellite
{
    public class SatelliteDispatcher : NodeBaseDispatcher<SatelliteMetadata>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SatelliteDispatcher"/> class.
        /// </summary>
        private SatelliteDispatcher()
            : base(SatelliteHolder.Instance)
        {
            // Set in the private constructor, so the only instance, Instance, always has this flag
            // on.
            _isStartSatellitesPoller = true;
        }

        /// <summary>
        /// The instance.
        /// </summary>
        public static readonly SatelliteDispatcher Instance = new SatelliteDispatcher();

        #region Overrides

        #region INodeDispatcher Members

        /// <summary>
        /// Sends request to start satellite.
        /// </summary>
        /// <param name="satelliteMetadata">Satellite to start.</param>
        /// <returns>The Id of the process.</returns>
        protected override int GetIdProccess(SatelliteMetadata satelliteMetadata)
        {
            // A fresh client contract is created for this call, and Initialize's return value is
            // handed back as the process id.
            ISatellite satellite = ServerNodeManager.GetSatellite(satelliteMetadata);
            return satellite.Initialize(satelliteMetadata.GetInitData());
        }

        /// <summary>
        /// Polls the satellite.
        /// </summary>
        /// <param name="satellite">The satellite.</param>
        /// <param name="interval">Check interval.</param>
        /// <param name="count">Count try.</param>
        protected override bool PollSatellite(SatelliteMetadata satellite, int interval, int count)
        {
            try
            {
                // Any exception escaping RepeatedCall.Action, which receives count and interval,
                // is turned into false, so the caller only sees success or failure.
                RepeatedCall.Action(() => ServerNodeManager.GetSatellite(satellite).Poll(), count, interval);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Registers all satellites described in the configuration.
        /// </summary>
        protected override void RegisterSatellites()
        {
            // Without this section, no satellite is registered or started.
            MainServerConfigurationSection configSection = MainServerConfigurationSection.GetSection("mainserver.settings");
            if (configSection == null)
            {
                return;
            }

            SatelliteElementCollection satellites = configSection.Satellites;
            // All configured satellites are registered before any is started, so the loop below
            // iterates the holder's full set.
            foreach (SatelliteElement satelliteElement in satellites)
            {
                var satellite = new SatelliteMetadata(satelliteElement);
                SatelliteHolder.Instance.Register(satellite);
            }

            var tasks = new Dictionary<SatelliteMetadata, System.Threading.Tasks.Task<bool>>();
            foreach (SatelliteMetadata satellite in SatelliteHolder.Instance.GetAllSatellites().Values)
            {
                var sm1 = satellite;
                tasks.Add(sm1, System.Threading.Tasks.Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            // IdProccess is set only when Initialize returns; a thrown exception
                            // is caught and reported as false, so one failing satellite neither
                            // stops the others nor makes WaitAll throw.
                            sm1.IdProccess = ServerNodeManager.GetSatellite(sm1).Initialize(sm1.GetInitData());
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    },
                    TaskCreationOptions.LongRunning));
            }

            // Blocks until every initialization task has finished, so each Result read below is
            // already available.
            System.Threading.Tasks.Task.WaitAll(tasks.Values.ToArray());
            var failedToStart =
                tasks.Where(task => task.Value.Result).Select(task => task.Key.ServerId).ToList();
            SatelliteHolder.Instance.UpdateStatusChanges(failedToStart);
        }
        #endregion
        #endregion
    }
}
