/*
 * Forwards PTZ requests for a channel's camera to the PTZ facade of the given server, fetching the
 * facade anew on each call and returning its answer unchanged. The calls come in pairs: a tour,
 * line scan or move started here is ended by its matching stop call. Speeds are single bytes, and
 * PtzMinSpeed and PtzMaxSpeed report their bounds for the channel.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Ptz;

namespace GARVOLIX.Client.Ptz
{
    /// <summary>
    /// PTZ control of a channel's camera, through the server the channel belongs to.
    /// </summary>
    public static class clPtz
    {
        /// <summary>
        /// The server's answer on whether this channel's camera supports PTZ.
        /// </summary>
        public static bool CheckPtzEnable(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).CheckPtzEnable(channel);
        }

        /// <summary>
        /// Preset numbers come from the server; these are the values PtzGoToPreset takes.
        /// </summary>
        public static List<int> GetPresetNumbers(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).GetPresetNumbers(channel);
        }

        /// <summary>
        /// Tour numbers come from the server; PtzTourStart takes one of them, while PtzTourStop
        /// needs none.
        /// </summary>
        public static List<int> GetTourNumbers(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).GetTourNumbers(channel);
        }

        public static void PtzGoToPreset(clConfigServer server, Guid channel, int number)
        {
            ProcessManager.GetPtzFacade(server).PtzGoToPreset(channel, number);
        }

        public static void PtzTourStart(clConfigServer server, Guid channel, int number)
        {
            ProcessManager.GetPtzFacade(server).PtzTourStart(channel, number);
        }

        public static void PtzTourStop(clConfigServer server, Guid channel)
        {
            ProcessManager.GetPtzFacade(server).PtzTourStop(channel);
        }

        public static void PtzLineScanStart(clConfigServer server, Guid channel)
        {
            ProcessManager.GetPtzFacade(server).PtzLineScanStart(channel);
        }

        public static void PtzLineScanStop(clConfigServer server, Guid channel)
        {
            ProcessManager.GetPtzFacade(server).PtzLineScanStop(channel);
        }

        public static void PtzMoveOperationStart(clConfigServer server, Guid channel, PtzParams ptzParams)
        {
            ProcessManager.GetPtzFacade(server).PtzMoveOperationStart(channel, ptzParams);
        }

        /// <summary>
        /// Stop names only the direction to end, not the full parameters given to
        /// PtzMoveOperationStart.
        /// </summary>
        public static void PtzMoveOperationStop(clConfigServer server, Guid channel, PtzDirection ptzDirectionCommand)
        {
            ProcessManager.GetPtzFacade(server).PtzMoveOperationStop(channel, ptzDirectionCommand);
        }

        public static byte PtzMinSpeed(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).PtzMinSpeed(channel);
        }

        public static byte PtzMaxSpeed(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).PtzMaxSpeed(channel);
        }

        public static byte GetPtzSpeed(clConfigServer server, Guid channel)
        {
            return ProcessManager.GetPtzFacade(server).GetPtzSpeed(channel);
        }

        /// <summary>
        /// The byte is passed through as given; nothing here checks it against PtzMinSpeed or
        /// PtzMaxSpeed.
        /// </summary>
        public static void SetPtzSpeed(clConfigServer server, Guid channel, byte speed)
        {
            ProcessManager.GetPtzFacade(server).SetPtzSpeed(channel, speed);
        }
    }
}
