/*
 * Lets the wizard's open-window trigger choose a surveillance grid. The constructor loads all
 * grids and preselects the one the existing trigger points to. The view binds SurvGrids and
 * SelectedSurvGrid, and IsValid gates the step. ApplyChanges writes the choice back into the
 * wizard's trigger set, creating the trigger when the set has none.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.OpenWindows;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.OpenWindows
{
    /// <summary>
    /// Source step of the window-opening trigger: the surveillance grid the window opens with.
    /// The wizard holds one such trigger.
    /// </summary>
    public class WizardSourceOpenWindowStep : WizardSourceStepBase
    {
        private readonly ObservableCollection<clSurvGrid> _survGrids;
        private clSurvGrid _selectedSurvGrid;

        public WizardSourceOpenWindowStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            // Only an open-window wizard may host this step; any other type throws before anything
            // is loaded.
            if (wisardTriggers.Type != WizardTriggerType.OpenWindow)
                throw new ArgumentException("wisardTriggers");

            // The grid list is read once, when the step is built.
            _survGrids = new ObservableCollection<clSurvGrid>(clSurvGrid.GetGrids());

            var trigger = GetTriggers<clTriggerOpenWindow>().FirstOrDefault();
            var source = trigger != null ? trigger.Source as clTriggerSurvSource : null;
            if (source != null)
            {
                // Matched by Guid; if the stored grid no longer exists, nothing is selected and
                // IsValid stays false.
                _selectedSurvGrid = _survGrids.FirstOrDefault(g => g.Guid == source.SurvGuid);
            }
        }

        public ObservableCollection<clSurvGrid> SurvGrids
        {
            get { return _survGrids; }
        }

        public clSurvGrid SelectedSurvGrid
        {
            get { return _selectedSurvGrid; }
            set
            {
                _selectedSurvGrid = value;
                RaisePropertyChanged("SelectedSurvGrid");
            }
        }

        public override string GroupBoxName
        {
            get { return Resources.Trigger_OpenWindow; }
        }

        public override bool IsValid()
        {
            return SelectedSurvGrid != null;
        }

        /// <summary>
        /// The wizard's window trigger gets the chosen grid; without one a new trigger is added.
        /// </summary>
        public override void ApplyChanges()
        {
            var trigger = GetTriggers<clTriggerOpenWindow>().FirstOrDefault();
            // A new trigger is flagged created and not edited. An existing trigger that was
            // already created in this wizard keeps only that flag and is not also marked edited.
            if (trigger == null)
            {
                trigger = new clTriggerOpenWindow { Guid = Guid.NewGuid(), IsCreated = true, IsEdited = false };
                _wisardTriggers.Add(trigger);
            }
            else if (!trigger.IsCreated)
            {
                trigger.SetEdited();
            }

            // Requires IsValid to have passed, since a null grid fails on Guid. The source must be
            // a clTriggerSurvSource, or the cast throws.
            var source = (clTriggerSurvSource)trigger.Source;
            source.SurvGrid = SelectedSurvGrid;
            source.SurvGuid = SelectedSurvGrid.Guid;
        }
    }
}
