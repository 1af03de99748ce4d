using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Starters.MainNode;
using Starter = GARVOLIX.TaskServer.Core.Starter;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// The main server in the test process, started as ConsoleAppStarter starts it (its configuration read,
    /// then ConsoleAppStarter.OnStart with the first-start arguments) on a fresh TestDatabase, through
    /// TestServer.Instance's container, on http at 127.0.0.1 on a free port of 41000-41049 (Mono hosts
    /// one net.tcp service a port only). The server is one per process: Instance starts it at first use and,
    /// at each use, points the EF connection string back at its database and clears TestServer's fakes (set
    /// any after). The client side is the operator's own client code: Login logs in as the login dialog does.
    /// </summary>
    internal sealed class TestMainServer
    {
        public const string ConfigurationName = "Test configuration";
        private static TestMainServer _instance;

        public readonly TestDatabase Database;
        public readonly ushort Port;

        /// <summary>The address the operator types in the login dialog.</summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>The running server; it runs on its real bindings, so the fakes other tests left in TestServer go.</summary>
        public static TestMainServer Instance
        {
            get
            {
                TestServer.Instance.Fakes.Clear();
                if (_instance == null)
                {
                    _instance = new TestMainServer(TestDatabase.Create(), FreePort());
                }
                TestDatabase.Use(_instance.Database);
                return _instance;
            }
        }

        private TestMainServer(TestDatabase database, ushort port)
        {
            Database = database;
            Port = port;
            // Mono's WCF http hosts each hold a pool thread while they wait for a request, and the client's
            // calls in this process wait for pool threads the pool adds one at a time.
            ThreadPool.SetMinThreads(100, 100);
            // Mono's MessageHeader adds the names of its attributes (actor, role) to one shared XmlDictionary
            // without a lock the first time: a header is written once here, before the server's and client's
            // threads write theirs at the same time.
            foreach (var version in new[] { MessageVersion.Soap11, MessageVersion.Soap12WSAddressing10 })
            {
                var message = Message.CreateMessage(version, "Warm-up");
                message.Headers.Add(MessageHeader.CreateHeader("Warm-up", "urn:test", "", true, "urn:test"));
                message.WriteMessage(XmlDictionaryWriter.CreateTextWriter(Stream.Null));
            }
            // The client's config file before anything reads ClientParameters (a client request behaviour
            // another test left in CustomRequestInstance may, on the server's own calls).
            TestConfigFile.Get();
            Start("ConfigurationName=" + ConfigurationName, "ServerName=Test server", "ServerIp=127.0.0.1",
                "ServerPort=" + port, "ServerProtocol=http", "TcpIntegrationIsEnabled=false",
                "HttpIntegrationPort=" + (port + 50));
            // The operator's client starter, as the operator starts it.
            new GARVOLIX.TaskClient.Starter().Start(new string[0]);
        }

        /// <summary>ConsoleAppStarter.Start in the test's container, on a thread of its own (see TestWcfHost).</summary>
        private static void Start(params string[] args)
        {
            OnThread(() =>
            {
                ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);
                var container = TestServer.Instance;
                Starter.Instance = new ConsoleAppStarter();
                Starter.Instance.OnStart(args, IoCServiceServer.Instance.Get<IExecutedTaskRepository>());
            });
        }

        /// <summary>
        /// The login dialog's login (AutorizationBaseState): the server found by its address, the user's
        /// login, then the session set up as SuccessLogged does (the main server, its configuration's
        /// servers, the user context). Null when the server refuses the login.
        /// </summary>
        public clConfigServer Login(string login, string password)
        {
            var server = clConfigServer.GetByUrl(Url);
            if (!clAuthorizationManager.Login(server, login, password))
            {
                return null;
            }
            ProcessManager.ResetMainServer();
            ProcessManager.MainServerId = server.ServerId;
            var configSystem = clConfigSystem.GetByGuid(server.ConfigSystemGuid, server);
            ClientParameters.RegisterConfigSystem(configSystem.Guid, configSystem.ConfigServers.Select(cs => cs.Url).ToList(), server.ServerId);
            foreach (var item in configSystem.ConfigServers)
            {
                ServerHolder.Instance.RegisterOrUpdate(new ServerMetadata(item.Url, item.ServerId) { ServiceDisplayName = item.DisplayName });
            }
            ClientParameters.SetUserContext(new DesktopUserContext(login), ServerHolder.Instance.Get(server.ServerId));
            return server;
        }

        /// <summary>The operator's perimeter load after the login (Operator's Starter.LoadPerimeter).</summary>
        public void LoadPerimeter()
        {
            SystemPerimeters.Instance.LoadAsync(() => clDevice.GetAllFromBd().Select(dev => dev.CreateMarshalWithChannel()).ToList()).Wait();
        }

        /// <summary>
        /// The server's own task dispatcher: in the test process the operator's client starter put the client's in
        /// TaskDispatcher.Instance (one static field), where the server's own process keeps the server's.
        /// </summary>
        public static TaskDispatcher ServerDispatcher
        {
            get
            {
                return (TaskDispatcher)typeof(TaskDispatcherClientAdapter).GetField("_dispatcher", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(TaskDispatcherClientAdapter.Instance);
            }
        }

        /// <summary>
        /// Runs the call on the server's dispatcher, as the server's own work runs in its process, and then gives
        /// TaskDispatcher.Instance back to the client's.
        /// </summary>
        public static T OnServer<T>(Func<T> call)
        {
            var client = TaskDispatcher.Instance;
            TaskDispatcher.Instance = ServerDispatcher;
            try
            {
                return call();
            }
            finally
            {
                TaskDispatcher.Instance = client;
            }
        }

        private static ushort FreePort()
        {
            // The server's start waits while its port is among these (on Mono, a closed server's TIME_WAIT too).
            var listened = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Select(endPoint => endPoint.Port).ToList();
            for (ushort port = 41000; port < 41050; port++)
            {
                if (listened.Contains(port))
                {
                    continue;
                }
                var listener = new TcpListener(IPAddress.Any, port);
                try
                {
                    listener.Start();
                    listener.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
            throw new InvalidOperationException("No free port in 41000-41049");
        }

        private static void OnThread(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
