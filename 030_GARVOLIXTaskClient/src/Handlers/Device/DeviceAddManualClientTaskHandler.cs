/*
 * Starts a manual device add on the server from a client task and blocks until that server task
 * ends, passing on the task's addresses, ports, login and protocol settings. The server task's
 * guid is kept so that, if the thread is aborted, OnError can mark the stage as an error and abort
 * that server task. The client task is set to Completed whether the wait ends normally or by
 * abort.
 */
using System;

using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.TaskClient.Tasks.Device;

namespace GARVOLIX.TaskClient.Handlers.Device
{
    public class DeviceAddManualClientTaskHandler : TaskHandlerBase<DeviceAddManualClientTask>
    {
        private Guid _serverTaskGuid;

        public override void Execute(DeviceAddManualClientTask task)
        {
            task.SetProgressForShortTerm("StageStart");

            try
            {
                var waitHandler = DeviceAddManualServerTask.RunAsync(
                    task.ServerId, 
                    task.IpAddresses, 
                    task.Ports,
                    task.UseSpecifiedLogin, 
                    task.UseRtsp,
                    task.Login, 
                    task.Password, 
                    task.DeviceConfigServerGuid, 
                    task.UseSdkControlProtocol
                );
                // Stored before waiting so that an abort during WaitForEnd lets OnError abort the
                // right server task.
                _serverTaskGuid = waitHandler.TaskGuid;
                waitHandler.WaitForEnd();

                task.SetProgressForShortTerm("StageEnd");
            }
            catch (System.Threading.ThreadAbortException)
            {
                OnError(task);
            }
            finally
            {
                task.Status = BpStatus.Completed;
            }
        }

        public override void OnError(DeviceAddManualClientTask task)
        {
            task.SetProgressForShortTerm("StageError");
            TaskDispatcher.Instance.AbortTask(_serverTaskGuid);
            base.OnError(task);
        }
    }
}
