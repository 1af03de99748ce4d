/*
 * Reconnects a device chosen in the tree and then each of its channels. The device is first marked
 * Connected locally and that status is pushed to SystemPerimeters. The reconnect request then runs
 * on a background task. When it finishes, each channel gets its own task that may reconnect its
 * streams and then raises a reconnect event. Execute returns at once and does not wait for any of
 * this.
 */
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.ViewModels.Surveillance.Channels;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Commands.DeviceReconnect
{
	using Task = System.Threading.Tasks.Task;
	public class DeviceReconnectHandler : ICommandHandler
	{
		public bool CanExecute(ItemData data)
		{
			// The command is always offered; a node of the wrong type is filtered out in Execute
			// instead.
			return true;
		}

		public void Execute(ITreeViewControlVm treeControlVm, ItemData data)
		{
		    var deviceNode = data as INodeDevice;
            if (deviceNode == null)return;

		    // The Connected status is set before the server call is made, so the tree shows the
		    // device as connected while the reconnect is still running.
		    deviceNode.Device.Status = MarshalDeviceStatuses.Connected;

			var marshalDevice = deviceNode.Device.CreateMarshal();
		    SystemPerimeters.Instance.UpdateStatus(marshalDevice);

		    // ContinueWith without options runs once the reconnect task completes in any way, so
		    // the channel steps also run when the device reconnect throws.
		    Task.Factory.StartNew(()=>DeviceReconnectServerTask.RunSync(marshalDevice)).ContinueWith(task =>
			    {
			        foreach (var channel in deviceNode.Device.Channels)
			        {
			            Task.Factory.StartNew(() =>
			                {
			                    // The main stream and the first extra stream are reconnected only
			                    // when RTSP is enabled on the device.
			                    if (deviceNode.Device.RtspEnabled)
			                    {
			                        ChannelReconnectServerTask.RunSync(deviceNode.Device.Server.ServerId,
			                            channel.CreateMarshal(false),
			                            new System.Collections.Generic.List
			                                <MarshalStreamTypes>
			                            {
			                                MarshalStreamTypes.MainStream,
			                                MarshalStreamTypes.ExtraStream1
			                            });
			                    }
			                    // The reconnect event is raised for every channel, whether or not
			                    // its streams were reconnected.
			                    ReconnectEventProducer.Instance.ProduceEvent(channel);
			                });

			        }
			    });


		}
	}
}
