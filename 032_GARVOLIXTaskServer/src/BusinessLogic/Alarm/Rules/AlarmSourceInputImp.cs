/*
 * Serves alarm sources tied to a device input, on top of the shared source base. Each source read
 * from the repository passes through SourceFillData. It attaches the device and, when none is
 * attached, the owning alarm rule with a back-link to the source. Before a save,
 * BeforeSaveFillData re-reads the device so the stored DeviceGuid matches it.
 * RemoveLinkedAlarmRulesForDevice reuses the device lookup and deletes the alarm rules of the
 * chosen inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Base;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules
{
    internal class AlarmSourceInputImp : AlarmSourceBaseImp<MarshalAlarmSourceInput, IAlarmSourceInputRepository>, IAlarmSourceInputImp
    {
        private readonly IDeviceImp _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();

        public List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid guid, int input)
        {
            var mSourceOfRule = _sourceRepository.GetByDeviceGuid(guid, input);

            foreach (var mSource in mSourceOfRule)
            {
                SourceFillData(mSource);
            }

            return mSourceOfRule;
        }

        public List<MarshalAlarmSourceInput> GetByDeviceGuid(Guid deviceGuid)
        {
            var mSourceOfRule = _sourceRepository.GetByDeviceGuid(deviceGuid);

            foreach (var mSource in mSourceOfRule)
            {
                SourceFillData(mSource);
            }

            return mSourceOfRule;
        }

        public void RemoveLinkedAlarmRulesForDevice(Guid deviceGuid, int keepedInputs = 0)
        {
            var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
            var mSourcesToAlarmRuleBinding = GetByDeviceGuid(deviceGuid);
            // The test keeps inputs numbered below keepedInputs. With keepedInputs = 2, bindings
            // on inputs 0 and 1 stay and those on input 2 upward are removed. With the default 0,
            // every non-negative input number is removed.
            foreach (var mAlarmRuleBinding in mSourcesToAlarmRuleBinding.Where(x => x.AlarmInputNumber > (keepedInputs-1)))
            {
                var alarmRule = alarmRuleImp.GetByGuid(mAlarmRuleBinding.AlarmRuleGuid, true);
                // Each rule is marked deleted and saved one at a time through the alarm rule
                // logic, not through this source's repository.
                alarmRule.SetDeleted();
                alarmRuleImp.Save(alarmRule);
            }
        }

        protected override void BeforeSaveFillData(MarshalAlarmSourceInput mSource)
        {
            var mDevice = _deviceImp.GetByGuid(mSource.DeviceGuid, true);
            mSource.Device = mDevice;
            mSource.DeviceGuid = mDevice.Guid;
        }

        protected override void SourceFillData(MarshalAlarmSourceInput mSource)
        {
            if (mSource == null)
            {
                return;
            }
            mSource.Device = _deviceImp.GetByGuid(mSource.DeviceGuid, true);
            mSource.DeviceGuid = mSource.Device.Guid;

            // A rule already attached is kept. Otherwise it is loaded with its second argument
            // false and pointed back at this source, so source and rule reference each other.
            if (mSource.AlarmRule == null)
            {
                var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
                mSource.AlarmRule = alarmRuleImp.GetByGuid(mSource.AlarmRuleGuid, false);
                mSource.AlarmRule.Source = mSource;
            }
        }
    }
}
