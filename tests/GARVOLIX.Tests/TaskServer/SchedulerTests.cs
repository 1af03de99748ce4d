/*
 * Tests the Quartz-backed scheduler's bookkeeping and the DayInterval helper. Each test instance
 * files its jobs under a fresh Guid key and uses a start at 08:00 tomorrow, so one test's jobs
 * never match another's queries. Dispose removes everything under that key after each test.
 */
using System;
using System.Linq;
using GARVOLIX.TaskServer.Schedulers.Archive;
using GARVOLIX.TaskServer.Schedulers.Base;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;
using Quartz;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class SchedulerTests : IDisposable
    {
        /// <summary>
        /// Concrete subclass that exists only so JobDataBase can be constructed with a start and a
        /// job type.
        /// </summary>
        private class TestJobData : JobDataBase
        {
            public TestJobData(DateTime start, JobType type) : base(start, type) { }
        }

        /// <summary>
        /// A job whose Execute does nothing, so the tests check only how jobs are stored and looked
        /// up.
        /// </summary>
        private class NoJob : ISchedulerJob
        {
            public void Execute(IJobExecutionContext context) { }
        }

        private readonly QuartzScheduler _scheduler = new QuartzScheduler();
        private readonly string _key = Guid.NewGuid().ToString();
        /// <summary>
        /// Tomorrow's date at 08:00 local time: a run at 17:00 on 2026-03-01 gives 2026-03-02
        /// 08:00, which is always a future time.
        /// </summary>
        private readonly DateTime _start = DateTime.Now.AddDays(1).Date.AddHours(8);

        public void Dispose()
        {
            // Removes every job this instance added under its key.
            _scheduler.RemoveJobs(_key);
        }

        [Fact]
        public void AddJob_RefusesSameTypeAndStart_RemoveJobMatchesById()
        {
            var first = new TestJobData(_start, JobType.Start);
            _scheduler.AddJob<NoJob>(_key, first);
            // Same type and same start as the first job, so this add is refused and only the first
            // job stays registered.
            _scheduler.AddJob<NoJob>(_key, new TestJobData(_start, JobType.Start));

            Assert.True(_scheduler.IsExist(_key, _start, JobType.Start));
            // A new data object with equal start and type removes nothing; removal matches the
            // data object by its id, not by its fields.
            Assert.False(_scheduler.RemoveJob(_key, new TestJobData(_start, JobType.Start)));
            Assert.True(_scheduler.RemoveJob(_key, first));
            Assert.False(_scheduler.IsExist(_key, _start, JobType.Start));
        }

        [Fact]
        public void GetNextJob_TakesEarliestOfTypeAtOrAfterDate()
        {
            _scheduler.AddJob<NoJob>(_key, new TestJobData(_start.AddHours(2), JobType.Start));
            _scheduler.AddJob<NoJob>(_key, new TestJobData(_start, JobType.Start));
            _scheduler.AddJob<NoJob>(_key, new TestJobData(_start.AddHours(1), JobType.Stop));

            // Jobs: Start at 08:00, Start at 10:00, Stop at 09:00. Asking from 08:00 gives 08:00
            // because the bound is inclusive. Asking from 08:01 skips the 09:00 Stop and gives
            // 10:00. Asking from 11:00 gives null.
            Assert.Equal(_start, _scheduler.GetNextJob(_key, _start, JobType.Start).Start);
            Assert.Equal(_start.AddHours(2), _scheduler.GetNextJob(_key, _start.AddMinutes(1), JobType.Start).Start);
            Assert.Null(_scheduler.GetNextJob(_key, _start.AddHours(3), JobType.Start));
        }

        [Fact]
        public void DayInterval_PutsTimesOnTheDateItself()
        {
            // The 14:30 time of day is dropped, and the 08:00 start and 23:59:59 stop are added to
            // 2026-03-01 itself.
            var interval = new DayInterval(new DateTime(2026, 3, 1, 14, 30, 0), TimeSpan.FromHours(8), new TimeSpan(23, 59, 59));

            Assert.Equal(new DateTime(2026, 3, 1, 8, 0, 0), interval.Start);
            Assert.Equal(new DateTime(2026, 3, 1, 23, 59, 59), interval.Stop);
        }
    }
}
