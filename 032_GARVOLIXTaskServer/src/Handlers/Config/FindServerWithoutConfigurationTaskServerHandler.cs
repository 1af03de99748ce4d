/*
 * Runs a network discovery for a fixed time and returns the servers whose network context carries
 * the default configuration system guid, each converted to a MarshalConfigServer. Execute
 * subscribes a handler to the discovery service's completion event, starts the search and blocks
 * on a ManualResetEventSlim until that handler signals or twice the search time has passed. The
 * handler writes into a local list that is read only after the wait. The found servers are logged
 * and stored as the task result between the StageStart and StageEnd progress stages. OnError logs
 * the task id and sets StageError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Configs;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Config
{
    /// <summary>
    /// Looks for servers on the network that belong to no configuration system (they carry the
    /// default one) and returns them.
    /// </summary>
    public class FindServerWithoutConfigurationTaskServerHandler : ServerTaskHandlerBase<FindServerWithoutConfigurationTask>
    {
        /// <summary>
        /// How long discovery listens for answers, ms.
        /// </summary>
        private const int FindDuration = 10000;

        public override void Execute(FindServerWithoutConfigurationTask task)
        {
            task.SetProgressForLongTerm(FindServerWithoutConfigurationTask.StageStart);

            var servers = new List<MarshalConfigServer>();
            var serverDiscovery = IoCServiceServer.Instance.Get<IServerDiscoveryBase>();
            using (var completed = new ManualResetEventSlim(false))
            {
                // The filter runs before ToConfigServer, so entries with a null NetworkContext are
                // dropped and never reach the conversion, which dereferences the context.
                EventHandler<ServerFindCompleteEventArgs> onComplete = (sender, e) =>
                {
                    servers.AddRange(e.Servers
                        .Where(found => found.NetworkContext != null && found.NetworkContext.SystemGuid == ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem)
                        .Select(ToConfigServer));
                    completed.Set();
                };

                // Subscribing before Find means a completion raised while Find is still running is
                // not missed.
                serverDiscovery.OnComplete += onComplete;
                try
                {
                    serverDiscovery.Find(FindDuration);
                    // Waits at most 2 × 10000 = 20000 ms. A timeout is not treated as a failure:
                    // the task still stores whatever the list holds, which may then be empty.
                    completed.Wait(TimeSpan.FromMilliseconds(FindDuration * 2));
                }
                finally
                {
                    // Unsubscribing in finally, before the using block disposes the event, keeps
                    // the discovery service from calling a handler that would Set a disposed event
                    // after Execute has left.
                    serverDiscovery.OnComplete -= onComplete;
                }
            }

            foreach (var server in servers)
            {
                Logger.Write(Resource.FindServerWithoutConfigurationTaskServerHandler_ServerFound, server.ServerId, server.IP);
            }

            task.Result = new BpResultData<FindServerWithoutConfigurationResult>(new FindServerWithoutConfigurationResult(servers));
            task.SetProgressForLongTerm(FindServerWithoutConfigurationTask.StageEnd);
        }

        public override void OnError(FindServerWithoutConfigurationTask task)
        {
            Logger.Error(Resource.FindServerWithoutConfigurationTaskServerHandler_Error, task.Id);
            task.SetProgressForLongTerm(FindServerWithoutConfigurationTask.StageError);
        }

        /// <summary>
        /// Copies the identity and address data from the discovery answer. The context's Port is
        /// cast to ushort, so in an unchecked context a value above 65535 wraps, for example 65536
        /// becomes 0. Ips is copied into a new list.
        /// </summary>
        private static MarshalConfigServer ToConfigServer(DiscoveryServerFind found)
        {
            var context = found.NetworkContext;
            return new MarshalConfigServer
            {
                ServerId = context.ServerId,
                IP = found.RemoteAddress,
                Port = (ushort) context.Port,
                DisplayName = context.DisplayName,
                Protocol = context.Protocol,
                Version = context.Version,
                ServerIps = context.Ips.ToList()
            };
        }
    }
}
