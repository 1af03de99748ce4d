/*
 * Runs repositories and the GarvolixVmsManager.Get context against one database, made by
 * TestDatabase.Create when xUnit builds the class fixture and disposed after the class's last
 * test. Every test in the class shares that database, so each one keys its rows by fresh Guids and
 * filters by them, and never counts a table that other tests write to. Some assertions rest on
 * rows the database holds from the start: eight DAY_TYPE rows with ids 0 to 7 (0 Sunday, 1 Monday,
 * 5 Friday, 6 Saturday, 7 Holiday), the admin user in the Administrator role, and a first
 * CONFIG_SYSTEM, GRID_SCHEME, EVENT_TYPE and GR_TEMPLATE_TYPE row.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Repository;
using GARVOLIX.Repository.Alarm.Rules;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.Devices.GroupConfig;
using GARVOLIX.Repository.Schedules;
using GARVOLIX.Repository.Security;
using GARVOLIX.Repository.Sync;
using GARVOLIX.Repository.SystemMaintenance;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;
using Xunit;

namespace GARVOLIX.Tests.Repository
{
    /// <summary>
    /// 024's repositories and GarvolixVmsManager on a fresh configuration database, through EF6's
    /// Firebird provider (stubs/EntityFramework.Firebird) as the server's App.config names it.
    /// </summary>
    public class FirebirdProviderTests : IClassFixture<FirebirdProviderTests.Database>
    {
        /// <summary>
        /// The second schedule's day, type 0, must not show up under the first schedule. Monday's
        /// day changes from 1 to 6 before the read, so the expected day types 5 and 6 also show
        /// that Update reached the database.
        /// </summary>
        [Fact]
        public void DailySchedules_SavedThroughTheRepository_ReadBackFilteredAndOrdered_DeletingOneLeavesTheOther()
        {
            var schedule = new MarshalSchedule { Guid = Guid.NewGuid(), Name = "nights" };
            var other = new MarshalSchedule { Guid = Guid.NewGuid(), Name = "days" };
            // Daily schedules point at their schedule by Guid, so both schedules are created
            // before any day is saved.
            new ScheduleRepository().Create(schedule);
            new ScheduleRepository().Create(other);
            var repository = new DailyScheduleRepository();
            var friday = new MarshalDailySchedule { Guid = Guid.NewGuid(), ScheduleGuid = schedule.Guid, DayType = 5 };
            var monday = new MarshalDailySchedule { Guid = Guid.NewGuid(), ScheduleGuid = schedule.Guid, DayType = 1 };
            repository.Create(friday);
            repository.Create(monday);
            repository.Create(new MarshalDailySchedule { Guid = Guid.NewGuid(), ScheduleGuid = other.Guid, DayType = 0 });
            monday.DayType = 6;
            repository.Update(monday);

            // Only the two days of the first schedule come back, Friday first with 5 and then
            // Monday with its updated 6.
            var read = repository.GetDailySchedules(schedule.Guid);
            Assert.Equal(new[] { friday.Guid, monday.Guid }, read.Select(d => d.Guid));
            Assert.Equal(new[] { 5, 6 }, read.Select(d => d.DayType));

            repository.Delete(friday);
            // GetAll returns every daily schedule in the shared database, so the result is
            // narrowed in memory to this test's schedule before Single is applied.
            var left = repository.GetAll().Where(d => d.ScheduleGuid == schedule.Guid).ToList();
            Assert.Equal(monday.Guid, left.Single().Guid);
        }

        /// <summary>
        /// The entities are built without ids. After SaveChanges the context must hold the values
        /// the database assigned, for both schedules and for the day added through the
        /// DAILY_SCHEDULE navigation.
        /// </summary>
        [Fact]
        public void Insert_ReadsTheTriggerFilledIdsBack_ForRowsAndTheirChildren()
        {
            var guid = Guid.NewGuid().ToString();
            // The child reuses its parent's GUID string. The tables are separate, and the lookup
            // below finds this one day by that value.
            var first = new SCHEDULE { GUID = guid, NAME = "first", DAILY_SCHEDULE = new List<DAILY_SCHEDULE> { new DAILY_SCHEDULE { GUID = guid, DAY_TYPE_ID = 2 } } };
            var second = new SCHEDULE { GUID = Guid.NewGuid().ToString(), NAME = "second" };
            using (var context = GarvolixVmsManager.Get)
            {
                context.SCHEDULE.Add(first);
                context.SCHEDULE.Add(second);
                context.SaveChanges();
            }

            // Had the ids not been read back, both rows would keep the same unset value and this
            // assertion would fail.
            Assert.NotEqual(first.ID, second.ID);
            using (var context = GarvolixVmsManager.Get)
            {
                Assert.Equal("second", context.SCHEDULE.Where(s => s.ID == second.ID).Select(s => s.NAME).Single());
                // The day's foreign key equals the parent's id that was read back, so the insert
                // order and the key both followed the parent.
                Assert.Equal(first.ID, context.DAILY_SCHEDULE.Single(d => d.GUID == guid).SCHEDULE_ID);
            }
        }

        /// <summary>
        /// One schedule with two days is written, then read in a second context, so nothing comes
        /// from the first context's tracked entities.
        /// </summary>
        [Fact]
        public void IncludeAndNavigation_JoinTheRelatedRows()
        {
            var guid = Guid.NewGuid().ToString();
            using (var context = GarvolixVmsManager.Get)
            {
                context.SCHEDULE.Add(new SCHEDULE
                {
                    GUID = guid, NAME = "weekend",
                    DAILY_SCHEDULE = new List<DAILY_SCHEDULE> { new DAILY_SCHEDULE { GUID = Guid.NewGuid().ToString(), DAY_TYPE_ID = 6 }, new DAILY_SCHEDULE { GUID = Guid.NewGuid().ToString(), DAY_TYPE_ID = 0 } }
                });
                context.SaveChanges();
            }

            using (var context = GarvolixVmsManager.Get)
            {
                // With lazy loading off, the collection count and DAY_TYPE.NAME below can only
                // come from the Include joins, not from extra queries on first access.
                context.Configuration.LazyLoadingEnabled = false;
                Assert.Equal(2, context.SCHEDULE.Include(s => s.DAILY_SCHEDULE).Single(s => s.GUID == guid).DAILY_SCHEDULE.Count);
                // Ordering by DAY_TYPE_ID gives ids 0 then 6, so the joined names read Sunday,
                // then Saturday.
                var days = context.DAILY_SCHEDULE.Include(d => d.DAY_TYPE).Where(d => d.SCHEDULE.GUID == guid).OrderBy(d => d.DAY_TYPE_ID).ToList();
                Assert.Equal(new[] { "Sunday", "Saturday" }, days.Select(d => d.DAY_TYPE.NAME));
            }
            // Users holding a role: the link table joined under EXISTS (the installer's admin is an Administrator).
            var administrators = new UserRepository().GetUsers(new Guid("99e5a918-1d5b-4356-b1e1-0ec1e9307d70"));
            // Single also checks that the role holds exactly one user.
            Assert.Equal("admin", administrators.Single().Login);
        }

        /// <summary>
        /// Runs only against the fixed DAY_TYPE rows, ids 0 to 7, which no test changes.
        /// </summary>
        [Fact]
        public void Paging_FirstAndAggregates_FollowTheOrder()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // Ordered ids 0 to 7, skip 2 and take 3, leave 2, 3, 4.
                Assert.Equal(new[] { 2, 3, 4 }, context.DAY_TYPE.OrderBy(d => d.ID).Skip(2).Take(3).Select(d => d.ID).ToList());
                // Descending order puts id 7 first, and its name is Holiday.
                Assert.Equal("Holiday", context.DAY_TYPE.OrderByDescending(d => d.ID).First().NAME);
                Assert.Equal(8, context.DAY_TYPE.Count());
                Assert.Equal(7, context.DAY_TYPE.Max(d => d.ID));
                Assert.Equal(0, context.DAY_TYPE.Min(d => d.ID));
            }
        }

        /// <summary>
        /// The three checks use values held in captured variables, so the query sends them as
        /// values and not as text built into the query.
        /// </summary>
        [Fact]
        public void ContainsAndStartsWith_PassTheirValuesAsParameters_AndLikeWildcardsStayCharacters()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // The third name holds a quote and comment marks. It is compared as an ordinary
                // string and matches no row, so only Monday (1) and Friday (5) are returned.
                var names = new List<string> { "Monday", "Friday", "x' OR 1=1 --" };
                Assert.Equal(new[] { 1, 5 }, context.DAY_TYPE.Where(d => names.Contains(d.NAME)).OrderBy(d => d.ID).Select(d => d.ID).ToList());

                var prefix = "S";
                // Names that start with S are Sunday (0) and Saturday (6).
                Assert.Equal(new[] { "Sunday", "Saturday" }, context.DAY_TYPE.Where(d => d.NAME.StartsWith(prefix)).OrderBy(d => d.ID).Select(d => d.NAME).ToList());
                prefix = "S_n";
                // If the underscore were a LIKE wildcard, "S_n" would match Sunday. The empty
                // result shows it is matched as a literal character.
                Assert.Empty(context.DAY_TYPE.Where(d => d.NAME.StartsWith(prefix)).ToList());
                var part = "%";
                // As a wildcard, "%" would match every name; matched as a character, it matches
                // none.
                Assert.Empty(context.DAY_TYPE.Where(d => d.NAME.Contains(part)).ToList());
            }
        }

        /// <summary>
        /// The first thread writes inside RequiredReadUncommitted and then keeps that transaction
        /// open until the main thread's own transaction has written and committed.
        /// </summary>
        [Fact]
        public void TwoThreadsSaveInTheirOwnTransactions_WhileTheFirstIsStillOpen_BothCommit()
        {
            // The order of two server saves (a device define and a background save): the first
            // transaction has written and not yet committed when the second writes.
            var repository = new SyncCommandRepository();
            var firstId = Guid.NewGuid();
            var secondId = Guid.NewGuid();
            // firstWritten tells the main thread that the first write has happened, or that the
            // first thread failed. secondDone lets the first transaction finish.
            var firstWritten = new ManualResetEventSlim();
            var secondDone = new ManualResetEventSlim();
            Exception firstError = null;
            var first = new Thread(() =>
            {
                try
                {
                    new Tx().RequiredReadUncommitted(() =>
                    {
                        repository.CreateOrUpdate(Command(firstId));
                        firstWritten.Set();
                        // The wait is capped at 30 seconds, so the first transaction still ends if
                        // secondDone is never set.
                        secondDone.Wait(TimeSpan.FromSeconds(30));
                    });
                }
                catch (Exception ex)
                {
                    // The error is kept and checked after Join. Setting firstWritten here as well
                    // keeps the main thread's untimed Wait from hanging when the first write
                    // throws.
                    firstError = ex;
                    firstWritten.Set();
                }
            });
            first.Start();
            firstWritten.Wait();
            try
            {
                // This write happens while the first thread's transaction has written and not yet
                // committed.
                new Tx().RequiredReadUncommitted(() => repository.CreateOrUpdate(Command(secondId)));
            }
            finally
            {
                // Runs even if the second transaction throws, so the first thread is released and
                // joined before the test ends.
                secondDone.Set();
                first.Join();
            }

            Assert.Null(firstError);
            // Both commands are found by the object ids the test made, so both transactions
            // committed.
            Assert.Equal(2, repository.GetByObjectIds(new List<Guid> { firstId, secondId }).Count);
        }

        /// <summary>
        /// Each command gets its own Guid. ObjectId is the value GetByObjectIds looks up.
        /// </summary>
        private static MarshalSyncCommand Command(Guid objectId)
        {
            return new MarshalSyncCommand { Guid = Guid.NewGuid(), ObjectId = objectId, TableName = "DEVICE", DateCreate = DateTime.Now, DateExecuted = DateTime.Now };
        }

        /// <summary>
        /// An Intersect of names from two tables is a query the provider does not translate. It
        /// must fail with a NotSupportedException that names the operator.
        /// </summary>
        [Fact]
        public void ANodeNoQueryProduces_IsRefusedByName()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var query = context.DAY_TYPE.Select(d => d.NAME).Intersect(context.SCHEDULE.Select(s => s.NAME));
                // ThrowsAny accepts the exception wrapped in other exceptions. The loop below
                // walks InnerException down to the innermost one, which is then checked.
                Exception error = Assert.ThrowsAny<Exception>(() => query.ToList());
                while (error.InnerException != null) error = error.InnerException;
                Assert.IsType<NotSupportedException>(error);
                Assert.Contains("Intersect", error.Message);
            }
        }

        /// <summary>
        /// Four statuses for one template and target are written, newest first, each with a
        /// SYNC_COMMAND pointing at it. ClearOldStatuses keeps the newest status and the newest
        /// success and deletes the rest.
        /// </summary>
        [Fact]
        public void ClearOldStatuses_FlagsOnlyTheDeletedRowsSyncCommandsAsDeleted()
        {
            var template = Guid.NewGuid().ToString();
            var target = Guid.NewGuid();
            var statuses = new List<string>();
            using (var context = GarvolixVmsManager.Get)
            {
                // The template row is not added on its own. It is saved through the statuses'
                // GR_TEMPLATE navigation.
                var row = new GR_TEMPLATE { GUID = template, TITLE = "stream", TYPE_ID = context.GR_TEMPLATE_TYPE.First().ID };
                // Newest first: the last result (a failure), the last success, then two older rows.
                foreach (var status in new short[] { 2, 1, 1, 2 })
                {
                    var guid = Guid.NewGuid().ToString();
                    // MOMENT comes from how many statuses are already listed, so the rows fall at
                    // 10:00, 9:00, 8:00 and 7:00 today. The Add after this line keeps the list in
                    // the same newest-first order.
                    context.GR_TEMPLATE_APPLY_STATUS.Add(new GR_TEMPLATE_APPLY_STATUS { GUID = guid, GR_TEMPLATE = row, TARGET_GUID = target.ToString(), STATUS = status, MOMENT = DateTime.Today.AddHours(10 - statuses.Count) });
                    context.SYNC_COMMAND.Add(new SYNC_COMMAND { GUID = Guid.NewGuid().ToString(), OBJECT_ID = guid, TABLE_NAME = "GR_TEMPLATE_APPLY_STATUS", DATE_CREATE = DateTime.Now, DATE_EXECUTED = DateTime.Now });
                    statuses.Add(guid);
                }
                context.SaveChanges();
            }

            new GroupTemplateApplicationStatusRepository().ClearOldStatuses(Guid.Parse(template), target);

            using (var context = GarvolixVmsManager.Get)
            {
                // The newest row (status 2 at 10:00) and the latest success (status 1 at 9:00)
                // remain. The older success at 8:00 and the failure at 7:00 are deleted.
                Assert.Equal(new[] { true, true, false, false }, statuses.Select(guid => context.GR_TEMPLATE_APPLY_STATUS.Any(s => s.GUID == guid)));
                // Only the sync commands of the two deleted rows get ISDELETEINDB set to 1. The
                // commands stay in the table, since Single still finds all four.
                Assert.Equal(new short[] { 0, 0, 1, 1 }, statuses.Select(guid => context.SYNC_COMMAND.Single(c => c.OBJECT_ID == guid).ISDELETEINDB));
            }
        }

        [Fact]
        public void LastAdminUser_AfterTheLastUserLookup_IsTheAdministrator()
        {
            ServerNodeParameters.Instance.ServerParameters.ReadConfiguration();
            using (var context = GarvolixVmsManager.Get)
            {
                var user = new USERS { GUID = Guid.NewGuid().ToString(), LOGIN = "operator", DATETIME = DateTime.Now };
                // admin last logged in two hours ago and operator one hour ago. operator is
                // therefore the latest user overall, while admin is the latest one in the
                // Administrator role.
                context.USER_HISTORY.Add(new USER_HISTORY { GUID = Guid.NewGuid().ToString(), USERS = context.USERS.Single(u => u.LOGIN == "admin"), LAST_LOGGED = DateTime.Now.AddHours(-2) });
                // The new operator user is saved through this history row's USERS navigation.
                context.USER_HISTORY.Add(new USER_HISTORY { GUID = Guid.NewGuid().ToString(), USERS = user, LAST_LOGGED = DateTime.Now.AddHours(-1) });
                context.SaveChanges();
            }

            var repository = new UserHistoryRepository();
            Assert.Equal("operator", repository.GetLastUser());
            Assert.Equal("admin", repository.GetLastAdminUser());
        }

        /// <summary>
        /// The user starts with no channels, then gets this one through UpdateChannelsToUser.
        /// ExistChannel has to reflect the update when it is asked again.
        /// </summary>
        [Fact]
        public void ExistChannel_AfterTheUsersChannelsAreUpdated_AnswersForTheNewChannels()
        {
            var user = Guid.NewGuid();
            var channel = Guid.NewGuid();
            using (var context = GarvolixVmsManager.Get)
            {
                context.USERS.Add(new USERS { GUID = user.ToString(), LOGIN = "watcher", DATETIME = DateTime.Now });
                // The channel is saved together with a new device and server, the server hung on
                // the database's first CONFIG_SYSTEM.
                var server = new CONFIG_SERVER { GUID = Guid.NewGuid().ToString(), CONFIG_SYSTEM_ID = context.CONFIG_SYSTEM.First().ID, PORT = 8000 };
                var device = new DEVICE { GUID = Guid.NewGuid().ToString(), VENDOR_ID = 1, DEVICE_TYPE_ID = 1, CONFIG_SERVER = server, IP = "10.0.0.2", PORT = 37777 };
                context.CHANNEL.Add(new CHANNEL { GUID = channel.ToString(), DEVICE = device, NAME = "1" });
                context.SaveChanges();
            }
            var repository = new UserRepository();
            // The channel already exists, but it is not yet assigned to the user.
            Assert.False(repository.ExistChannel(user, channel));

            repository.UpdateChannelsToUser(new MarshalUser { Guid = user, Channels = new List<Guid> { channel } });

            Assert.True(repository.ExistChannel(user, channel));
        }

        /// <summary>
        /// One event runs from 8:00 to 11:00 and holds two files. One covers 8:00 to 9:00, the
        /// other 10:10 to 10:50.
        /// </summary>
        [Fact]
        public void FragmentExport_LeavesOutAFileThatStoppedBeforeTheFragment()
        {
            var channel = Guid.NewGuid().ToString();
            var day = new DateTime(2026, 3, 5);
            using (var context = GarvolixVmsManager.Get)
            {
                var server = new CONFIG_SERVER { GUID = Guid.NewGuid().ToString(), CONFIG_SYSTEM_ID = context.CONFIG_SYSTEM.First().ID, PORT = 8000 };
                var device = new DEVICE { GUID = Guid.NewGuid().ToString(), VENDOR_ID = 1, DEVICE_TYPE_ID = 1, CONFIG_SERVER = server, IP = "10.0.0.1", PORT = 37777 };
                var row = new CHANNEL { GUID = channel, DEVICE = device, NAME = "1" };
                var evt = new EVENT { GUID = Guid.NewGuid().ToString(), CHANNEL = row, EVENT_TYPE_ID = context.EVENT_TYPE.First().ID, START_TIME = day.AddHours(8), STOP_TIME = day.AddHours(11) };
                evt.RECORD_FILE.Add(new RECORD_FILE { GUID = Guid.NewGuid().ToString(), CHANNEL = row, PATH = "08-09", START_RECORD = day.AddHours(8), STOP_RECORD = day.AddHours(9) });
                evt.RECORD_FILE.Add(new RECORD_FILE { GUID = Guid.NewGuid().ToString(), CHANNEL = row, PATH = "10-11", START_RECORD = day.AddHours(10).AddMinutes(10), STOP_RECORD = day.AddHours(10).AddMinutes(50) });
                context.EVENT.Add(evt);
                context.SaveChanges();
            }

            // The fragment covers 10:00 to 11:00 of the same day. The first file stopped at 9:00
            // and is left out, while the second lies inside the fragment and is kept.
            var fragment = new MarshalPackFragment(day, TimeSpan.FromHours(10), TimeSpan.FromHours(11));
            var events = new ArchiveEventRepository().GetByChannelAndDateInterval(Guid.Parse(channel), new List<MarshalPackFragment> { fragment });

            Assert.Equal(new[] { "10-11" }, events.SelectMany(e => e.RecordFiles).Select(f => f.FilePath));
        }

        /// <summary>
        /// One layout links a new user to a new grid. After DeleteAll for that user, neither the
        /// per-user lookup nor the per-grid lookup finds it.
        /// </summary>
        [Fact]
        public void WindowLayouts_DeletedForAUser_AreGoneFromTheUsersAndTheGridsLists()
        {
            var user = Guid.NewGuid();
            var grid = Guid.NewGuid();
            using (var context = GarvolixVmsManager.Get)
            {
                var row = new USERS { GUID = user.ToString(), LOGIN = "layouts", DATETIME = DateTime.Now };
                var surv = new SURV_GRID { GUID = grid.ToString(), NAME = "grid", SCHEME_ID = context.GRID_SCHEME.First().ID };
                context.WINDOW_PROPERTIES.Add(new WINDOW_PROPERTIES { GUID = Guid.NewGuid().ToString(), USERS = row, SURV_GRID = surv, WIDTH_POSITION = 800, HEIGHT_POSITION = 600 });
                context.SaveChanges();
            }
            var repository = new WindowPropertiesRepository();
            Assert.Single(repository.GetWindowProperties(user));
            Assert.Single(repository.GetAllBySurvGuid(grid));

            repository.DeleteAll(user);

            Assert.Empty(repository.GetWindowProperties(user));
            Assert.Empty(repository.GetAllBySurvGuid(grid));
        }

        /// <summary>
        /// The layout is read through the repository and only its UserGuid is changed before
        /// Update.
        /// </summary>
        [Fact]
        public void WindowLayout_SavedForAnotherUser_MovesToThatUser_AndLeavesTheFirstUserAsItWas()
        {
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            var window = Guid.NewGuid();
            using (var context = GarvolixVmsManager.Get)
            {
                context.USERS.Add(new USERS { GUID = second.ToString(), LOGIN = "second", DATETIME = DateTime.Now });
                var row = new USERS { GUID = first.ToString(), LOGIN = "first", DATETIME = DateTime.Now };
                var surv = new SURV_GRID { GUID = Guid.NewGuid().ToString(), NAME = "grid", SCHEME_ID = context.GRID_SCHEME.First().ID };
                context.WINDOW_PROPERTIES.Add(new WINDOW_PROPERTIES { GUID = window.ToString(), USERS = row, SURV_GRID = surv, WIDTH_POSITION = 800, HEIGHT_POSITION = 600 });
                context.SaveChanges();
            }
            var repository = new WindowPropertiesRepository();
            var layout = repository.GetByGuid(window);
            layout.UserGuid = second;

            repository.Update(layout);

            using (var context = GarvolixVmsManager.Get)
            {
                // The first user's own row is unchanged, so Update moved the link and did not
                // write over the user it came from.
                Assert.Equal("first", context.USERS.Single(u => u.GUID == first.ToString()).LOGIN);
                // The layout's USERS navigation now leads to the second user.
                Assert.Equal("second", context.WINDOW_PROPERTIES.Where(w => w.GUID == window.ToString()).Select(w => w.USERS.LOGIN).Single());
            }
        }

        /// <summary>
        /// The rule is created on one schedule and then moved with SetSchedule. Both GetBySchedule
        /// and IsScheduleUsedInRules must follow the move for both schedules.
        /// </summary>
        [Fact]
        public void AlarmRule_MovedToAnotherSchedule_IsListedAndCountedUnderTheNewScheduleOnly()
        {
            var from = new MarshalSchedule { Guid = Guid.NewGuid(), Name = "weekdays" };
            var to = new MarshalSchedule { Guid = Guid.NewGuid(), Name = "weekends" };
            // Both schedules exist before the rule that points at one of them is created.
            new ScheduleRepository().Create(from);
            new ScheduleRepository().Create(to);
            var repository = new AlarmRuleRepository();
            var rule = new MarshalAlarmRule { Guid = Guid.NewGuid(), Name = "door", SheduleGuid = from.Guid, Mode = MarshalAlarmRuleMode.Active, Type = MarshalAlarmEventType.Input };
            repository.Create(rule);
            Assert.Single(repository.GetBySchedule(from.Guid));
            Assert.True(repository.IsScheduleUsedInRules(from.Guid));
            Assert.Empty(repository.GetBySchedule(to.Guid));
            Assert.False(repository.IsScheduleUsedInRules(to.Guid));

            repository.SetSchedule(rule.Guid, to.Guid);

            Assert.Empty(repository.GetBySchedule(from.Guid));
            Assert.False(repository.IsScheduleUsedInRules(from.Guid));
            Assert.Equal(rule.Guid, Assert.Single(repository.GetBySchedule(to.Guid)).Guid);
            Assert.True(repository.IsScheduleUsedInRules(to.Guid));
        }

        /// <summary>
        /// xUnit builds this fixture once for the class, before its first test, and disposes it
        /// after the last test, so every test in the class uses the same database.
        /// </summary>
        public class Database : IDisposable
        {
            /// <summary>
            /// The database is made as the fixture is constructed, and Dispose below releases it.
            /// </summary>
            private readonly TestDatabase _database = TestDatabase.Create();

            public void Dispose()
            {
                _database.Dispose();
            }
        }
    }
}
