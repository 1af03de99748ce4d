using System;
using System.IO;
using System.Linq;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Interface.Interfaces;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    /// <summary>
    /// Schedules and archive settings on a fresh database: a recording schedule with its day types and a holiday, a
    /// record folder of the server's archive settings holding a channel, and the channel's record and pre-record
    /// settings, saved from the operator's client objects through the server's facades and read back as the
    /// settings screens and the server's archive services read them.
    /// </summary>
    public class ArchiveSettingsJobTests : IDisposable
    {
        private readonly TaskDispatcher _saved = TaskDispatcher.Instance;

        public ArchiveSettingsJobTests()
        {
            // The server's own classes on the database, without the fakes other tests serve.
            TestServer.Instance.Fakes.Clear();
        }

        public void Dispose()
        {
            TaskDispatcher.Instance = _saved;
        }

        static ArchiveSettingsJobTests()
        {
            ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);
        }

        [Fact]
        public void SchedulesFoldersAndChannelRecordSettingsSavedByTheClient_AreReadBack()
        {
            using (TestDatabase.Create())
            {
                var server = TestServer.Instance;
                var mChannel = AlarmJobTests.Channel();
                var holiday = new DateTime(2026, 12, 31);
                var schedule = new clSchedule { Guid = Guid.NewGuid(), IsCreated = true, Name = "shop" };
                foreach (MarshalDayType type in Enum.GetValues(typeof(MarshalDayType)))
                {
                    var day = new clDailySchedule { Guid = Guid.NewGuid(), DayType = (int)type };
                    day.SetCreated();
                    if (type == MarshalDayType.Holiday)
                    {
                        day.Intervals.Add(new clScheduleInterval { Guid = Guid.NewGuid(), IsCreated = true, StartTime = TimeSpan.FromHours(10), StopTime = TimeSpan.FromHours(14) });
                    }
                    schedule.DailySchedules.Add(day);
                }
                schedule.HolidayDates.Add(new clHolidayDate { Guid = Guid.NewGuid(), IsCreated = true, Date = holiday });
                server.Get<IScheduleFacade>().Save(schedule.CreateMarshal());

                // The record settings screen: the channel records on the schedule, with five seconds of pre-record.
                var channel = new clChannel(mChannel);
                channel.ChangeScheduleAndRecordSettings(recordMode: RecordMode.Schedule, schedule: schedule);
                channel.PreRecordSettings.IsEnabled = true;
                channel.PreRecordSettings.Duration = 5;
                channel.PreRecordSettings.SetEdited();
                server.Get<IChannelFacade>().Save(channel.CreateMarshal());

                // The archive settings screen: a default record folder of this server holding the channel.
                var settings = new clArchiveSettings(server.Get<IArchiveSettingsFacade>().GetOrCreate(mChannel.CoupledDevice.Server.Guid));
                var path = Path.Combine(Path.GetTempPath(), "garvolix-archive-" + Guid.NewGuid().ToString("N"));
                var folder = new clRecordFolder(settings.Server) { Guid = Guid.NewGuid(), IsCreated = true, Path = path, MaxSize = 1L << 30, IsDefault = true, IsAccessible = true, ArchiveSettings = settings };
                folder.Channels.Add(channel);
                settings.RecordFolders.Add(folder);
                server.Get<IArchiveSettingsFacade>().Save(settings.CreateMarshal());

                var savedSchedule = new clSchedule(server.Get<IScheduleFacade>().GetByGuid(schedule.Guid));
                Assert.Equal(8, savedSchedule.DailySchedules.Count);
                Assert.Equal(holiday, savedSchedule.HolidayDates.Single().Date);
                Assert.Equal(TimeSpan.FromHours(14), savedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Holiday).Intervals.Single().StopTime);
                var savedChannel = server.Get<IChannelFacade>().GetByGuid(channel.Guid);
                Assert.Equal(RecordMode.Schedule, savedChannel.RecordSettings.RecordMode);
                Assert.Equal(schedule.Guid, savedChannel.ScheduleGuid);
                Assert.Equal(5, savedChannel.PreRecordSettings.Duration);
                Assert.True(savedChannel.PreRecordSettings.IsEnabled, "pre-record enabled");
                Assert.Equal(folder.Guid, savedChannel.AssignedRecordFolderGuid);
                Assert.Equal(schedule.Guid, server.Get<IScheduleFacade>().GetScheduleByChannelGuid(channel.Guid).Guid);
                Assert.Equal(path, new clArchiveSettings(server.Get<IArchiveSettingsFacade>().GetOrCreate(settings.ConfigServerGuid)).DefaultRecordFolder.Path);

                // At the server's start (OnServerStarted) a folder missing on disk is made again.
                var manager = server.Get<IArchiveSettingsManager>();
                Assert.False(manager.AreAllRecordFoldersAvailable());
                manager.ProcessRecordFoldersAvailabilityErrors();
                Assert.True(Directory.Exists(path));
                Assert.True(manager.AreAllRecordFoldersAvailable());
                Directory.Delete(path, true);
            }
        }

        [Fact]
        public void FoldersAddedWithTheirSettingsGuidAlone_AreStoredUnderThoseSettings()
        {
            using (TestDatabase.Create())
            {
                var server = TestServer.Instance;
                var configServer = AlarmJobTests.Channel().CoupledDevice.Server;
                // The archive settings screen's settings, not stored yet: each folder it adds goes to the server with their Guid alone.
                var settings = server.Get<IArchiveSettingsFacade>().GetOrCreate(configServer.Guid);
                for (var i = 0; i < 2; i++)
                {
                    server.Get<IRecordFolderFacade>().Save(new MarshalRecordFolder(settings.Server) { Guid = Guid.NewGuid(), IsCreated = true, Path = Path.Combine(Path.GetTempPath(), "garvolix-archive-" + Guid.NewGuid().ToString("N")), MaxSize = 1L << 30, IsAccessible = true, ArchiveSettingGuid = settings.Guid });
                }

                var saved = server.Get<IArchiveSettingsFacade>().GetOrCreate(configServer.Guid);
                Assert.Equal(settings.Guid, saved.Guid);
                Assert.Equal(2, saved.RecordFolders.Count);
            }
        }
    }
}
