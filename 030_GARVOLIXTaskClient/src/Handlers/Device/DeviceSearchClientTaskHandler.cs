/*
 * Starts a device search on the server and polls its status in a loop. A found event is published
 * for each device guid not reported before, until the server task completes or the server is no
 * longer known or active. The finally block runs whether the search ended normally or by thread
 * abort: it marks the client task Completed, cleans up its tracked status entry and posts a stop
 * event. On abort, OnError also aborts the server task by its remembered guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.TaskClient.Handlers.Device
{
    public class DeviceSearchClientTaskHandler : TaskHandlerBase<DeviceFindClientTask>
    {
        private Guid _serverTaskGuid;

        public override void Execute(DeviceFindClientTask task)
        {
            try
            {
                var device = new List<MarshalDevice>();

                // Looked up once; if no server is known the loop never runs, and the search ends
                // at once without reporting devices.
                var serverMetadata = ServerHolder.Instance.Get(task.ServerId);
                var waitHandler = DeviceSearchServerTask.RunAsync(task.ServerId, task.UseSdkProtocol, task.UseOnvifProtocol);
                _serverTaskGuid = waitHandler.TaskGuid;

                // The loop has no pause, so it queries the dispatcher continuously while the
                // search runs.
                while (serverMetadata != null && serverMetadata.IsActive && !waitHandler.IsComplete)
                {
                    var tsk = TaskDispatcher.Instance.GetTaskStatus(waitHandler.TaskGuid) as DeviceSearchServerTask;

                    if (tsk?.Devices != null)
                    {
                        // ToList takes a snapshot before iterating, and devices whose Guid is
                        // already in the local list are skipped. Each device therefore raises
                        // PerimeterDeviceFound once per run.
                        foreach (var d in tsk.Devices.ToList()) {
                            if (device.All(x => x.Guid != d.Guid))
                            {
                                device.Add(d);
                                EventHolder.Instance.AddEvent(new PerimeterDeviceFound(d.Server, d));
                            }
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                OnError(task);
            }
            finally
            {
                task.Status = BpStatus.Completed;
                task.SetProgressForShortTerm("StageEnd");
                TrackedTaskStatusCache.Instance.CleanUp(task.Id);
                EventHolder.Instance.AddEvent(new PerimeterDeviceFoundStop());
            }
        }

        public override void OnError(DeviceFindClientTask task)
        {
            task.SetProgressForShortTerm("StageError");
            TaskDispatcher.Instance.AbortTask(_serverTaskGuid);
            base.OnError(task);
        }
    }
}
