/*
 * Entry path for a satellite whose endpoints are given on the command line. Start parses the args
 * into a helper kept in a static field and loads node parameters from the config file. It then
 * registers a Ninject kernel and builds a server configuration from the parsed values, which it
 * loads into ServerNodeParameters. Next it starts the memory watchdog and runs the base start
 * sequence with the executed-task repository resolved from the container. The overrides add
 * message and task handlers and open WCF hosts on the endpoint taken from the same args, so Start
 * must set the helper before any of them runs.
 */
using System;
using Ninject;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using GARVOLIX.TaskServer.BusinessLogic;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.TaskServer.Core.Satellite.Starters;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Helpers;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Handlers.Nodes.All;
using GARVOLIX.TaskServer.Handlers.Nodes.Recording;
using GARVOLIX.TaskServer.Handlers.Nodes.Retranslator;
using GARVOLIX.TaskServer.Helpers;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.TrackDynamicThreads;
using GARVOLIX.TaskServer.Schedulers;

namespace GARVOLIX.TaskServer.Satellite.Starters
{
    public class AppDynamicConsoleStarter : SatelliteStarter
    {
        /// <summary>
        /// This field is assigned only in Start and is null until then. ConfigureNetworkEndpoints
        /// and the ArgsHelper property both read it.
        /// </summary>
        private static DinamycProcessArgsHelper _argsHelper;

        public static DinamycProcessArgsHelper ArgsHelper
        {
            get { return _argsHelper; }
        }

        public static void Start(string[] args)
        {

            // The args are parsed first because the server configuration and the network endpoints
            // below both read the parsed values.
            _argsHelper = new DinamycProcessArgsHelper(args);

            // Values from the config file are loaded before LoadConfiguration applies the
            // configuration built from args.
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);

            var ioCKernel = new StandardKernel();
            // The kernel must be registered before OnStart's argument resolves
            // IExecutedTaskRepository through IoCServiceServer.
            IoCServiceServer.Instance.Register(ioCKernel, false);

            // The server's protocol, IP and port come from args. The retranslator gets its own
            // protocol, IP and port, plus the lowest and highest UDP multicast addresses.
            var marshalConfigServer = new MarshalConfigServer()
            {
                Protocol = _argsHelper.ServerProtocol,
                IP = _argsHelper.ServerIp,
                Port = _argsHelper.ServerPort,
                ConfigRetranslator = new MarshalConfigRetranslator()
                {
                    Protocol = _argsHelper.TranslatorProtocol,
                    IP = _argsHelper.TranslatorIp,
                    Port = _argsHelper.TranslatorPort,
                    LowestUdpMulticastAddress = _argsHelper.LowestUdpMulticastAddress,
                    HighestUdpMulticastAddress = _argsHelper.HighestUdpMulticastAddress
                }
            };

            ServerNodeParameters.Instance.LoadConfiguration(marshalConfigServer);

            // The watchdog starts before OnStart, so its 300-second checks already cover the
            // startup sequence.
            CloseDispatcher.Instance.Start();

            var starter = new AppDynamicConsoleStarter();
            Core.Starter.Instance = starter;
            // The repository is resolved here and passed in, whereas the plain console starter
            // passes null.
            Core.Starter.Instance.OnStart(args, IoCServiceServer.Instance.Get<IExecutedTaskRepository>());
           
        }

        protected override void RegisterMessageHandlers()
        {
            base.RegisterMessageHandlers();

            // Message handlers are registered as ready-made instances keyed by message name. Task
            // handlers below are registered by Type instead.
            ServerMessageDispatcher.Instance.Handlers.RegisterHandler("TrackEventsThreadsServerNodeMessage", new TrackEventsThreadsSnmClientHandler());
            ServerMessageDispatcher.Instance.Handlers.RegisterHandler("ArchiveCleanerFoldersServerNodeMessage", new ArchiveFolderCleanerSnmClientHandler());
        }

        protected override void RegisterTaskHandlers()
        {
            base.RegisterTaskHandlers();

            // These node-server tasks are added on top of the base registrations made by the call
            // above.
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerOnlineParametersTask", typeof(NodeServerOnlineParametersTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerStartOnlineTask", typeof(NodeServerStartOnlineTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerLocalFileTask", typeof(NodeServerLocalFileTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerDeviceRecordTask", typeof(NodeServerDeviceRecordTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerStartRecordTask", typeof(NodeServerStartRecordTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerChannelReconnectTask", typeof(NodeServerChannelReconnectTaskServerHandler));
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerDeviceReconnectServerTask", typeof(NodeServerDeviceReconnectServerHandler));
        }

        protected override void ConfigureNetworkEndpoints()
        {
            try
            {
                // The section is constructed directly and filled from args, not read from
                // application configuration.
                var section = new SatelliteConfigurationSection();

                section.ServerEndpoint.Protocol = _argsHelper.ServerProtocol;
                section.ServerEndpoint.Ip = _argsHelper.ServerIp;
                section.ServerEndpoint.Port = _argsHelper.ServerPort;

                // The service holder is filled before StartHosts reads it.
                WcfRegister.FillWcfServiceHolder();

                WcfStarter.StartHosts(ServiceHolder.Instance, section.ServerEndpoint);
            }
            catch (Exception ex)
            {
                // The message is printed to the console, and the plain throw rethrows the original
                // exception with its stack trace, so startup still fails.
                Console.WriteLine(ex.Message);
                throw;
            }
        }
    }
}
