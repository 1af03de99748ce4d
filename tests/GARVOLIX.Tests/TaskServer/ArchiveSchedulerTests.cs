/*
 * Checks how the archive scheduler picks a channel's recording interval from a weekly schedule,
 * with the holiday schedule taking over on a listed holiday date. The schedule reaches the
 * scheduler only through a proxied schedule facade. Its one answered call returns the same
 * schedule object the test holds, so clearing that object's day list later changes what the
 * scheduler sees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class ArchiveSchedulerTests
    {
        private static readonly DateTime Monday = new DateTime(2026, 3, 9);

        /// <summary>
        /// Reads the hours as start/stop pairs, so Day(Monday, 14, 16, 8, 10) gives the intervals
        /// 14–16 and 8–10 in that order; the pairs are read as i and i + 1, so the count of hours
        /// must be even.
        /// </summary>
        private static MarshalDailySchedule Day(MarshalDayType type, params int[] hours)
        {
            var intervals = new ObservableCollection<MarshalScheduleInterval>();
            for (var i = 0; i < hours.Length; i += 2)
            {
                intervals.Add(new MarshalScheduleInterval { StartTime = TimeSpan.FromHours(hours[i]), StopTime = TimeSpan.FromHours(hours[i + 1]) });
            }
            return new MarshalDailySchedule { DayType = (int)type, Intervals = intervals };
        }

        /// <summary>
        /// The interval the recording start/stop jobs are queued for: the current one, the next
        /// one after a start (isNextWait), and on a holiday date the holiday schedule, a week on.
        /// </summary>
        [Fact]
        public void GetNextInterval_TakesCurrentOrNextIntervalOfTheDaysScheduleHolidayFirst()
        {
            // The holiday date is one week after the test Monday, so this week Monday's own
            // intervals apply and next week the holiday ones do.
            var schedule = new MarshalSchedule
            {
                DailySchedules = new List<MarshalDailySchedule>
                {
                    Day(MarshalDayType.Monday, 14, 16, 8, 10),
                    Day(MarshalDayType.Holiday, 12, 13),
                },
                HolidayDates = new List<MarshalHolidayDate> { new MarshalHolidayDate { Date = Monday.AddDays(7) } },
            };
            // Only the third argument, the schedule facade, is given; the other arguments are
            // null, so GetNextInterval is expected to reach nothing but the schedule.
            var scheduler = new ArchiveScheduler(null, null, ScheduleRepository.Create(schedule), null);
            var channel = Guid.NewGuid();

            // At 9:00 the 8–10 interval is running, so it counts as the current one, and its start
            // of 8:00 comes back even though that is earlier than the time asked for.
            Assert.Equal(Monday.AddHours(8), scheduler.GetNextInterval(Monday.AddHours(9), channel).Start);
            // With isNextWait set, the running 8–10 interval is passed over and the next interval
            // of the day, starting at 14:00, is returned.
            Assert.Equal(Monday.AddHours(14), scheduler.GetNextInterval(Monday.AddHours(9), channel, true).Start);
            // At 17:00 both Monday intervals are over; the next Monday is a holiday date, so the
            // holiday interval 12–13 is taken instead of Monday's 8–10.
            var nextWeek = scheduler.GetNextInterval(Monday.AddHours(17), channel);
            Assert.Equal(Monday.AddDays(7).AddHours(12), nextWeek.Start);
            Assert.Equal(Monday.AddDays(7).AddHours(13), nextWeek.Stop);

            // Clearing the list the facade hands back leaves no interval on any day, and
            // GetNextInterval then returns null.
            schedule.DailySchedules.Clear();
            Assert.Null(scheduler.GetNextInterval(Monday, channel));
        }

        /// <summary>
        /// Answers GetScheduleByChannelGuid with the given schedule; nothing else is called.
        /// </summary>
        private class ScheduleRepository : RealProxy
        {
            private readonly MarshalSchedule _schedule;

            private ScheduleRepository(MarshalSchedule schedule) : base(typeof(IScheduleFacade))
            {
                _schedule = schedule;
            }

            public static IScheduleFacade Create(MarshalSchedule schedule)
            {
                return (IScheduleFacade)new ScheduleRepository(schedule).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                // Every call made through the proxy arrives here. The assert fails the test if the
                // scheduler calls any facade method other than GetScheduleByChannelGuid, and the
                // same schedule instance is returned whatever channel is asked for.
                var call = (IMethodCallMessage)msg;
                Assert.Equal("GetScheduleByChannelGuid", ((MethodInfo)call.MethodBase).Name);
                return new ReturnMessage(_schedule, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
