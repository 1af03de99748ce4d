/*
 * Starts the main node as a console process. Start reads the node configuration, registers a
 * Ninject kernel with the service container, and sets a restart handler that points at the console
 * executable. It then stores this starter as the shared Starter instance and calls OnStart with
 * the executed-task repository resolved from that container. Each overridden hook wraps its base
 * step with messages that go to both the logger and standard output. On start it also prints the
 * node's address, id and config system guid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Ninject;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Restart.Dispatcher;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Starters.MainNode
{
    public class ConsoleAppStarter : ServerAppStarter
    {
        public static void Start(string[] args)
        {
            // Configuration is read first because OnServerStarted later reads CurrentServer from
            // the same ServerNodeParameters instance.
            ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);

            // The kernel must be registered before the Get call at the end of Start, which
            // resolves the repository from this container.
            IoCServiceServer.Instance.Register(new StandardKernel(), true);

            var location = Assembly.GetExecutingAssembly().Location;
            // The executable is expected beside the running assembly: if the assembly's directory
            // is D, the path becomes D\GARVOLIX.MainServerConsole.exe.
            var consolePath = Path.Combine(Path.GetDirectoryName(location),
                "GARVOLIX.MainServerConsole" + ".exe");
            // The restart handler is given the current process id together with the executable
            // path.
            RestartDispatcher.GetInstance().RestartProgram =
                new RestartConsole(Process.GetCurrentProcess().Id, consolePath);

            var starter = new ConsoleAppStarter();
            // The shared instance is set before OnStart runs, so the base class works with this
            // subclass and its overridden hooks.
            Starter.Instance = starter;
            Starter.Instance.OnStart(args,
                IoCServiceServer.Instance.Get<IExecutedTaskRepository>());
        }

        protected override void OnServerStarted()
        {
            LogWrite(TaskServerResources.ServerStarting);
            base.OnServerStarted();
            LogWrite(TaskServerResources.ServerStarted);
            var serverInfo = ServerNodeParameters.Instance.CurrentServer;
            LogWrite(string.Format(TaskServerResources.ServerAddress,
                string.Format("{0}://{1}:{2}", serverInfo.Protocol, serverInfo.IP, serverInfo.Port),
                serverInfo.ServerId, serverInfo.ConfigSystemGuid));
        }

        protected override void OnServerStopped()
        {
            LogWrite(TaskServerResources.ServerStopping);
            base.OnServerStopped();
            LogWrite(TaskServerResources.ServerStopped);
        }

        protected override void UpdateConfigureServers()
        {
            LogWrite(TaskServerResources.UpdateConfigureServersBegin);
            base.UpdateConfigureServers();
            LogWrite(TaskServerResources.UpdateConfigureServersEnd);
        }

        protected override void ClearDbIfRequired()
        {
            LogWrite(TaskServerResources.CheckDbNeedsClearing);
            base.ClearDbIfRequired();
        }

        protected override void RegisterSyncManager()
        {
            LogWrite(TaskServerResources.RegisterSyncManager);
            base.RegisterSyncManager();
        }

        /// <summary>
        /// Every message goes to the logger and is also echoed to standard output.
        /// </summary>
        private static void LogWrite(string message)
        {
            Logger.Write(message);
            Console.WriteLine(message);
        }
    }
}
