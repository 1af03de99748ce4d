/*
 * Holds a schedule on the client: its days, each with its intervals, and its holidays, built from
 * and turned back into MarshalSchedule. Loading and saving go through the schedule facade. Save
 * stores the whole tree, then SetSavedOK resets the flags on the schedule, its days and its
 * holidays. The static helpers fetch schedules from the configuration server, either singly or
 * keyed by channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Schedule
{
    /// <summary>
    /// The client's face of a schedule (MarshalSchedule): its days with their intervals and its
    /// holidays, loaded from and saved to the configuration server.
    /// </summary>
    public class clSchedule : clObject
    {
        /// <summary>
        /// The lists start empty, so a schedule made with the parameterless constructor can be
        /// filled and saved without null checks.
        /// </summary>
        private List<clDailySchedule> _dailySchedules = new List<clDailySchedule>();
        private List<clHolidayDate> _holidayDates = new List<clHolidayDate>();

        public string Name { get; set; }

        public bool IsPermanent { get; set; }

        public List<clDailySchedule> DailySchedules
        {
            get { return _dailySchedules; }
            set { _dailySchedules = value; }
        }

        public List<clHolidayDate> HolidayDates
        {
            get { return _holidayDates; }
            set { _holidayDates = value; }
        }

        public clSchedule()
        {
        }

        /// <summary>
        /// A null marshal (a day loaded without its schedule) leaves every field at its default.
        /// </summary>
        public clSchedule(MarshalSchedule mSchedule)
        {
            if (mSchedule == null) return;
            Update(mSchedule);
        }

        /// <summary>
        /// Update replaces rather than merges: both lists are rebuilt from the marshal, and a null
        /// list there becomes an empty one, so DailySchedules and HolidayDates are never null after
        /// an update.
        /// </summary>
        private void Update(MarshalSchedule mSchedule)
        {
            Guid = mSchedule.Guid;
            IsCreated = mSchedule.IsCreated;
            IsEdited = mSchedule.IsEdited;
            IsDeleted = mSchedule.IsDeleted;
            Name = mSchedule.Name;
            IsPermanent = mSchedule.IsPermanent;
            DailySchedules = new List<clDailySchedule>();
            if (mSchedule.DailySchedules != null)
            {
                foreach (var mDailySchedule in mSchedule.DailySchedules)
                {
                    DailySchedules.Add(new clDailySchedule(mDailySchedule));
                }
            }
            HolidayDates = mSchedule.HolidayDates != null
                               ? mSchedule.HolidayDates.Select(mHolidayDate => new clHolidayDate(mHolidayDate)).ToList()
                               : new List<clHolidayDate>();
        }

        public MarshalSchedule CreateMarshal()
        {
            var mSchedule = new MarshalSchedule
                                {
                                    Guid = Guid,
                                    IsCreated = IsCreated,
                                    IsEdited = IsEdited,
                                    IsDeleted = IsDeleted,
                                    Name = Name,
                                    IsPermanent = IsPermanent
                                };
            // Each day and holiday converts itself with its own created, edited and deleted flags,
            // and nothing is filtered, so entries marked deleted are still included.
            mSchedule.DailySchedules = DailySchedules.Select(dailySchedule => dailySchedule.CreateMarshal()).ToList();
            mSchedule.HolidayDates = HolidayDates.Select(holidayDate => holidayDate.CreateMarshal()).ToList();
            return mSchedule;
        }

        /// <summary>
        /// The day of the given type; null when the schedule has no such day.
        /// </summary>
        public clDailySchedule GetDailyScheduleByDayOfWeek(MarshalDayType dayType)
        {
            // DayType is stored as an int, so the enum is cast for the comparison; if two days
            // share a type, the first in list order wins.
            return DailySchedules.FirstOrDefault(dailySchedule => dailySchedule.DayType == (int)dayType);
        }

        public override void LoadProperties()
        {
            // A schedule the server no longer returns leaves this object as it was.
            var mSchedule = ProcessManager.GetScheduleFacade().GetByGuid(Guid);
            if (mSchedule != null)
            {
                Update(mSchedule);
            }
        }

        public void Save()
        {
            // The Guid the server returns replaces the local one before the flags are reset.
            Guid = ProcessManager.GetScheduleFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        public override void SetSavedOK()
        {
            // Base flags are reset first, then each day's; days are kept even when marked deleted,
            // unlike holidays below.
            base.SetSavedOK();
            foreach (var dailySchedule in DailySchedules)
            {
                dailySchedule.SetSavedOK();
            }
            // Holidays deleted on the server are gone; the others are now saved.
            HolidayDates.RemoveAll(holidayDate => holidayDate.IsDeleted);
            foreach (var holidayDate in HolidayDates)
            {
                holidayDate.SetSavedOK();
            }
        }

        public bool IsScheduleUsedInRules()
        {
            return ProcessManager.GetScheduleFacade().IsScheduleUsedInRules(Guid);
        }

        public bool HasChannelsIdsForScheduleId()
        {
            return ProcessManager.GetScheduleFacade().HasChannelsIdsForScheduleId(Guid);
        }

        public static List<clSchedule> GetAll()
        {
            return ProcessManager.GetScheduleFacade().GetAll().Select(mSchedule => new clSchedule(mSchedule)).ToList();
        }

        public static clSchedule GetByGuid(Guid guid)
        {
            var mSchedule = ProcessManager.GetScheduleFacade().GetByGuid(guid);
            return mSchedule != null ? new clSchedule(mSchedule) : null;
        }

        /// <summary>
        /// The schedule of each channel of the server, by channel Guid, asked of the configuration
        /// server.
        /// </summary>
        public static Dictionary<Guid, clSchedule> GetChannelsBySchedules(clConfigServer server)
        {
            // Uses the default schedule facade, and this server's Guid picks whose channels are
            // wanted.
            return ToClient(ProcessManager.GetScheduleFacade().GetChannelsBySchedules(server.Guid));
        }

        /// <summary>
        /// As above, asked of the configuration server with the given id.
        /// </summary>
        public static Dictionary<Guid, clSchedule> GetChannelsBySchedules(string configServerId, Guid serverGuid)
        {
            // The id picks which configuration server to ask; serverGuid names the server whose
            // channels are wanted.
            return ToClient(ProcessManager.GetScheduleFacade(ServerHolder.Instance.Get(configServerId)).GetChannelsBySchedules(serverGuid));
        }

        private static Dictionary<Guid, clSchedule> ToClient(Dictionary<Guid, MarshalSchedule> mChannelSchedules)
        {
            // Channels sharing a schedule share one client object, as they share the schedule.
            var schedules = new Dictionary<Guid, clSchedule>();
            var result = new Dictionary<Guid, clSchedule>();
            foreach (var pair in mChannelSchedules)
            {
                clSchedule schedule;
                // Example: channels A and B both map to schedule S. A creates and caches S's
                // object, B finds it, and result[A] and result[B] are one instance, so an edit
                // through either shows in both.
                if (!schedules.TryGetValue(pair.Value.Guid, out schedule))
                {
                    schedule = new clSchedule(pair.Value);
                    schedules.Add(pair.Value.Guid, schedule);
                }
                // The keys come from a dictionary, so Add never meets a duplicate channel.
                result.Add(pair.Key, schedule);
            }
            return result;
        }
    }
}
