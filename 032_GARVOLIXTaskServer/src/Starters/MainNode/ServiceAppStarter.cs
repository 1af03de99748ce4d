/*
 * Starts the main node as a service, with the same configuration and container setup as the
 * console starter. There are three differences at startup. A single argument is split on spaces
 * into several arguments, and the restart handler targets a service by a fixed name instead of an
 * executable path. The original arguments are also logged at debug level after OnStart returns.
 * The hooks log only through the logger's debug level. On start the node prints the config
 * system's name, looked up through the config system facade, instead of its guid.
 */
using Ninject;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Restart.Dispatcher;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Logger;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace GARVOLIX.TaskServer.Starters.MainNode
{
    public class ServiceAppStarter : ServerAppStarter
    {
        public static void Start(string[] args)
        {
            ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);

            IoCServiceServer.Instance.Register(new StandardKernel(), true);

            var starter = new ServiceAppStarter();
            Starter.Instance = starter;

            var arguments = args;
            // One argument is split on spaces, with empty entries dropped, so ["-a  -b"] becomes
            // ["-a", "-b"]. Zero arguments, or two or more, are passed on unchanged.
            if (args.Length == 1)
            {
                arguments = args[0].Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToArray();
            }

            // The restart target is the service with this display name, together with the current
            // process id.
            RestartDispatcher.GetInstance().RestartProgram =
                new RestartService(Process.GetCurrentProcess().Id, "GARVOLIX Operator Server");

            Starter.Instance.OnStart(arguments,
                IoCServiceServer.Instance.Get<IExecutedTaskRepository>());

            // The original args are logged, not the split ones. Each is followed by a space, so
            // ["x y"] is logged as "x y ".
            if (args.Length > 0)
            {
                var argStr = new StringBuilder();
                foreach (var a in args)
                {
                    argStr.Append(a);
                    argStr.Append(" ");
                }

                Logger.Debug(string.Format(Resource.ServiceAppStarter_ServerStartedWithArguments, argStr));
            }
        }

        protected override void OnServerStarted()
        {
            LogWrite(TaskServerResources.ServerStarting);
            base.OnServerStarted();
            LogWrite(TaskServerResources.ServerStarted);
            var serverInfo = ServerNodeParameters.Instance.CurrentServer;
            // The config system is resolved by guid so that its name, rather than the raw guid,
            // appears in the address message.
            var cs = IoCServiceServer.Instance.Get<IConfigSystemFacade>().GetByGuid(serverInfo.ConfigSystemGuid);
            // Url is used as stored, whereas the console starter builds the address from protocol,
            // IP and port.
            LogWrite(string.Format(TaskServerResources.ServerAddress, serverInfo.Url, serverInfo.ServerId, cs.Name));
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
        /// Unlike in the console starter, nothing is written to standard output here.
        /// </summary>
        private static void LogWrite(string message)
        {
            Logger.Debug(message);
        }
    }
}
