/*
 * Presents one alarm-template trigger as a table row with three display strings, built from the
 * trigger's type, source and parameters. RefreshData computes the strings and stores them in
 * properties that raise change notifications. They are recomputed when Reload reloads the
 * trigger's properties, or when Update swaps in another trigger. Clone copies the row, either
 * sharing the trigger or copying it. The record members join the three strings into one multi-line
 * description.
 */
using System;
using System.Text;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// VM триггера шаблона тревоги: строка таблицы триггеров с описаниями типа, источника и
    /// параметров.
    /// </summary>
    public class TriggerVm : ViewModelBase, ITriggerVm
    {
        /// <summary>
        /// Not readonly because Update replaces it; the guid, type and descriptions always follow
        /// the current trigger.
        /// </summary>
        private clTriggerBase _trigger;
        private int _number;
        private string _triggerTypeDescription;
        private string _sourceDescription;
        private string _parameterDescription;

        /// <summary>
        /// id is the row number the trigger is shown under.
        /// </summary>
        public TriggerVm(clTriggerBase trigger, int id = 0)
        {
            // Every member reads the trigger, so a null trigger is rejected here.
            if (trigger == null)
            {
                throw new ArgumentNullException("trigger");
            }

            _trigger = trigger;
            _number = id;

            // The descriptions are filled at once, so a new row shows them without a separate
            // refresh.
            RefreshData();
        }

        #region Properties

        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaisePropertyChanged("Number");
            }
        }

        /// <summary>
        /// Read live from the current trigger. Update raises change notifications only for the
        /// three descriptions, not for this property or Type.
        /// </summary>
        public Guid TriggerGuid
        {
            get { return _trigger.Guid; }
        }

        public TemplateTriggerType Type
        {
            get { return _trigger.Type; }
        }

        public string TriggerTypeDescription
        {
            get { return _triggerTypeDescription; }
            private set
            {
                _triggerTypeDescription = value;
                RaisePropertyChanged("TriggerTypeDescription");
            }
        }

        public string SourceDescription
        {
            get { return _sourceDescription; }
            private set
            {
                _sourceDescription = value;
                RaisePropertyChanged("SourceDescription");
            }
        }

        public string ParameterDescription
        {
            get { return _parameterDescription; }
            private set
            {
                _parameterDescription = value;
                RaisePropertyChanged("ParameterDescription");
            }
        }

        #endregion

        #region Methods

        public void Reload()
        {
            // The trigger reloads its own properties first, so the descriptions are built from
            // fresh data.
            _trigger.LoadProperties();
            RefreshData();
        }

        public void RefreshData()
        {
            TriggerTypeDescription = GetTypeDescription();
            SourceDescription = GetSourceDescription();
            ParameterDescription = GetParameterDescription();
        }

        /// <summary>
        /// Takes over the trigger of the given VM; the row keeps its number.
        /// </summary>
        public void Update(ITriggerVm triggerVm)
        {
            // Takes the other view-model's trigger object itself, so both rows then refer to one
            // trigger.
            _trigger = triggerVm.GetTrigger();
            RefreshData();
        }

        public clTriggerBase GetTrigger()
        {
            return _trigger;
        }

        /// <summary>
        /// A shallow clone shares the trigger. A deep clone gets its own trigger and parameters
        /// (copied through the trigger's marshal) but keeps the same source object.
        /// </summary>
        public TriggerVm Clone(bool deep)
        {
            if (!deep)
            {
                // The shallow clone shares the trigger object, so edits made through either
                // view-model show in both.
                return new TriggerVm(_trigger, Number);
            }

            // A separate trigger is produced by round-tripping through a marshal built with the
            // trigger's template guid. The source is then set to the very same source object.
            var trigger = clTriggerBase.Create(_trigger.CreateMarshal(_trigger.TemplateGuid));
            trigger.Source = _trigger.Source;

            return new TriggerVm(trigger, Number);
        }

        #endregion

        #region Private Methods

        private string GetTypeDescription()
        {
            // Channel and event variants of record, alarm and preset transfer share one text each.
            // Any other type throws, and because the constructor calls RefreshData, creating a
            // view-model for such a trigger throws.
            switch (_trigger.Type)
            {
                case TemplateTriggerType.RecordChannel:
                case TemplateTriggerType.RecordEvent:
                    return Resources.TriggerVm_RecordChannelType;
                case TemplateTriggerType.AlarmChannel:
                case TemplateTriggerType.AlarmEvent:
                    return Resources.TriggerVm_AlarmWindowType;
                case TemplateTriggerType.OpenWindow:
                    return Resources.TriggerVm_OpenWindowType;
                case TemplateTriggerType.PlaySound:
                    return Resources.TriggerVm_PlaySoundType;
                case TemplateTriggerType.PresetTransferChannel:
                case TemplateTriggerType.PresetTransferEvent:
                    return Resources.TriggerVm_PresetTransferType;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// A channel source shows "device: channel"; an event source (the channel of the alarm
        /// event itself) shows the event text of its trigger kind. Empty when the source has no
        /// channel or grid loaded.
        /// </summary>
        private string GetSourceDescription()
        {
            var channelSource = _trigger.Source as clTriggerChannelSource;
            if (channelSource != null)
            {
                var channel = channelSource.Channel;
                if (channel == null)
                {
                    return string.Empty;
                }

                // Example: channel "Cam 2" on device "Gate" gives "Gate: Cam 2".
                return string.Format("{0}: {1}", channel.CoupledDevice.Name, channel.Name);
            }

            if (_trigger.Source is clTriggerEventSource)
            {
                // Only AlarmEvent gets the alarm text; any other trigger type with an event source
                // gets the record text.
                return _trigger.Type == TemplateTriggerType.AlarmEvent
                           ? Resources.TriggerVm_AlarmWindow_ChannelEvent
                           : Resources.TriggerVm_RecordChannel_ChannelEvent;
            }

            var survSource = _trigger.Source as clTriggerSurvSource;
            if (survSource != null)
            {
                return survSource.SurvGrid == null
                           ? string.Empty
                           : string.Format(Resources.TriggerVm_OpenWindowSource, survSource.SurvGrid.Name);
            }

            var soundSource = _trigger.Source as clTriggerSoundSource;
            if (soundSource != null)
            {
                // The sound source is described by its preset number, inserted into the resource
                // format.
                return string.Format(Resources.TriggerVm_PlaySoundSource, soundSource.PresetNumber);
            }

            // A null source, or a source of any other kind, gives an empty description.
            return string.Empty;
        }

        private string GetParameterDescription()
        {
            var recordParameters = _trigger.Parameters as clTriggerRecordParameters;
            if (recordParameters != null)
            {
                // Record and preset parameters return at once. Example: post-record of 10 seconds
                // puts 10 into the post-record text; with post-record off the column is empty.
                return recordParameters.IsPostRecord
                           ? string.Format(Resources.TriggerVm_RecordChannel_PostRecord, recordParameters.PostRecordSecond)
                           : string.Empty;
            }

            var presetParameters = _trigger.Parameters as clTriggerPresetTransferParameters;
            if (presetParameters != null)
            {
                return string.Format(Resources.TriggerVm_PresetTransferNum, presetParameters.SelectedPtzTourNumber);
            }

            // Window, sound and on-client parameters are appended to one builder. Only the
            // on-client part gets a "; " separator, and only when something was written before it.
            var message = new StringBuilder();

            var windowParameters = _trigger.Parameters as clTriggerWindowParameters;
            if (windowParameters != null)
            {
                message.Append(string.Format(Resources.TriggerVm_OpenWindowParameters, windowParameters.Monitor));
            }

            var soundParameters = _trigger.Parameters as clTriggerSoundParameters;
            if (soundParameters != null)
            {
                message.Append(string.Format(Resources.TriggerVm_PlaySoundParameters, soundParameters.Duration));
            }

            var onClientParameters = _trigger.Parameters as clTriggerOnClientParameters;
            if (onClientParameters != null)
            {
                if (message.Length > 0)
                {
                    message.Append("; ");
                }

                message.Append(onClientParameters.IsAllLogin
                                   ? string.Format(Resources.TriggerVm_OnClientParameters_IsAllLogin,
                                                   string.Join(", ", onClientParameters.Ips))
                                   : string.Format(Resources.TriggerVm_OnClientParameters,
                                                   string.Join(", ", onClientParameters.Ips),
                                                   string.Join(", ", onClientParameters.Logins)));
            }

            return message.ToString();
        }

        /// <summary>
        /// One line per field, as the duplicate dialogs show a record.
        /// </summary>
        private string GetRecordDescription()
        {
            var message = new StringBuilder();

            // Each part ends with a line break, so an empty description still leaves a blank line
            // and the result ends with a newline.
            message.AppendLine(TriggerTypeDescription);
            message.AppendLine(SourceDescription);
            message.AppendLine(ParameterDescription);

            return message.ToString();
        }

        #endregion

        #region IRecord Members

        public ITriggerVm Get
        {
            // The row returns itself as the record's trigger.
            get { return this; }
        }

        /// <summary>
        /// Rebuilt on every read from the stored descriptions, so it reflects the last RefreshData.
        /// </summary>
        public string Descripton
        {
            get { return GetRecordDescription(); }
        }

        #endregion
    }
}
