/*
 * Lets the wizard's play-sound trigger choose one of the configured alarm sounds by number. The
 * constructor builds the list of numbers and preselects the existing trigger's choice, and IsValid
 * requires a choice. ApplyChanges writes the number into the wizard's trigger set, adding a
 * trigger when none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.Sound;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PlaySound
{
    /// <summary>
    /// Source step of the play-sound trigger: which of the workplace's alarm sounds (numbered from
    /// 1, as the client settings' alarm sounds) it plays. The wizard holds one such trigger.
    /// </summary>
    public class WizardSourcePlaySoundStep : WizardSourceStepBase
    {
        private readonly List<int> _presetNumbers;
        private int? _selectedPresetNumber;

        public WizardSourcePlaySoundStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            // Only a play-sound wizard may host this step; any other type throws first.
            if (wisardTriggers.Type != WizardTriggerType.PlaySound)
                throw new ArgumentException("wisardTriggers");

            // One number per configured sound path: with 3 paths the list is 1, 2, 3. With none
            // the list is empty, and the step can never be valid.
            _presetNumbers = Enumerable.Range(1, ClientParameters.PathsToSounds.Length).ToList();

            var trigger = GetTriggers<clTriggerPlaySound>().FirstOrDefault();
            var source = trigger != null ? trigger.Source as clTriggerSoundSource : null;
            // A stored number outside the range, such as 5 with three sounds, is dropped and
            // nothing is selected.
            if (source != null && _presetNumbers.Contains(source.PresetNumber))
            {
                _selectedPresetNumber = source.PresetNumber;
            }
        }

        public List<int> PresetNumbers
        {
            get { return _presetNumbers; }
        }

        public int? SelectedPresetNumber
        {
            get { return _selectedPresetNumber; }
            set
            {
                _selectedPresetNumber = value;
                RaisePropertyChanged("SelectedPresetNumber");
            }
        }

        public override string GroupBoxName
        {
            get { return Resources.Trigger_PlaySound; }
        }

        public override bool IsValid()
        {
            return SelectedPresetNumber != null;
        }

        /// <summary>
        /// The wizard's play-sound trigger gets the chosen sound; without one a new trigger is added.
        /// </summary>
        public override void ApplyChanges()
        {
            // Must run only after IsValid, because SelectedPresetNumber.Value below throws when
            // nothing is chosen; a created trigger is not also marked edited.
            var trigger = GetTriggers<clTriggerPlaySound>().FirstOrDefault();
            if (trigger == null)
            {
                trigger = new clTriggerPlaySound { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false };
                _wisardTriggers.Add(trigger);
            }
            else if (!trigger.IsCreated)
            {
                trigger.SetEdited();
            }

            ((clTriggerSoundSource)trigger.Source).PresetNumber = SelectedPresetNumber.Value;
        }
    }
}
