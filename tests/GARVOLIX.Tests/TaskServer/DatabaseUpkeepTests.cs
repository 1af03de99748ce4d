/*
 * Checks that the archive scheduler puts the database sweep and connection-pool clearing in the
 * "Database" group at 03:00 and 03:01, and that both move one minute later when a job of type
 * Start already holds 03:00 tomorrow and the scheduler is initialised again. It then leaves a
 * rolled-back transaction in a fresh test database, fires the queued sweep through the default
 * Quartz scheduler and polls until the oldest transaction moves past it. The finally block removes
 * the extra job and puts the server's database and schedule back.
 */
using System;
using System.Threading;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Base;
using GARVOLIX.TaskServer.Schedulers.Base.Data;
using GARVOLIX.TaskServer.Schedulers.Base.Jobs;
using Ninject;
using Quartz;
using Quartz.Impl;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class DatabaseUpkeepTests
    {
        /// <summary>
        /// Job data of type Start at a chosen time, standing in for the recording that the upkeep
        /// must avoid.
        /// </summary>
        private class RecordingJobData : JobDataBase
        {
            public RecordingJobData(DateTime start) : base(start, JobType.Start) { }
        }

        /// <summary>
        /// Does nothing when fired, because only its place in the schedule matters.
        /// </summary>
        private class NoJob : ISchedulerJob
        {
            public void Execute(IJobExecutionContext context) { }
        }

        /// <summary>
        /// The server's start (OnServerStarted, through the archive scheduler's start) queues the daily sweep and pool
        /// clearing in the first free minutes from 03:00; a recording job in a minute moves them on at the scheduler's
        /// next start. The queued sweep, fired, sweeps the configuration database: a transaction rolled back without
        /// undo no longer holds its oldest interesting one.
        /// </summary>
        [Fact]
        public void TheStartQueuesTheDailyUpkeepInMinutesFreeOfRecording_AndTheSweepRunsOnTheDatabase()
        {
            var server = TestMainServer.Instance;
            var scheduler = TestServer.Instance.Get<ISchedulerImp>();
            // DateTime.MinValue asks for the earliest queued job of that type. Only the time of
            // day is compared because the date depends on when the test runs.
            Assert.Equal(new TimeSpan(3, 0, 0), scheduler.GetNextJob("Database", DateTime.MinValue, JobType.DatabaseSweep).Start.TimeOfDay);
            Assert.Equal(new TimeSpan(3, 1, 0), scheduler.GetNextJob("Database", DateTime.MinValue, JobType.ClearConnectionPool).Start.TimeOfDay);
            // A unique key lets the finally block remove just this job.
            var key = Guid.NewGuid().ToString();
            try
            {
                // Tomorrow at 03:00 takes the sweep's minute, so after Initialization the sweep
                // goes to 03:01 and the pool clearing goes to 03:02.
                scheduler.AddJob<NoJob>(key, new RecordingJobData(DateTime.Today.AddDays(1).AddHours(3)));
                TestServer.Instance.Get<IArchiveScheduler>().Initialization();

                var sweep = scheduler.GetNextJob("Database", DateTime.MinValue, JobType.DatabaseSweep);
                Assert.Equal(new TimeSpan(3, 1, 0), sweep.Start.TimeOfDay);
                Assert.Equal(new TimeSpan(3, 2, 0), scheduler.GetNextJob("Database", DateTime.MinValue, JobType.ClearConnectionPool).Start.TimeOfDay);

                // The job on a database that no running server holds an older transaction in.
                using (var database = TestDatabase.Create())
                {
                    long dead;
                    using (var connection = new FbConnection(database.ServerConnectionString))
                    {
                        connection.Open();
                        // NoAutoUndo makes the rollback leave its versions behind, so the
                        // transaction stays interesting until a sweep.
                        var transaction = connection.BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.Write | FbTransactionBehavior.Concurrency | FbTransactionBehavior.Wait | FbTransactionBehavior.NoAutoUndo });
                        using (var command = new FbCommand("UPDATE DAY_TYPE SET NAME = NAME", connection, transaction))
                        {
                            // The update changes no value but still writes record versions for the
                            // rollback to leave.
                            command.ExecuteNonQuery();
                        }
                        transaction.Rollback();
                        dead = new FbDatabaseInfo(connection).GetOldestTransaction();
                    }

                    // Wait only covers the trigger request, so the sweep's effect is polled for.
                    StdSchedulerFactory.GetDefaultScheduler().Result.TriggerJob(new JobKey(sweep.Id.ToString(), "Database")).Wait();
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        using (var connection = new FbConnection(database.ServerConnectionString))
                        {
                            connection.Open();
                            return new FbDatabaseInfo(connection).GetOldestTransaction() > dead;
                        }
                    }, 60000));
                }
            }
            finally
            {
                scheduler.RemoveJobs(key);
                TestDatabase.Use(server.Database);
                // Initialising again after switching back to the server's database restores 03:00
                // and 03:01 for other tests.
                TestServer.Instance.Get<IArchiveScheduler>().Initialization();
            }
        }
    }
}
