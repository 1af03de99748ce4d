/*
 * Exposes a schedule's holiday dates through the shared business-logic base. Reads and bulk
 * removal go straight to the holiday-date repository from the IoC container, and FillData loads
 * nothing.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Schedules;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules
{
    class HolidayDatesImp : BusinessLogicBaseImp<MarshalHolidayDate, IHolidayDateRepository, IValidator<MarshalHolidayDate>>, IHolidayDatesImp
    {
        private readonly IHolidayDateRepository _holidayDateRepository = IoCServiceServer.Instance.Get<IHolidayDateRepository>();

        public List<MarshalHolidayDate> GetHolidayDates(Guid schedule)
        {
            return _holidayDateRepository.GetHolidayDates(schedule);
        }

        public void RemoveAll(Guid schedule)
        {
            // Removes every holiday date of the schedule in one repository call, without loading
            // them first.
            _holidayDateRepository.RemoveAll(schedule);
        }

        protected override void FillData(MarshalHolidayDate mEntity, bool isLoadChild = true)
        {
        }
    }
}
