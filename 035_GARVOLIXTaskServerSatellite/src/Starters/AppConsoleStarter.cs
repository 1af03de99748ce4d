using Ninject;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Holder;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.MeteorObject.MeteorInternalObject;
using GARVOLIX.MarshalObjects.Registration;
using GARVOLIX.MarshalObjects.Servers;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Message.Handlers.Metering;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskServer.BusinessLogic;
using GARVOLIX.TaskServer.BusinessLogic.AlarmSystem;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.TaskServer.Core.Satellite.Starters;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Device;
using GARVOLIX.TaskServer.Handlers.Device;
using GARVOLIX.TaskServer.Handlers.Export;
using GARVOLIX.TaskServer.Handlers.Recording;
using GARVOLIX.TaskServer.Handlers.Retranslator;
using GARVOLIX.TaskServer.Helpers;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.Downloaders;
using GARVOLIX.TaskServer.Nodes;
using GARVOLIX.TaskServer.Repository;
using GARVOLIX.TaskServer.Repository.Repositories;
using GARVOLIX.TaskServer.Repository.Repositories.AlarmSystemRepository;
using GARVOLIX.TaskServer.Repository.Repositories.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Repository.Repositories.Timesheet;
using GARVOLIX.TaskServer.Schedulers;
using GARVOLIX.TaskServer.ServerSnmWorker;
using GARVOLIX.TaskServer.Storage.NodeCache;
using GARVOLIX.MarshalObjects.Tasks.Exports;

namespace GARVOLIX.TaskServer.Satellite.Starters
{
    /// <summary>
    /// Starter that uses configuration only; it passes no arguments and no repository to OnStart.
    /// </summary>
    public class AppConsoleStarter : SatelliteStarter
    {

        public static void Start(string[] args)
        {
            var ioCKernel = new StandardKernel();
            // Registers the kernel before OnStart and before the ISystemPerimeter lookup below.
            IoCServiceServer.Instance.Register(ioCKernel, false);

            var starter = new AppConsoleStarter();
            Core.Starter.Instance = starter;
            // No executed-task repository is passed here, unlike the dynamic starter.
            Core.Starter.Instance.OnStart(args, null);

            // The perimeter is resolved and loaded only after OnStart has finished.
            var ownerPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            ownerPerimeter.Load(true, null);
        }

        protected override void RegisterTaskHandlers()
        {
            // Base task handlers are kept, and the handlers below are registered under string task
            // keys.
            base.RegisterTaskHandlers();

            // The key must match the task name string exactly as it is sent.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("ExportServerTask.Export", typeof(ExportServerTaskHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineRetranslatorServerTask", typeof(StartOnlineRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineChangeStreamRetranslatorServerTask", typeof(StartOnlineChangeStreamRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartFileRetranslatorServerTask", typeof(StartFileRetranslatorTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartRecordRetranslatorServerTask", typeof(StartRecordRetranslatorTaskServerHandler));

            ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStartServerTask", typeof(RecordingStartServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStopServerTask", typeof(RecordingStopServerHandler));

            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceReconnectServerTask", typeof(DeviceReconnectServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceSearchServerTask", typeof(DeviceSearchTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddServerTask", typeof(DeviceAddTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddOneServerTask", typeof(DeviceAddOneTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddManualServerTask", typeof(DeviceAddManualTaskServerHandler));

            // This key maps to a type named as a task, unlike the other entries, which map to
            // handler types.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceTryDefineServerTask", typeof(DeviceTryDefineServerTask));
        }
    }
}
