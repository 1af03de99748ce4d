/*
 * Tests of RoleFacade and AuthorizationFacade over in-memory repositories registered in
 * TestServer.Fakes. Roles drops a role's operations when it stores the role, so operations read
 * back through the facade must come from the security object rows. SecurityObjects answers lookups
 * by subject and by the full four-part key the authorization check uses. The tests save a role and
 * load it back, check a user's channel access through the role, and wait for the RoleChanged event
 * sent to clients.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.TaskServerFacade.Security;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // The operations the role editor saves are the role's security objects, the rows the
    // authorization check looks up (role, no object, no object type, operation), and they load
    // back with the role; the clients are told of the change.
    public class RoleOperationsTests
    {
        /// <summary>
        /// Rows are matched by Guid. Update deletes and re-creates, which moves the row to the end
        /// of the list, and Delete removes every row with that Guid. GetAll returns a copy, so
        /// callers cannot change Rows through it. Connection-level members throw.
        /// </summary>
        private class Store<T> : IRepository<T> where T : MarshalObject
        {
            public readonly List<T> Rows = new List<T>();
            public string TableName { get { return typeof(T).Name; } }
            public virtual void Create(T mEntity) { Rows.Add(mEntity); }
            public void Update(T mEntity) { Delete(mEntity); Create(mEntity); }
            public void Delete(T mEntity) { Rows.RemoveAll(r => r.Guid == mEntity.Guid); }
            public List<T> GetAll() { return Rows.ToList(); }
            public T GetByGuid(Guid guid) { return Rows.FirstOrDefault(r => r.Guid == guid); }
            public void ClearTable() { Rows.Clear(); }
            public void ClearGetAllCache() { }
            public IDbConnection GetConnection() { throw new NotSupportedException(); }
            public void AddParameter(IDataParameterCollection collection, string name, object value) { throw new NotSupportedException(); }
        }

        // Like the ROLES table, it keeps no operations.
        private class Roles : Store<MarshalRole>, IRoleRepository
        {
            /// <summary>
            /// Only Guid, Name and Comment are copied; the Operations list of the saved role is not
            /// kept in this store.
            /// </summary>
            public override void Create(MarshalRole role) { base.Create(new MarshalRole { Guid = role.Guid, Name = role.Name, Comment = role.Comment }); }
            public List<MarshalRole> GetByUserGuid(Guid guid) { throw new NotSupportedException(); }
            public Guid Save(MarshalRole role) { throw new NotSupportedException(); }
            public MarshalRole GetByName(string name) { return Rows.FirstOrDefault(r => r.Name == name); }
        }

        private class SecurityObjects : Store<MarshalSecurityObject>, ISecurityObjectRepository
        {
            /// <summary>
            /// Adds the row without checking for a duplicate Guid and returns that Guid.
            /// </summary>
            public Guid Save(MarshalSecurityObject so) { Create(so); return so.Guid; }
            public List<MarshalSecurityObject> GetByAccessSubject(Guid subject) { return Rows.Where(r => r.AccessSubjectGuid == subject).ToList(); }
            public void RemoveAllForSubject(Guid subject) { Rows.RemoveAll(r => r.AccessSubjectGuid == subject); }

            /// <summary>
            /// All four fields must match; the first matching row is returned, or null if none
            /// matches.
            /// </summary>
            public MarshalSecurityObject Get(Guid subject, Guid objectGuid, MarshalSecurityObjectType type, MarshalSecurityOperation operation)
            {
                return Rows.FirstOrDefault(r => r.AccessSubjectGuid == subject && r.ObjectGuid == objectGuid &&
                                                r.SecurityObjectType == type && r.SecurityOperation == operation);
            }
        }

        /// <summary>
        /// One shared server; each test replaces the fakes it needs before it creates a facade.
        /// </summary>
        private static readonly TestServer Server = TestServer.Instance;

        [Fact]
        public void Save_WritesTheRolesOperationsAsItsSecurityObjects_AndGetByGuidLoadsThem()
        {
            var roles = new Roles();
            var securityObjects = new SecurityObjects();
            Server.Fakes[typeof(IRoleRepository)] = roles;
            Server.Fakes[typeof(ISecurityObjectRepository)] = securityObjects;
            // The role has no users in this test.
            Server.Fake<IUserRepository>(TestServer.Call("GetUsers", args => new List<MarshalUser>()));
            var facade = new RoleFacade();
            var role = new MarshalRole { Guid = Guid.NewGuid(), IsCreated = true, Name = "Operators" };
            role.Operations.Add(MarshalSecurityOperation.Settings);
            role.Operations.Add(MarshalSecurityOperation.ChannelOnline);

            facade.Save(role);

            // A role-level operation is stored with Guid.Empty as its object and None as its
            // object type.
            Assert.NotNull(securityObjects.Get(role.Guid, Guid.Empty, MarshalSecurityObjectType.None, MarshalSecurityOperation.Settings));
            // WindowControl was never added to the role, so no row for it may exist.
            Assert.Null(securityObjects.Get(role.Guid, Guid.Empty, MarshalSecurityObjectType.None, MarshalSecurityOperation.WindowControl));
            // Operations load back in the order they were added.
            Assert.Equal(new List<MarshalSecurityOperation> { MarshalSecurityOperation.Settings, MarshalSecurityOperation.ChannelOnline },
                         facade.GetByGuid(role.Guid).Operations);
        }

        /// <summary>
        /// A user without the administrator's role, linked to a channel, has on that channel the operations of
        /// its role, stored as the role editor saves them.
        /// </summary>
        [Fact]
        public void CheckObjectAccess_ChannelLinkedToTheUser_GivesTheOperationsOfItsRole()
        {
            var role = new MarshalRole { Guid = Guid.NewGuid(), Name = "Operators" };
            var securityObjects = new SecurityObjects();
            // Stored as the role editor stores it: only the subject (the role) and the operation
            // are set.
            securityObjects.Save(new MarshalSecurityObject { Guid = Guid.NewGuid(), AccessSubjectGuid = role.Guid, SecurityOperation = MarshalSecurityOperation.ChannelOnline });
            Server.Fakes[typeof(ISecurityObjectRepository)] = securityObjects;
            // Every user lookup yields this one role.
            Server.Fake<IRoleRepository>(TestServer.Call("GetByUserGuid", args => new List<MarshalRole> { role }));
            // FindByLogin returns a user carrying the login it was asked for. ExistChannel answers
            // true for any channel, which links the channel to the user.
            Server.Fake<IUserRepository>(TestServer.Call("FindByLogin", args => new MarshalUser { Guid = Guid.NewGuid(), Login = (string)args[0] }),
                                         TestServer.Call("ExistChannel", args => true));

            // A random channel Guid; it still counts as linked because of the ExistChannel fake.
            var access = new AuthorizationFacade().CheckObjectAccess(Guid.NewGuid(), MarshalSecurityObjectType.Channel,
                new List<MarshalSecurityOperation> { MarshalSecurityOperation.ChannelOnline, MarshalSecurityOperation.ChannelExport });

            Assert.True(access[MarshalSecurityOperation.ChannelOnline]);
            // The role holds no ChannelExport row, so that operation is denied.
            Assert.False(access[MarshalSecurityOperation.ChannelExport]);
        }

        /// <summary>
        /// A saved role reaches the clients as RoleChanged with the role's users, as a saved user does as
        /// UserChanged: the roles screens of the other clients update from it.
        /// </summary>
        [Fact]
        public void Save_TellsTheClientsOfTheChangedRoleAndItsUsers()
        {
            Server.Fakes[typeof(IRoleRepository)] = new Roles();
            Server.Fakes[typeof(ISecurityObjectRepository)] = new SecurityObjects();
            Server.Fake<IUserRepository>(TestServer.Call("GetUsers", args => new List<MarshalUser> { new MarshalUser { Login = "guard" } }));
            // Collects the events sent to clients during the test.
            var events = TestServer.Events();
            var role = new MarshalRole { Guid = Guid.NewGuid(), IsCreated = true, Name = "Guards" };

            new RoleFacade().Save(role);

            RoleChanged changed = null;
            // SpinUntil polls for up to 5000 ms. The assignment inside the lambda keeps the
            // matching event for the assertions below.
            Assert.True(SpinWait.SpinUntil(() => (changed = events.OfType<RoleChanged>().FirstOrDefault(e => e.Role.Guid == role.Guid)) != null, 5000));
            Assert.True(changed.Role.IsCreated);
            // The users come from the GetUsers fake.
            Assert.Equal(new[] { "guard" }, changed.Users.Select(user => user.Login));
        }
    }
}
