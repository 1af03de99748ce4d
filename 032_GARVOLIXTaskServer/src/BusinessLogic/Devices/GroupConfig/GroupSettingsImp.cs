/*
 * Business logic for group settings that, on load, attaches each setting's possible values, read
 * from the settings repository by the setting's Guid.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    internal class GroupSettingsImp : BusinessLogicBaseImp<MarshalSetting, IGroupSettingsRepository, MarshalObjects.Validator.IValidator<MarshalSetting>>, IGroupSettingsImp
    {
        protected override void FillData(MarshalSetting mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
                return;
            mEntity.PossibleValues = _repository.GetPossibleValues(mEntity.Guid);
        }


		public MarshalSetting GetWithPossibleValues(Guid settingGuid)
        {
            var setting = this.GetByGuid(settingGuid);
            // If GetByGuid gives null, FillData returns at once and null is passed back.
            this.FillData(setting, true);
            return setting;
        }
    }
}
