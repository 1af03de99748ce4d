/*
 * Business logic for group configuration templates, their types and the status of applying a
 * template to a target. GetGroupTemplateTypes reads all templates, types, settings, possible
 * values and setting values in five bulk calls, then joins them in memory into types holding
 * settings and title-sorted templates. Adding, updating or removing a template cascades to its
 * setting values, flagged created, edited or deleted. Updating or removing a template also deletes
 * its application status records. A status runs from Started to Error or Done, and each change is
 * also written as a sync command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig
{
    internal class GroupTemplatesImp : BusinessLogicBaseImp<MarshalGroupTemplate, IGroupTemplatesRepository, MarshalObjects.Validator.IValidator<MarshalGroupTemplate>>, IGroupTemplatesImp, IGroupTemplatesFacade
    {

        private readonly IGroupSettingsRepository _settingsRepository;
        private readonly IGroupTemplateTypeRepository _typeRepository;
        private readonly IGroupTemplateSettingsValuesImp _templateValuesImp;
        private readonly IGroupTemplateApplicationStatusRepository _templateStatusRepository;


        public GroupTemplatesImp(IGroupTemplateTypeRepository groupTemplateTypeRepository,
            IGroupSettingsRepository groupSettingsRepository, 
            IGroupTemplateSettingsValuesImp groupTemplateSettingValuesImp,
            IGroupTemplateApplicationStatusRepository templateStatusRepository)
        {
            _settingsRepository = groupSettingsRepository;
            _typeRepository = groupTemplateTypeRepository;
            _templateValuesImp = groupTemplateSettingValuesImp;
            _templateStatusRepository = templateStatusRepository;
        }


        public IEnumerable<MarshalGroupTemplateType> GetGroupTemplateTypes()
        {
            var allTemplates = this._repository.GetAll();
            var templateTypes = _typeRepository.GetAll();
            var settings = _settingsRepository.GetAll();
            var allPossibleValues = _settingsRepository.GetAllPossibleValues();
            var allValues = _templateValuesImp.GetAllLight();

            foreach (var type in templateTypes)
            {
                // Settings are matched to a type by TypeGuid, so a setting whose TypeGuid matches
                // no type is left out of the result.
                type.Settings = settings.Where(s => s.TypeGuid == type.Guid).ToList();

                foreach (var mSetting in type.Settings)
                {
                    mSetting.PossibleValues = allPossibleValues.Where(pv => pv.SettingGuid == mSetting.Guid).ToList();
                    // Each setting points back at its type, which also points at the setting, so
                    // the graph is cyclic.
                    mSetting.Type = type;
                }

                type.Templates = GetTemplates(type, allTemplates, allValues);
            }
            return templateTypes;
        }

        override protected void BeforeSave(MarshalGroupTemplate mEntity)
        {
            // A new template gets its Guid here. AddEntityInternal copies mEntity.Guid into each
            // value's TemplateGuid.
            if (mEntity.Guid == Guid.Empty)
            {
                mEntity.Guid = Guid.NewGuid();
            }

            base.BeforeSave(mEntity);
        }

        protected override void FillData(MarshalGroupTemplate mEntity, bool isLoadChild = true)
        {
            if (mEntity == null)
                return;

            if (isLoadChild)
            {
                mEntity.Values =  _templateValuesImp.GetTemplateValues(mEntity.Guid);
            }
        }


        public MarshalGroupTemplate SaveTemplate(MarshalGroupTemplate newTemplate)
        {
            // The caller gets back the same object it passed in, carrying whatever Save changed on
            // it.
            this.Save(newTemplate);
            return newTemplate;
        }


        public MarshalGroupTemplate GetTemplate(Guid templateGuid)
        {
            return this.GetByGuid(templateGuid);
        }

        protected override void AddEntityInternal(MarshalGroupTemplate mEntity)
        {
            // The template row is created first, then each value is tied to it through
            // TemplateGuid and saved with the created flag set.
            _repository.Create(mEntity);

            foreach (var value in mEntity.Values)
            {
                value.TemplateGuid = mEntity.Guid;
                value.SetCreated();
                _templateValuesImp.Save(value);
            }
        }

        protected override void RemoveEntityInternal(MarshalGroupTemplate mEntity)
        {
            // Each value has its created and edited flags cleared and only deleted set before
            // Save. After that the status records are deleted, and last the template row.
            foreach (var value in mEntity.Values)
            {
                value.ResetCreated();
                value.ResetEdited();
                value.SetDeleted();
                _templateValuesImp.Save(value);
            }

            _templateStatusRepository.DeleteTemplate(mEntity.Guid);
            _repository.Delete(mEntity);
        }

        protected override void UpdateEntityInternal(MarshalGroupTemplate mEntity)
        {
          
            // After the base update, every value is saved as edited with created cleared, then the
            // template's status records are deleted, so earlier application results stop showing
            // for the changed template.
            base.UpdateEntityInternal(mEntity);
            foreach (var value in mEntity.Values)
            {
                value.ResetCreated();
                value.SetEdited();
                _templateValuesImp.Save(value);
            }
            _templateStatusRepository.DeleteTemplate(mEntity.Guid);

        }

        private ICollection<MarshalGroupTemplate> GetTemplates(MarshalGroupTemplateType type, List<MarshalGroupTemplate> allTemplates, List<MarshalSettingValue> allValues)
        {
            List<MarshalGroupTemplate> tempList;


            // Example: for type A, only templates whose TemplateTypeGuid equals A.Guid are kept,
            // and each gets the values whose TemplateGuid equals its own Guid.
            tempList = allTemplates.Where(t => t.TemplateTypeGuid == type.Guid).ToList();

            
            foreach (var mGroupTemplate in tempList)
            {
                mGroupTemplate.Values = allValues.Where(v => v.TemplateGuid == mGroupTemplate.Guid).ToList();


                foreach (var mSettingValue in mGroupTemplate.Values)
                {
                    // The Setting is looked up only among this type's settings, so a value
                    // pointing at another type's setting gets null.
                    mSettingValue.Setting = type.Settings.FirstOrDefault(s => s.Guid == mSettingValue.SettingGuid);
                    mSettingValue.Template = mGroupTemplate;
                }
            }

            // The result is a new list sorted by Title.
            return tempList.OrderBy(t => t.Title).ToList();
        }

        public IEnumerable<MarshalTemplateApplyStatusInfo> GetStatuses(Guid templateTypeGuid, IEnumerable<Guid> targets)
        {
            return _templateStatusRepository.GetStatuses(templateTypeGuid, targets);
        }

        /// <summary>
        /// Creates a Started status with a fresh Guid and local time, then saves it and its sync
        /// command inside one Tx delegate. Returns the status Guid that later StatusUpdate calls
        /// need.
        /// </summary>
        public Guid StatusStart(Guid targetGuid, Guid templateGuid, string description = null)
        {
            var state = new MarshalTemplateApplicationStatus
            {
                Guid = Guid.NewGuid(),
                TargetGuid = targetGuid,
                ApplyedTemplateGuid = templateGuid,
                Date = DateTime.Now,
                Description = description,
                Status = ApplicationStatus.Started,
            };

            Tx tx = new Tx();

            return tx.RequiredReadUncommitted(() =>
                {
                    _templateStatusRepository.Create(state);

                    ((ISyncDataLogic)this).SaveSyncCommand(state, this._templateStatusRepository);

                    return state.Guid;
                });
        }
        public void StatusUpdate(Guid statusGuid, ApplicationStatus newStatus, string description = null)
        {
           
            var state = _templateStatusRepository.GetByGuid(statusGuid);

            // Only a Started record can change, and only to Error or Done. An unknown Guid, a
            // finished record or any other new status returns silently, e.g. a record already Done
            // stays Done when Error is passed.
            if (state == null || state.Status != ApplicationStatus.Started)
                return;

            if(newStatus != ApplicationStatus.Error &&  newStatus != ApplicationStatus.Done)
                return;


            state.Status = newStatus;
            // The description is replaced, so passing null clears it.
            state.Description = description;
            state.Date = DateTime.Now;
            state.SetEdited();
            _templateStatusRepository.Update(state);
            // Older statuses for the same template and target pair are then cleared, and the
            // change is logged as a sync command.
            _templateStatusRepository.ClearOldStatuses(state.ApplyedTemplateGuid, state.TargetGuid);

            ((ISyncDataLogic)this).SaveSyncCommand(state, this._templateStatusRepository);
        }

        public void RemoveStatusByTargets(IEnumerable<Guid> targets)
        {
            _templateStatusRepository.RemoveStatusByTargets(targets);
        }
    }
}
