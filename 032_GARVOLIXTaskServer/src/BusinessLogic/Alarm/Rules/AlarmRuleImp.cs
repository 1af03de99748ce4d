/*
 * Manages alarm rules, each of which pairs one source (a detection on a channel, an alarm input on
 * a device, or an external event) with a list of templates. Reads go through FillData, which
 * attaches the source for the rule's event type and the rule's templates. Writes save new
 * templates first, then the rule, and then the source stamped with the rule's Guid. The source is
 * saved through the service for its exact runtime type. After each write, the device alarm
 * subscription is updated to match the rule's mode. It also builds and removes the per-channel
 * security rule, finds rules whose sources duplicate each other, and maps devices to the channel
 * or input numbers that active rules watch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules
{
    internal partial class AlarmRuleImp : BusinessLogicBaseImp<MarshalAlarmRule, IAlarmRuleRepository, MarshalObjects.Validator.IValidator<MarshalAlarmRule>>, IAlarmRuleImp, IAlarmRuleFacade
    {
        #region Fields

        /// <summary>
        /// Collaborators are resolved from the IoC container when the instance is built; the three
        /// source services each store one kind of rule source and are chosen by the source's exact
        /// runtime type.
        /// </summary>
        private readonly IAlarmRuleRepository _alarmRuleRepository = IoCServiceServer.Instance.Get<IAlarmRuleRepository>();
        private readonly IAlarmSourceInputImp _alarmSourceInputImp = IoCServiceServer.Instance.Get<IAlarmSourceInputImp>();
        private readonly IAlarmSourceDetectionImp _alarmSourceDetectionImp = IoCServiceServer.Instance.Get<IAlarmSourceDetectionImp>();
        private readonly IAlarmSourceExternalImp _alarmSourceExternalImp = IoCServiceServer.Instance.Get<IAlarmSourceExternalImp>();
        private readonly IAlarmTemplateImp _alarmTemplateImp = IoCServiceServer.Instance.Get<IAlarmTemplateImp>();

        #endregion

        #region IAlarmRuleImp

        public bool IsScheduleUsedInRules(Guid scheduleGuid)
        {
            return _alarmRuleRepository.IsScheduleUsedInRules(scheduleGuid);
        }

        /// <summary>
        /// Поиск копий тревожных правил. Альтернативная модель.
        /// </summary>
        public Dictionary<MarshalAlarmRule, MarshalAlarmRule> GetTwiceAlarmRules(List<MarshalAlarmRule> alarmRules)
        {
            // A null list yields an empty dictionary rather than an exception.
            var result = new Dictionary<MarshalAlarmRule, MarshalAlarmRule>();
            if (alarmRules == null)
            {
                return result;
            }
            // Every rule must carry a loaded Source; a null Source makes GetType throw
            // NullReferenceException.
            foreach (var rule in alarmRules)
            {
                var source = rule.Source;
                var srcType = source.GetType();
                // Types are compared exactly, so a subclass of a known source type falls through
                // to the final branch and throws NotImplementedException.
                if (srcType == typeof (MarshalAlarmSourceDetection))
                {
                    AddTwiceAlarmRule(result, rule, source, _alarmSourceDetectionImp);
                }
                else if (srcType == typeof (MarshalAlarmSourceExternal))
                {
                    // external not twice, because it need unique name for identify
                }
                else if (srcType == typeof (MarshalAlarmSourceInput))
                {
                    AddTwiceAlarmRule(result, rule, source, _alarmSourceInputImp);
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
            return result;
        }

        public void SecuritySave(Guid channelGuid, bool isCreate)
        {
            // Looks the channel up by Guid and throws BusinessLogicException with the formatted
            // not-found message before any security work is done.
            var channel = IoCServiceServer.Instance.Get<IChannelFacade>().GetByGuid(channelGuid);
            if (channel == null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.ChannelNotFound, channelGuid));
            }
            SecuritySave(channel, isCreate);
        }

        public void SecuritySave(MarshalChannel channel, bool isCreate)
        {
            // True builds a new disarmed security rule for the channel; false deletes the existing
            // one and does nothing when none exists.
            if (isCreate)
            {
                SecurityCreateInternal(channel);
            }
            else
            {
                SecurityRemoveInternal(channel);
            }
        }

        public void AlarmSetChannel(Guid channelGuid, bool isSet)
        {
            var channel = IoCServiceServer.Instance.Get<IChannelFacade>().GetByGuid(channelGuid);
            if (channel == null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.ChannelNotFound, channelGuid));
            }
            // Unlike IsSecurityOnGuard, a channel without a security source is an error here, not
            // a false result.
            var source = _alarmSourceDetectionImp.GetSecurityByChannelGuid(channel.Guid);
            if (source == null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.AlarmRuleImp_ChannelSecurityNotExist, channel.Name, channel.Guid));
            }
            // Arming sets Active and disarming sets Disable, never Schedule. The source is put
            // back on the rule so the saved rule carries it, and SetEdited marks the rule before
            // Save.
            var trigger = source.AlarmRule;
            trigger.Mode = isSet ? MarshalAlarmRuleMode.Active : MarshalAlarmRuleMode.Disable;
            trigger.Source = source;
            trigger.SetEdited();
            Save(trigger);
            if (!isSet)
            {
                var isAnySetSecurity = _alarmSourceDetectionImp.GetByChannelGuid(channelGuid).Any(asd => asd.AlarmRule.Mode != MarshalAlarmRuleMode.Disable);
                if (isAnySetSecurity)
                {
                    SetListenAlarmForDevice(trigger, false);
                }
            }
        }

        /// <summary>
        /// Проверяет, поставлен ли канал на охрану
        /// </summary>
        /// <param name="channelGuid"></param>
        /// <returns></returns>
        public bool IsSecurityOnGuard(Guid channelGuid)
        {
            // An unknown channel throws. A channel with no security rule gives false. Only Active
            // counts as on guard, so a security rule in Schedule mode also returns false.
            var channel = IoCServiceServer.Instance.Get<IChannelFacade>().GetByGuid(channelGuid);
            if (channel == null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.ChannelNotFound, channelGuid));
            }
            var source = _alarmSourceDetectionImp.GetSecurityByChannelGuid(channel.Guid);
            if (source == null)
            {
                return false;
            }
            return source.AlarmRule.Mode == MarshalAlarmRuleMode.Active;
        }

        /// <summary>
        /// Проверяет что имя задачи уникально.
        /// </summary>
        public bool CheckUniqueName(string name, Guid guid)
        {
            return _alarmRuleRepository.HasAlarmWithName(name, guid);
        }

        /// <summary>
        /// Maps each device to the channel numbers used by active motion and channel security
        /// rules. Off rules are skipped. A channel number may appear more than
        /// once if several rules use the same channel.
        /// </summary>
        public Dictionary<MarshalDevice, List<int>> ActiveDeviceByDetectionInRules()
        {
            var result = new Dictionary<MarshalDevice, List<int>>();
            // GetAllIncludingSecurity is used because GetAll drops Security rules, and those must
            // be counted here.
            var alarms = GetAllIncludingSecurity();
            foreach (var mAr in alarms)
            {
                // Only Disable is skipped, so rules in Schedule mode are counted alongside Active
                // ones.
                if (mAr.Mode == MarshalAlarmRuleMode.Disable)
                {
                    continue;
                }
                switch (mAr.Type)
                {
                    case MarshalAlarmEventType.Detection:
                    case MarshalAlarmEventType.Security:
                        // Detection and Security rules have a detection source loaded by FillData,
                        // so this cast matches what FillData assigns for these types.
                        var src = (MarshalAlarmSourceDetection)mAr.Source;
                        AddDeviceInSource(src.Channel, src.GuidChannel, result);
                        break;
                }
            }
            return result;
        }

        public Dictionary<MarshalDevice, List<int>> ActiveDeviceByInputInRules()
        {
            // GetAll is enough here, since only Input rules are kept and a Security rule is never
            // of that type. Example: active rules on inputs 1 and 3 of device D give {D: [1, 3]}.
            var result = new Dictionary<MarshalDevice, List<int>>();
            var alarms = GetAll();
            foreach (var mAr in alarms)
            {
                if (mAr.Mode == MarshalAlarmRuleMode.Disable)
                {
                    continue;
                }
                switch (mAr.Type)
                {
                    case MarshalAlarmEventType.Input:
                        var src = (MarshalAlarmSourceInput)mAr.Source;
                        AddDeviceInSource(src.Device, src.DeviceGuid, src.AlarmInputNumber, result);
                        break;
                }
            }
            return result;
        }

        public List<MarshalAlarmRule> GetByDeviceWithRecording(Guid deviceGuid)
        {
            // The repository returns bare rules; FillData attaches each rule's source and
            // templates before the list is returned.
            var alarmsList = _alarmRuleRepository.GetByDeviceWithRecording(deviceGuid);
            foreach (var marshalAlarmRule in alarmsList)
            {
                FillData(marshalAlarmRule);
            }
            return alarmsList;
        }

        public bool IsActiveTrigger(Guid channelGuid)
        {
            return _alarmRuleRepository.IsActiveTrigger(channelGuid);
        }

        public List<MarshalAlarmRule> GetByTemplate(Guid templateId)
        {
            // Each rule is filled with its source and templates, as in the other repository
            // queries.
            var result = _alarmRuleRepository.GetByTemplate(templateId);
            foreach (var marshalAlarmRule in result)
            {
                FillData(marshalAlarmRule);
            }
            return result;
        }

        public List<MarshalAlarmRule> GetBySchedule(Guid guid)
        {
            var result = _alarmRuleRepository.GetBySchedule(guid);
            foreach (var marshalAlarmRule in result)
            {
                FillData(marshalAlarmRule);
            }
            return result;
        }

        public void SetSchedule(Guid alarmRuleGuid, Guid scheduleGuid)
        {
            _alarmRuleRepository.SetSchedule(alarmRuleGuid, scheduleGuid);
        }

        public void ToggleDetectionRules(Guid channelGuid, bool enable)
        {
            // Takes every detection source on the channel and works on the rules they belong to.
            var rules = _alarmSourceDetectionImp.GetByChannelGuid(channelGuid);
            var result = rules.Select(x => x.AlarmRule).ToList();
            foreach (var rule in result)
            {
                // Example: with enable false every rule becomes Disable. With enable true, a rule
                // with a non-empty SheduleGuid becomes Schedule and one without becomes Active.
                // All rules are marked edited and then saved together in one Save call.
                if (!enable)
                {
                    rule.Mode = MarshalAlarmRuleMode.Disable;
                }
                else
                {
                    rule.Mode = rule.SheduleGuid != Guid.Empty ? MarshalAlarmRuleMode.Schedule : MarshalAlarmRuleMode.Active;
                }
                rule.SetEdited();
            }
            Save(result);
        }

        public void ClearGetAllCache()
        {
            _alarmRuleRepository.ClearGetAllCache();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Security rules (the channel security rules) are left out; use
        /// GetAllIncludingSecurity when they are needed.
        /// </summary>
        public override List<MarshalAlarmRule> GetAll()
        {
            // Security rules are filtered out before FillData, so no source or template loading is
            // spent on them.
            var result = _alarmRuleRepository.GetAll().Where(mAr => mAr.Type != MarshalAlarmEventType.Security).ToList();
            foreach (var marshalAlarmRule in result)
            {
                FillData(marshalAlarmRule);
            }
            return result;
        }

        public List<MarshalAlarmRule> GetExternalAll()
        {
            // The filter on source type comes last because Source is only set by FillData; the
            // repository's rules do not carry it yet.
            var result = _alarmRuleRepository.GetAll().Where(r => r.Type != MarshalAlarmEventType.Security).ToList();
            foreach (var marshalAlarmRule in result)
            {
                FillData(marshalAlarmRule);
            }
            return result.Where(r => r.Source is MarshalAlarmSourceExternal).ToList();
        }

        protected override void AddEntityInternal(MarshalAlarmRule mEntity)
        {
            // Only templates flagged IsCreated are saved; existing templates are linked as they
            // are. This is how the new security template built in SecurityCreateInternal gets
            // stored.
            foreach (var marshalTemplate in mEntity.Templates.Where(templ => templ.IsCreated))
            {
                _alarmTemplateImp.Save(marshalTemplate);
            }
            // The rule is created before its source is saved, so the source can carry the rule's
            // Guid as its owner.
            _alarmRuleRepository.Create(mEntity);
            mEntity.Source.AlarmRuleGuid = mEntity.Guid;
            SaveInternal(mEntity.Source);
            // The mode decides the subscription: Disable unsubscribes the device, while Active and
            // Schedule subscribe it.
            SetListenAlarmForDevice(mEntity, mEntity.Mode == MarshalAlarmRuleMode.Disable);
        }

        protected override void UpdateEntityInternal(MarshalAlarmRule mEntity)
        {
            // DELETE OLD SOURCE IF NEW
            var oldEntity = _alarmRuleRepository.GetByGuid(mEntity.Guid);
            // When the incoming source has a different Guid than the stored one, the stored source
            // is deleted before the new source is saved.
            var oldSource = oldEntity.Source;
            if (oldSource != null && mEntity.Source.Guid != oldSource.Guid)
            {
                DeleteSource(oldSource);
            }
            // SAVE NEW
            mEntity.Source.AlarmRuleGuid = mEntity.Guid;
            // The source is saved before the rule update, with its owner Guid set again in case it
            // is a new source.
            SaveInternal(mEntity.Source);
            _alarmRuleRepository.Update(mEntity);
            SetListenAlarmForDevice(mEntity, mEntity.Mode == MarshalAlarmRuleMode.Disable);
        }

        protected override void RemoveEntityInternal(MarshalAlarmRule mEntity)
        {
            mEntity.Templates.Clear(); // we need clear the templates, after repository remove alarm, templates also will delete (files, cache and etc.)
            // The source is deleted before the rule, and the device is unsubscribed last.
            DeleteSource(mEntity.Source);
            _alarmRuleRepository.Delete(mEntity);
            SetListenAlarmForDevice(mEntity, true);
        }

        protected override void FillData(MarshalAlarmRule mEntity, bool isLoadChild = true)
        {
            // A null rule is ignored. With isLoadChild false, only the templates are loaded and
            // the source is left as it is.
            if (mEntity == null)
            {
                return;
            }
            if (isLoadChild)
            {
                // ЗАГРУЗКА ИСТОЧНИКА
                switch (mEntity.Type)
                {
                    case MarshalAlarmEventType.Detection:
                    // Security rules share the detection source store with Detection rules. Any
                    // other event type throws NotImplementedException.
                    case MarshalAlarmEventType.Security:
                        mEntity.Source = _alarmSourceDetectionImp.GetByAlarmId(mEntity.Guid);
                        break;
                    case MarshalAlarmEventType.External:
                        mEntity.Source = _alarmSourceExternalImp.GetByAlarmId(mEntity.Guid);
                        break;
                    case MarshalAlarmEventType.Input:
                        mEntity.Source = _alarmSourceInputImp.GetByAlarmId(mEntity.Guid);
                        break;
                    default: throw new NotImplementedException();
                }
                if (mEntity.Source != null)
                {
                    // The back-reference lets code that starts from a source, such as
                    // AlarmSetChannel and GetTwiceAlarmRule, reach its rule without another
                    // lookup.
                    mEntity.Source.AlarmRule = mEntity;
                }
            }
            // Templates are always reloaded from the template facade, whatever isLoadChild is.
            mEntity.Templates = IoCServiceServer.Instance.Get<IAlarmTemplateFacade>().GetByAlarmGuid(mEntity.Guid);
        }

        #region DataBase SQL Methods

        private void DeleteSource(MarshalAlarmSourceBase mSource)
        {
            // Created and edited flags are cleared so the source reaches the per-type save with
            // only its deleted flag set.
            mSource.ResetCreated();
            mSource.ResetEdited();
            mSource.SetDeleted();
            SaveInternal(mSource);
        }

        private void SaveInternal(MarshalAlarmSourceBase mSource)
        {
            // The same exact-type dispatch as elsewhere. An unknown source type throws
            // NotImplementedException and saves nothing.
            var type = mSource.GetType();
            if (type == typeof (MarshalAlarmSourceDetection))
            {
                _alarmSourceDetectionImp.Save(mSource as MarshalAlarmSourceDetection);
            }
            else if (type == typeof (MarshalAlarmSourceExternal))
            {
                _alarmSourceExternalImp.Save(mSource as MarshalAlarmSourceExternal);
            }
            else if (type == typeof (MarshalAlarmSourceInput))
            {
                _alarmSourceInputImp.Save(mSource as MarshalAlarmSourceInput);
            }
            else
            {
                throw new NotImplementedException();
            }
        }



        #endregion



        #region SubMethods

        private MarshalAlarmRule GetTwiceAlarmRule<T>(List<T> twiceSources) where T : MarshalAlarmSourceBase
        {
            if (twiceSources.Count == 0)
            {
                return null;
            }
            // it's not ref !
            var source = twiceSources.First();
            return source.AlarmRule ?? (source.AlarmRule = GetByGuid(source.AlarmRuleGuid));
        }

        /// <summary>
        /// Устанавливает охрану (задачу) для канала
        /// </summary>
        /// <param name="channel"></param>
        private void SecurityCreateInternal(MarshalChannel channel)
        {
            // When the security feature is off, nothing is created and no error is raised, even
            // for a null channel.
            if (!ServerNodeParameters.Instance.AlarmService_IsSecurity)
            {
                return;
            }
            if (channel == null)
            {
                throw new BusinessLogicException(TaskServerResources.ChannelNotFound);
            }
            var source = _alarmSourceDetectionImp.GetSecurityByChannelGuid(channel.Guid);
            // Only one security rule per channel is allowed; a second request throws with the
            // channel's name and Guid.
            if (source != null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.AlarmRuleImp_ChannelExistSetSecurity, channel.Name, channel.Guid));
            }
            var securityTmplGuid = ServerNodeParameters.Instance.CommonParameters.SecurityTemplateGuid;
            var templateFacade = IoCServiceServer.Instance.Get<IAlarmTemplateFacade>();
            MarshalTemplate mTemplate = null;
            // Reuses the stored template under the configured security Guid when it exists.
            // Otherwise a new template is built under that same Guid with one RecordEvent trigger
            // and a random Guid name. Both are flagged IsCreated so AddEntityInternal saves them
            // with the rule.
            if (templateFacade.IsExist(securityTmplGuid))
            {
                mTemplate = templateFacade.GetByGuid(securityTmplGuid);
            }
            if (mTemplate == null)
            {
                var mTrg = new MarshalTriggerRecordEvent { IsCreated = true, Guid = Guid.NewGuid(), Type = TemplateTriggerType.RecordEvent };
                mTemplate = new MarshalTemplate { IsCreated = true, Guid = securityTmplGuid, Name = Guid.NewGuid().ToString(), Triggers = new List<MarshalObjects.Marshal.Alarm.Templates.Base.MarshalTriggerBase> { mTrg } };
            }
            // The rule Guid is made first so the new detection source can point back to it. The
            // rule and its name are random Guids, so each generated rule gets a distinct name.
            var ruleGuid = Guid.NewGuid();
            var trigger = new MarshalAlarmRule
            {
                IsCreated = true,
                Guid = ruleGuid,
                Name = Guid.NewGuid().ToString(),
                Type = MarshalAlarmEventType.Security,
                Source = new MarshalAlarmSourceDetection { IsCreated = true, Guid = Guid.NewGuid(), AlarmRuleGuid = ruleGuid, GuidChannel = channel.Guid, Channel = channel },
                Templates = new List<MarshalTemplate> { mTemplate },
                Mode = MarshalAlarmRuleMode.Disable // required
            };
            Save(trigger);
            // The rule is stored disarmed, so the device is unsubscribed to match; arming happens
            // later through AlarmSetChannel.
            SetListenAlarmForDevice(trigger, true);
        }

        private void SecurityRemoveInternal(MarshalChannel channel)
        {
            // A channel without a security source is left untouched.
            var source = _alarmSourceDetectionImp.GetSecurityByChannelGuid(channel.Guid);
            if (source != null)
            {
                var trigger = source.AlarmRule;
                // The source is attached so the delete path can remove it together with the rule.
                trigger.Source = source;
                trigger.SetDeleted();
                Save(trigger);
                SetListenAlarmForDevice(trigger, false);
            }
        }

        private void AddDeviceInSource(MarshalChannel mChannel, Guid channelGuid, Dictionary<MarshalDevice, List<int>> result)
        {
            if (mChannel == null)
            {
                // A source without a loaded channel has its channel fetched by Guid.
                mChannel = IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(channelGuid, true);
            }
            // Devices are matched by Guid rather than by reference, because device objects loaded
            // separately for different rules may be distinct instances. Example: rules on channels
            // 2 and 5 of one device give that device [2, 5].
            var fDevice = result.Keys.FirstOrDefault(mDev => mDev.Guid == mChannel.DeviceGuid);
            if (fDevice == null)
            {
                // A device is loaded only the first time its Guid is seen, using the channel's
                // coupled device when present.
                var mDev = mChannel.CoupledDevice ?? IoCServiceServer.Instance.Get<IDeviceImp>().GetByGuid(mChannel.DeviceGuid, true);
                result.Add(mDev, new List<int> { mChannel.ChannelNumber });
            }
            else
            {
                result[fDevice].Add(mChannel.ChannelNumber);
            }
        }

        private void AddDeviceInSource(MarshalDevice mDevice, Guid deviceGuid, int alarmNumber, Dictionary<MarshalDevice, List<int>> result)
        {
            // Keys are matched by the passed Guid, and the device is loaded only when that Guid is
            // new. Later hits just append the input number, so duplicates are kept.
            var fDevice = result.Keys.FirstOrDefault(mDev => mDev.Guid == deviceGuid);
            if (fDevice == null)
            {
                mDevice = mDevice ?? IoCServiceServer.Instance.Get<IDeviceImp>().GetByGuid(deviceGuid, true);
                result.Add(mDevice, new List<int> { alarmNumber });
            }
            else
            {
                result[fDevice].Add(alarmNumber);
            }
        }

        /// <summary>
        /// Detection sources always subscribe as Detection on the channel number, even for a
        /// Security rule. Input sources subscribe as Input on the input number. External
        /// sources have no device and return without any call. A missing channel or device is
        /// loaded by Guid.
        /// </summary>
        private void SetListenAlarmForDevice(MarshalAlarmRule mAlarmRule, bool isDisable)
        {
            MarshalDevice device = null;
            int number = 0;
            // A detection source always subscribes as Detection on its channel number, even for a
            // Security rule. An input source subscribes as Input on its input number.
            MarshalAlarmEventType type;
            var source = mAlarmRule.Source;
            var srcType = source.GetType();
            if (srcType == typeof (MarshalAlarmSourceDetection))
            {
                var detectionSource = source as MarshalAlarmSourceDetection;
                var mCh = detectionSource.Channel ?? IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(detectionSource.GuidChannel, true);
                device = mCh.CoupledDevice ?? IoCServiceServer.Instance.Get<IDeviceImp>().GetByGuid(mCh.DeviceGuid, true);
                number = mCh.ChannelNumber;
                type = MarshalAlarmEventType.Detection;
            }
            else if (srcType == typeof (MarshalAlarmSourceInput))
            {
                var inputSource = source as MarshalAlarmSourceInput;
                device = inputSource.Device ?? IoCServiceServer.Instance.Get<IDeviceImp>().GetByGuid(inputSource.DeviceGuid, true);
                number = inputSource.AlarmInputNumber;
                type = MarshalAlarmEventType.Input;
            }
            else if (srcType == typeof (MarshalAlarmSourceExternal))
            {
                return;
            }
            else
            {
                throw new NotImplementedException();
            }
            // The alarm service is resolved only once a device and number are known. isDisable
            // true unsubscribes that device, type and number; false subscribes them.
            var alarmService = IoCServiceServer.Instance.Get<IAlarmService>();
            if (isDisable)
            {
                alarmService.UnSubscribeToDevice(device, type, number);
            }
            else
            {
                alarmService.SubscribeToDevice(device, type, number);
            }
        }


        private IEnumerable<MarshalAlarmRule> GetAllIncludingSecurity()
        {
            // The same as GetAll but keeps Security rules; every rule is filled with its source
            // and templates.
            var result = _alarmRuleRepository.GetAll().ToList();
            foreach (var marshalAlarmRule in result)
            {
                FillData(marshalAlarmRule);
            }
            return result;
        }

        private void SetEnablePreRecordForAlarm(MarshalAlarmRule mAlarmRule)
        {
            var channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
            var channels = GetChannelsFromAlarmTemplates(mAlarmRule, channelImp);

            foreach (var channel in channels)
            {
                // A channel whose pre-record is off is switched on and saved. Both the channel and
                // its pre-record settings are marked edited before Save.
                if (!channel.PreRecordSettings.IsEnabled)
                {
                    channel.PreRecordSettings.IsEnabled = true;
                    channel.SetEdited();
                    channel.PreRecordSettings.SetEdited();
                    channelImp.Save(channel);
                }
                // Buffering is started for every channel found, even when pre-record was already
                // on.
                var archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
                archiveManager.StartWriteToBufferAsync(channel.Guid);
            }
        }

        private void SetDisablePreRecordForAlarm(MarshalAlarmRule mAlarmRule)
        {
            var channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
            var channels = GetChannelsFromAlarmTemplates(mAlarmRule, channelImp);

            foreach (var channel in channels)
            {
                // A channel that still has an active trigger keeps its buffer running; only the
                // other channels are stopped.
                if (IsActiveTrigger(channel.Guid))
                {
                    continue;
                }
                var archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
                archiveManager.StopWriteToBufferAsync(channel.Guid);
            }
        }

        /// <summary>
        /// Channels come from record-channel triggers, and from event-record triggers on
        /// motion rules, which use the rule's own channel. Missing channels are skipped. Duplicates
        /// are not removed, so a channel may be started or stopped more than once.
        /// </summary>
        private IEnumerable<MarshalChannel> GetChannelsFromAlarmTemplates(MarshalAlarmRule mAlarmRule, IChannelImp channelImp)
        {
            var result = new List<MarshalChannel>();

            foreach (var marshalTemplate in mAlarmRule.Templates)
            {
                foreach (var marshalTriggerBase in marshalTemplate.Triggers)
                {
                    if (marshalTriggerBase.Type == TemplateTriggerType.RecordChannel)
                    {
                        // A record-channel trigger whose source is not a channel source is
                        // skipped.
                        var triggerSource = marshalTriggerBase.Source as MarshalObjects.Marshal.Alarm.Templates.TriggerSource.MarshalTriggerChannelSource;
                        if (triggerSource == null)
                        {
                            continue;
                        }
                        var mChannel = triggerSource.Channel ?? channelImp.GetByGuid(triggerSource.ChannelGuid, true);
                        if (mChannel != null)
                        {
                            result.Add(mChannel);
                        }
                    }
                    else if (marshalTriggerBase.Type == TemplateTriggerType.RecordEvent && mAlarmRule.Type == MarshalAlarmEventType.Detection)
                    {
                        var source = mAlarmRule.Source as MarshalAlarmSourceDetection;
                        if (source == null)
                        {
                            continue;
                        }
                        // Event-record triggers take the motion rule's own channel, loaded by Guid
                        // when the source lacks it.
                        var mChannel = source.Channel ?? IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(source.GuidChannel, true);
                        if (mChannel != null)
                        {
                            result.Add(mChannel);
                        }
                    }
                }
            }
            return result;
        }

        #endregion
        #endregion

        /// <summary>
        /// Adds the rule to the result with the first stored rule whose source duplicates the
        /// rule's source; the rule's own stored source does not count.
        /// </summary>
        private void AddTwiceAlarmRule<T>(Dictionary<MarshalAlarmRule, MarshalAlarmRule> result, MarshalAlarmRule rule,
            MarshalAlarmSourceBase source, IAlarmSourceBaseImp<T> sourceImp) where T : MarshalAlarmSourceBase
        {
            // The source is cast to the service's type T, and the rule's own stored source is
            // excluded by owner Guid. Example: if rules A and B watch the same channel, A maps to
            // B and B maps to A.
            var twice = sourceImp.GetTwiceSources((T)source)
                                 .FirstOrDefault(s => s.AlarmRuleGuid != rule.Guid);
            // A rule is added only once, and only when a duplicate source was found; the partner
            // rule is loaded by its Guid.
            if (twice != null && !result.ContainsKey(rule))
            {
                result.Add(rule, GetByGuid(twice.AlarmRuleGuid, false));
            }
        }
    }
}
