/*
 * Business object for the time intervals of a daily schedule. It copies repository results into an
 * ObservableCollection and passes removals straight to the repository. No child data is loaded for
 * intervals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Schedules;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules
{
    internal class ScheduleIntervalImp : BusinessLogicBaseImp<MarshalScheduleInterval, IScheduleIntervalRepository, IValidator<MarshalScheduleInterval>>,IScheduleIntervalImp
    {
        #region Interface

        /// <summary>
        /// Intervals are copied one by one into a new ObservableCollection in the order the
        /// repository returns them. An empty result yields an empty collection, not null.
        /// </summary>
        public ObservableCollection<MarshalScheduleInterval> GetDailySheduleIntervals(Guid dailyScheduleGuid)
        {
            var intervals = new ObservableCollection<MarshalScheduleInterval>();

            foreach (MarshalScheduleInterval interval in _scheduleIntervalRepository.GetDailySheduleIntervals(dailyScheduleGuid))
                intervals.Add(interval);

            return intervals;
        }

        /// <summary>
        /// Both the daily schedule Guid and the list of Guids are forwarded unchanged, so the
        /// repository decides what is removed.
        /// </summary>
        public void RemoveAllNotExists(Guid dailyScheduleGuid, List<Guid> existGuids)
        {
            _scheduleIntervalRepository.RemoveAllNotExists(dailyScheduleGuid, existGuids);
        }

        public void RemoveAll(Guid dailyScheduleId)
        {
            _scheduleIntervalRepository.RemoveAll(dailyScheduleId);
        }

        #endregion



        #region Private

        /// <summary>
        /// Intervals have no children to load, so isLoadChild has no effect here.
        /// </summary>
        protected override void FillData(MarshalScheduleInterval mEntity, bool isLoadChild = true)
        {
        }

        private readonly IScheduleIntervalRepository _scheduleIntervalRepository = IoCServiceServer.Instance.Get<IScheduleIntervalRepository>();

        #endregion
    }
}
