/*
 * Reconnects a channel's streams through the vendor factory on this server, then asks every
 * currently active satellite node to reconnect the same channel with the same stream types.
 * Progress moves from start to end, or to error when any step throws. If the task's channel has no
 * coupled device, the full channel is first looked up in the system perimeter by its Guid. Any
 * failure is rethrown as a business logic exception that carries only the original message.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskServer.Handlers.Device
{
    public class ChannelReconnectServerHandler : ServerTaskHandlerBase<ChannelReconnectServerTask>
    {
        public override void Execute(ChannelReconnectServerTask task)
        {
            task.SetProgressForLongTerm("StageStart");
            try
            {
                // The code below reads CoupledDevice for the vendor id and stream info, so a
                // channel arriving without its device is replaced by the perimeter's copy with the
                // same Guid.
                var channel = (task.Channel.CoupledDevice != null)
                                  ? task.Channel
                                  : IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(task.Channel.Guid);

                var vendorId = channel.CoupledDevice.VendorId;
                var device = channel.CoupledDevice;
                var streamTypes = task.StreamTypes;
                var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
                // The returned value is not kept or checked here, so reaching the satellite loop
                // does not depend on its outcome.
                vendorFactory.ReconnectStreamAsync(vendorId, device.ToReconnectToStreamInfo(channel.ChannelNumber, streamTypes, channel.IsEnableAudio), null);

                var activeSatellites = SatelliteHolder.Instance.GetActiveSatellites().Values;
                foreach (var satellite in activeSatellites)
                {
                    // Each satellite receives the resolved channel, not necessarily the task's
                    // original one, and the returned value is discarded.
                    NodeServerChannelReconnectTask.RunAsync(satellite.ServerId, channel, streamTypes);
                }
            }
            catch (Exception e)
            {
                // Only the message of the caught exception is passed on; the "StageEnd" update
                // below is skipped on this path.
                task.SetProgressForLongTerm("StageError");
                throw new BusinessLogicException(e.Message);
            }
            task.SetProgressForLongTerm("StageEnd");
        }
    }
}
