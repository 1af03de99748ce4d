/*
 * Console entry path for the satellite. Start creates a Ninject kernel and registers it with
 * IoCServiceServer. It then installs a new AppConsoleStarter as the global Core.Starter instance
 * and runs its start sequence. Finally it loads the system perimeter resolved from that same
 * container. The kernel is registered before these steps because the perimeter lookup resolves
 * through IoCServiceServer. The RegisterTaskHandlers override extends the base registrations,
 * mapping task name strings to handler types for export, retranslation, recording and device work.
 */
using Ninject;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskServer.BusinessLogic;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.TaskServer.Core.Satellite.Starters;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Handlers.Device;
using GARVOLIX.TaskServer.Handlers.Export;
using GARVOLIX.TaskServer.Handlers.Recording;
using GARVOLIX.TaskServer.Handlers.Retranslator;
using GARVOLIX.TaskServer.Helpers;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.Schedulers;

namespace GARVOLIX.TaskServer.Satellite.Starters
{
    public class AppConsoleStarter : SatelliteStarter
    {

        public static void Start(string[] args)
        {
            var ioCKernel = new StandardKernel();
            IoCServiceServer.Instance.Register(ioCKernel, false);

            var starter = new AppConsoleStarter();
            // The new starter is stored as the global instance first. OnStart is then called
            // through that global reference.
            Core.Starter.Instance = starter;
            // The second argument is null here. The dynamic starter passes an executed-task
            // repository in this position instead.
            Core.Starter.Instance.OnStart(args, null);

            var ownerPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            // The perimeter is resolved and loaded only after OnStart has returned.
            ownerPerimeter.Load(true, null);
        }

        protected override void RegisterTaskHandlers()
        {
            // The base registrations run first, and the names below are added after them.
            base.RegisterTaskHandlers();

            // Each task name string is mapped to a handler Type, not to a handler instance. The
            // handler itself is built later from that type.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("ExportServerTask.Export", typeof(ExportServerTaskHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineRetranslatorServerTask", typeof(StartOnlineRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineChangeStreamRetranslatorServerTask", typeof(StartOnlineChangeStreamRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartFileRetranslatorServerTask", typeof(StartFileRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartRecordRetranslatorServerTask", typeof(StartRecordRetranslatorTaskServerHandler));

            // Recording start and stop each have their own task name and handler type.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStartServerTask", typeof(RecordingStartServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStopServerTask", typeof(RecordingStopServerHandler));

            // Device tasks cover reconnect, search and three kinds of add, plus the define attempt
            // registered below.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceReconnectServerTask", typeof(DeviceReconnectServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceSearchServerTask", typeof(DeviceSearchTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddServerTask", typeof(DeviceAddTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddOneServerTask", typeof(DeviceAddOneTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddManualServerTask", typeof(DeviceAddManualTaskServerHandler));

            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceTryDefineServerTask", typeof(DeviceTryDefineTaskServerHandler));
        }
    }
}
