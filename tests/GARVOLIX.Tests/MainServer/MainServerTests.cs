/*
 * These tests drive the one started test server in TestMainServer.Instance through the client
 * calls the operator's screens make, after logging in as admin. The tests share that server's
 * database, so data one test writes is visible to the others. The rename test puts back the
 * display name "Test server", which the first and last tests expect from the same configuration.
 * The journal-clean test alone works on a stub and needs no server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The main server's start on a fresh database, and the operator's jobs on it through the client code
    /// as the operator's screens call it.
    /// </summary>
    public class MainServerTests
    {
        [Fact]
        public void StartedServerIsFoundLogsTheAdministratorInAndGivesThePerimeter()
        {
            // Every test in this class uses this same instance, so roles, users, workplaces and
            // window positions saved elsewhere stay in its database.
            var server = TestMainServer.Instance;
            // The login dialog's manual search: the address answers and its server is in a configuration.
            Assert.True(clConfigServer.IsCheckEnabled("http", "127.0.0.1", server.Port));
            // The Guid differs from the client's default configuration, so the started server's
            // URL resolves to a configuration of its own.
            Assert.NotEqual(ClientParameters.DefaultConfigSystem, clConfigServer.GetByUrl(server.Url).ConfigSystemGuid);

            // Login returns the configuration server that the later client calls take as their
            // context.
            var configServer = server.Login("admin", "admin");
            server.LoadPerimeter();

            var configSystem = clConfigSystem.GetByGuid(configServer.ConfigSystemGuid, configServer);
            Assert.Equal(TestMainServer.ConfigurationName, configSystem.Name);
            Assert.Equal("Test server", Assert.Single(configSystem.ConfigServers).DisplayName);
            // These empty lists are what a fresh database gives: no servers, devices or channels
            // in the perimeter yet.
            Assert.Empty(clPerimeter.GetServers());
            Assert.Empty(clPerimeter.GetDevices(configServer));
            Assert.Equal(0, clPerimeter.GetChannelsCount());
        }

        [Fact]
        public void LoginIsRefusedForAWrongPasswordOrAnUnknownUser()
        {
            var server = TestMainServer.Instance;

            // Both a wrong password and an unknown login come back as null from Login rather than
            // as an exception.
            Assert.Null(server.Login("admin", "wrong"));
            Assert.Null(server.Login("nobody", "admin"));
        }

        [Fact]
        public void AddedRoleAndUserAreChangedAndTheUserLogsIn()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");
            // New objects are saved with IsCreated set. The edits below instead reload each object
            // and call SetEdited before Save.
            var role = new clRole { Guid = Guid.NewGuid(), IsCreated = true, Name = "Guards", Comment = "",
                Operations = new List<MarshalSecurityOperation> { MarshalSecurityOperation.ChannelOnline } };
            role.Save();
            var user = new clUser { Guid = Guid.NewGuid(), IsCreated = true, Login = "guard", Password = "first", Comment = "", Date = DateTime.Now };
            user.Roles.Add(role.Guid);
            user.Save();

            // The role is read back by name and LoadProperties fills it before Operations is
            // touched, both here and on the final read.
            role = clRole.GetAll().Single(r => r.Name == "Guards");
            role.LoadProperties();
            role.SetEdited();
            role.Operations.Add(MarshalSecurityOperation.ChannelPtz);
            role.Save();
            user = clUser.GetByLogin("guard");
            user.SetEdited();
            user.Password = "second";
            user.Save();

            role = clRole.GetAll().Single(r => r.Name == "Guards");
            role.LoadProperties();
            // OrderBy keeps the comparison independent of the order in which the operations are
            // read back.
            Assert.Equal(new[] { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.ChannelPtz }, role.Operations.OrderBy(o => o).ToArray());
            Assert.Equal(new[] { role.Guid }, clRole.GetAllForUser(user.Guid).Select(r => r.Guid));
            // The old password "first" is refused and "second" is accepted, which shows the
            // password change was stored and not only the role edit.
            Assert.False(clAuthorizationManager.Login(configServer, "guard", "first"));
            Assert.True(clAuthorizationManager.Login(configServer, "guard", "second"));
        }

        [Fact]
        public void RenamedServerIsReadBack()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");

            // The name is set back to "Test server" at the end because other tests read that
            // display name from the same server.
            var setting = clConfigServer.GetByServerId(configServer.ServerId);
            setting.SetEdited();
            setting.DisplayName = "Renamed server";
            setting.Save();

            Assert.Equal("Renamed server", clConfigServer.GetByServerId(configServer.ServerId).DisplayName);
            setting.SetEdited();
            setting.DisplayName = "Test server";
            setting.Save();
        }

        [Fact]
        public void SystemLogHoldsTheStartRecord()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");

            // The window runs from one hour back to one minute ahead, so the server's start record
            // falls inside it.
            var logs = clSystemLogs.GetSystemLogs(configServer, DateTime.Now.AddHours(-1), DateTime.Now.AddMinutes(1), new List<Guid>(), 100);

            // Each entry is flattened to "user: message", so one Contains checks both the user and
            // the text of the start record.
            Assert.Contains("admin: System started", logs.Select(log => log.Username + ": " + log.Message));
        }

        /// <summary>
        /// The journal's clean (SystemLogCleaner, started with the server) that fails once, as on a database error,
        /// doesn't keep the next clean from another thread waiting.
        /// </summary>
        [Fact]
        public void JournalCleanThatFailsLeavesTheNextCleanFree()
        {
            // The stubbed Clear throws on its first call only and returns false afterwards, and
            // clears counts every call.
            var clears = 0;
            var journal = TestServer.Stub<ISystemLogImp>(TestServer.Call("Clear", args =>
            {
                if (++clears == 1) throw new InvalidOperationException("database");
                return false;
            }));
            var cleaner = new SystemLogCleaner(journal);

            // The first Start passes the database error on to the caller. The second Start runs on
            // another thread and must end within five seconds, which it would not if the failed
            // clean left it waiting. A count of 2 then shows that it reached Clear.
            Assert.Throws<InvalidOperationException>(() => cleaner.Start(30));
            Assert.True(System.Threading.Tasks.Task.Run(() => cleaner.Start(30)).Wait(5000));
            Assert.Equal(2, clears);
        }

        [Fact]
        public void ClosedSessionKeepsNoWindowsForAUserOnAConfiguredLayout()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");
            // This workplace in the configuration, as the settings' workplace list saves it: windows are kept per workplace.
            var configSystem = clConfigSystem.GetByGuid(configServer.ConfigSystemGuid, configServer);
            // The client record's IP is this machine's client id, which makes the current
            // workplace a configured one.
            configSystem.ConfigClients.Add(new clConfigClient(new MarshalConfigClient { Guid = Guid.NewGuid(), IsCreated = true, ConfigSystemGuid = configSystem.Guid, IP = ClientParameters.GetClientId() }));
            configSystem.SetEdited();
            configSystem.Save();
            var user = CurrentUserHelper.GetCurrentUser();
            Assert.True(clUser.IsExistByLogin(user.Login));
            // The new workplace gives its users the configured layout, not the last windows.
            Assert.NotEqual(ClientParameters.DefaultConfigLastWindow, clConfigUserWindow.GetForUser(user.Guid, ClientParameters.IP, ClientParameters.WorkplaceName).ConfigWindowGuid);

            // One main-window position is saved for the current user. The next login on this
            // configured workplace is expected to leave none of it.
            clWindowProperties.SaveAll(new List<clWindowProperties>
            {
                new clWindowProperties { UserGuid = user.Guid, WindowType = WindowType.MainWindow, Left = 10, Top = 20, Width = 800, Height = 600, MonitorNumber = 1 }
            });

            // A fresh login closes the earlier session, and after it no window properties are
            // returned.
            TestMainServer.Instance.Login("admin", "admin");
            Assert.Empty(clWindowProperties.GetWindowProperties());
        }

        [Fact]
        public void SecondStartFindsItsRegistrationAndLeavesItsArgumentsUnread()
        {
            var server = TestMainServer.Instance;
            // The arguments name another configuration, server and port. The asserts show that the
            // existing registration wins: the ServerId, the port, the configuration name and the
            // server name all stay as they were.
            var first = server.Login("admin", "admin");

            // The second start's first step (ServerAppStarter.OnStart), on the registered server.
            IoCServiceServer.Instance.Get<IConfigSystemImp>().RegisterConfigurationIfNotExist(
                new[] { "ConfigurationName=Second", "ServerName=Second server", "ServerPort=" + (server.Port + 1) });

            var second = server.Login("admin", "admin");
            Assert.Equal(first.ServerId, second.ServerId);
            Assert.Equal(server.Port, ServerNodeParameters.Instance.CurrentServer.Port);
            var configSystem = clConfigSystem.GetByGuid(second.ConfigSystemGuid, second);
            Assert.Equal(TestMainServer.ConfigurationName, configSystem.Name);
            Assert.Equal("Test server", Assert.Single(configSystem.ConfigServers).DisplayName);
        }
    }
}
