/*
 * Business logic for the setting values stored per group template. GetAllLight returns repository
 * rows untouched, while GetTemplateValues also fills each value's Setting and Template through
 * services resolved from IoCServiceServer at call time.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    internal class GroupTemplateSettingsValuesImp : BusinessLogicBaseImp<MarshalSettingValue, IGroupTemplateSettingValuesRepository, MarshalObjects.Validator.IValidator<MarshalSettingValue>>, IGroupTemplateSettingsValuesImp
    {
        public List<MarshalSettingValue> GetAllLight()
        {
            return _repository.GetAll();
        }


        public ICollection<MarshalSettingValue> GetTemplateValues(Guid templateGuid)
        {
            var values = this._repository.GetTemplateValues(templateGuid);
            foreach (var value in values)
            {
                this.FillData(value, true);
            }
            return values;
        }


		protected override void FillData(MarshalSettingValue mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
                return;

            // Only empty references are loaded, so values that already carry a Setting or Template
            // cost no lookup.
            if (mEntity.Setting == null )
                mEntity.Setting = IoCServiceServer.Instance.Get<IGroupSettingsImp>().GetWithPossibleValues(mEntity.SettingGuid);

            // An empty TemplateGuid means no Template. The false argument matters because
            // GroupTemplatesImp.FillData loads a template's values, which calls back here, only
            // when its flag is true.
            if (mEntity.Template == null && mEntity.TemplateGuid != Guid.Empty)
                mEntity.Template = IoCServiceServer.Instance.Get<IGroupTemplatesImp>().GetByGuid(mEntity.TemplateGuid, false);

         
        }
    }
}
