using System;
using System.Collections.Generic;
using System.Threading;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Handlers.Synchronization;
using GARVOLIX.TaskServer.TaskServerFacade.Security;
using GARVOLIX.TaskServer.TaskServerFacade.Synchronization;
using GARVOLIX.TaskServer.Wcf.Contracts;
using Xunit;

namespace GARVOLIX.Tests.Synchronization
{
    /// <summary>
    /// The master server (this test's domain, on its own database) runs the SynchronizationTask that the
    /// operator's configuration screens send it; the other server runs in an application domain of its own
    /// (IoCServiceServer and ServerNodeParameters hold one server per domain) on a second database and
    /// serves its ServerSynchronizationFacade over http, as the server's WCF starter opens it when started under Mono.
    /// </summary>
    public class ServerSynchronizationTests : IDisposable
    {
        private const ushort PeerPort = 41300;
        private const ushort MasterPort = 41301;

        /// <summary>
        /// One other server for the test run, its domain never unloaded: Mono aborts the process when a domain
        /// that ran server threads is unloaded.
        /// </summary>
        private static readonly Lazy<PeerServer> Peer = new Lazy<PeerServer>(() =>
        {
            var domain = AppDomain.CreateDomain("peer", null, AppDomain.CurrentDomain.SetupInformation);
            var peer = (PeerServer)domain.CreateInstanceAndUnwrap(typeof(PeerServer).Assembly.FullName, typeof(PeerServer).FullName);
            peer.Start(PeerPort);
            return peer;
        });

        private readonly TestDatabase _master;
        private readonly PeerServer _peer = Peer.Value;

        public ServerSynchronizationTests()
        {
            _peer.CreateDatabase();
            _master = TestDatabase.Create();
            var server = TestServer.Instance;
            ServerNodeParameters.Instance.InitializeFromConfigFile();
            // As the server's Starter does: its calls to other servers carry the server's request context.
            CustomRequestInstance.Instance = new CustomRequest();
            ServerHolder.Instance.RegisterOrUpdate(new ServerMetadata("http://127.0.0.1:" + PeerPort + "/", "peer"));
        }

        [Fact]
        public void ChangeOnTheMasterReachesTheOtherServerWithItsGenerator()
        {
            Execute(_master, "insert into ROLES (GUID, NAME) values ('{7B0F0C1E-0000-4000-8000-000000000001}', 'guards')");
            Execute(_master, "update CONFIG_SYSTEM set NAME = 'site' where ID = (select min(ID) from CONFIG_SYSTEM)");

            var result = Synchronize();

            Assert.True(Assert.Single(result.SynchronizationServerResult).IsSuccess);
            Assert.Equal("guards", _peer.Scalar("select NAME from ROLES where GUID = '{7B0F0C1E-0000-4000-8000-000000000001}'"));
            Assert.Equal(Scalar(_master, "select NAME from CONFIG_SYSTEM where ID = (select min(ID) from CONFIG_SYSTEM)"),
                _peer.Scalar("select NAME from CONFIG_SYSTEM where ID = (select min(ID) from CONFIG_SYSTEM)"));
            Assert.Equal(Scalar(_master, "select gen_id(GENERATOR_ROLES, 0) from rdb$database"),
                _peer.Scalar("select gen_id(GENERATOR_ROLES, 0) from rdb$database"));
            Assert.Equal(1, _peer.Restarts);
        }

        /// <summary>
        /// Both servers changed their roles: the master's table wins whole on the other server (its own edit
        /// is overwritten, the roles only it added go with their links), and since its generator now stands
        /// at the master's value, its next role still gets a free key.
        /// </summary>
        [Fact]
        public void TheMastersTableWinsAndTheOtherServerKeepsAddingRows()
        {
            const string Roles = "select list(NAME, ',') from (select NAME from ROLES order by ID)";
            _peer.Execute("update ROLES set NAME = 'edited on the other' where ID = (select min(ID) from ROLES)");
            _peer.Execute("insert into ROLES (GUID, NAME) values ('{7B0F0C1E-0000-4000-8000-000000000002}', 'own 1')");
            _peer.Execute("insert into ROLES (GUID, NAME) values ('{7B0F0C1E-0000-4000-8000-000000000003}', 'own 2')");
            _peer.Execute("insert into USER_ROLE_LINK (USER_ID, ROLE_ID) select min(u.ID), max(r.ID) from USERS u, ROLES r");
            Execute(_master, "insert into ROLES (GUID, NAME) values ('{7B0F0C1E-0000-4000-8000-000000000001}', 'guards')");

            Assert.True(Assert.Single(Synchronize().SynchronizationServerResult).IsSuccess);

            Assert.Equal(Scalar(_master, Roles), _peer.Scalar(Roles));
            Assert.Equal(Scalar(_master, "select count(*) from USER_ROLE_LINK"), _peer.Scalar("select count(*) from USER_ROLE_LINK"));
            _peer.Execute("insert into ROLES (GUID, NAME) values ('{7B0F0C1E-0000-4000-8000-000000000004}', 'after')");
            Assert.Equal("after", _peer.Scalar("select NAME from ROLES where ID = (select max(ID) from ROLES)"));
        }

        /// <summary>
        /// A sync to the other server while it is stopped fails, and once it is back the next one succeeds: Mono's
        /// client channel, aborted after the failure, aborts the channel factory it came from with it.
        /// </summary>
        [Fact]
        public void SyncToTheOtherServerBackFromAStopSucceeds()
        {
            _peer.Stop();
            Assert.False(Assert.Single(Synchronize().SynchronizationServerResult).IsSuccess);
            _peer.Start(PeerPort);

            Assert.True(Assert.Single(Synchronize().SynchronizationServerResult).IsSuccess);
        }

        /// <summary>
        /// The other server's auto sync manager, started as the server starts it, takes the commands of a role and a
        /// user in it saved on the master, and brings the master's copies over in the order they were saved.
        /// </summary>
        [Fact]
        public void RoleAndUserSavedOnTheMasterReachTheOtherServerThroughItsAutoSync()
        {
            ServerNodeParameters.Instance.LoadConfiguration(new MarshalConfigServer { ServerId = "master" });
            var role = new MarshalRole { Guid = Guid.NewGuid(), IsCreated = true, Name = "patrols" };
            new RoleFacade().Save(role);
            var user = new MarshalUser { Guid = Guid.NewGuid(), IsCreated = true, Login = "patrol", Password = "patrol1", Date = DateTime.Now };
            user.Roles.Add(role.Guid);
            new UserFacade().Save(user);
            PeerServer.Serve(MasterPort);
            try
            {
                _peer.StartAutoSync("http://127.0.0.1:" + MasterPort + "/");

                Assert.True(SpinWait.SpinUntil(() => "patrols".Equals(_peer.Scalar(
                    "select r.NAME from USERS u join USER_ROLE_LINK l on l.USER_ID = u.ID join ROLES r on r.ID = l.ROLE_ID where u.LOGIN = 'patrol'")), 30000));
            }
            finally
            {
                _peer.StopAutoSync();
                WcfStarter.Close();
            }
        }

        private SynchronizationResult Synchronize()
        {
            var task = new SynchronizationTask("master", new List<string> { "peer" });
            new SynchronizationTaskHandler().Execute(task);
            return task.ResultEx.ResultObject;
        }

        private static void Execute(TestDatabase database, string sql)
        {
            using (var connection = new FbConnection(database.ServerConnectionString))
            {
                connection.Open();
                using (var command = new FbCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        private static object Scalar(TestDatabase database, string sql)
        {
            using (var connection = new FbConnection(database.ServerConnectionString))
            {
                connection.Open();
                using (var command = new FbCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            ServerHolder.Instance.Remove("peer");
            _peer.DropDatabase();
            _master.Dispose();
        }

        /// <summary>The other server: its own container, parameters and database in its own domain.</summary>
        private sealed class PeerServer : MarshalByRefObject
        {
            private class Holder : NodeBaseHolder
            {
            }

            private TestDatabase _database;

            /// <summary>Restart requests the master's session sent (the process itself isn't restarted here).</summary>
            public int Restarts { get; private set; }

            /// <summary>Lives as long as the test run, however long between tests.</summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }

            public void Start(ushort port)
            {
                TestServer.Instance.Fake<IConfigServerImp>(TestServer.Call("Restart", args => Restarts++));
                Serve(port);
            }

            /// <summary>Serves the calling domain's server's ServerSynchronizationFacade over http.</summary>
            public static void Serve(ushort port)
            {
                var holder = new Holder();
                holder.Add(typeof(ServerSynchronizationFacade), typeof(IServerSynchronizationFacade), "ServerSynchronizationFacade");
                WcfStarter.StartHosts(holder, new ClientEndpointElement { Protocol = "http", Ip = "127.0.0.1", Port = port });
            }

            /// <summary>Starts the server's auto sync manager as its start does, the master among its active servers.</summary>
            public void StartAutoSync(string masterUrl)
            {
                ServerNodeParameters.Instance.LoadConfiguration(new MarshalConfigServer { ServerId = "peer" });
                CustomRequestInstance.Instance = new CustomRequest();
                ServerHolder.Instance.RegisterOrUpdate(new ServerMetadata(masterUrl, "master") { IsActive = true });
                IoCServiceServer.Instance.Get<IAutoSyncManager>().Start();
            }

            public void StopAutoSync()
            {
                IoCServiceServer.Instance.Get<IAutoSyncManager>().Stop();
                ServerHolder.Instance.Remove("master");
            }

            public void Stop()
            {
                WcfStarter.Close();
            }

            public void CreateDatabase()
            {
                _database = TestDatabase.Create();
                ServerNodeParameters.Instance.InitializeFromConfigFile();
                Restarts = 0;
            }

            public void Execute(string sql)
            {
                ServerSynchronizationTests.Execute(_database, sql);
            }

            public object Scalar(string sql)
            {
                return ServerSynchronizationTests.Scalar(_database, sql);
            }

            public void DropDatabase()
            {
                _database.Dispose();
            }
        }
    }
}
