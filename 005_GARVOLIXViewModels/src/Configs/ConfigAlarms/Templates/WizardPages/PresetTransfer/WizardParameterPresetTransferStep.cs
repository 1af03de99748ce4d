/*
 * Wizard step that lets the user pick a PTZ tour number for preset-transfer triggers. The
 * constructor loads the number from the first matching trigger parameters object, and the user
 * then edits SelectedPtzTourNumber. ApplyChanges writes that number back to every matching object.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PresetTransfer
{
	public class WizardParameterPresetTransferStep : WizardParameterStepBase
	{
		/// <summary>
		/// Stays 1 when no preset-transfer parameters exist, which is also the first entry of
		/// PtzTourList.
		/// </summary>
		private int _selectedPtzTourNumber = 1;

		public WizardParameterPresetTransferStep(int number, IWizardTriggers wisardTriggers)
			: base(number, wisardTriggers)
		{
			var triggerParameters = GetTriggerParameters<clTriggerPresetTransferParameters>();
			var presetTransferParameters = triggerParameters.FirstOrDefault();
			if (presetTransferParameters != null)
			{
				SelectedPtzTourNumber = presetTransferParameters.SelectedPtzTourNumber;
			}
		}

		public override void ApplyChanges()
		{
			var presetTransferParameters = GetTriggerParameters<clTriggerPresetTransferParameters>();
			// Every matching parameters object gets the same number, even though only the first
			// one was read at load time.
			foreach (var presetTransferParameter in presetTransferParameters)
			{
				presetTransferParameter.SelectedPtzTourNumber = SelectedPtzTourNumber;
			}
		}

		public override bool IsValid()
		{
			return true;
		}

		public List<int> PtzTourList
		{
			get
			{
				var list = new List<int>();
				// Builds a fresh list of 1 to 255 (255 entries) on each read; 256 itself is
				// excluded.
				for (int i = 1; i < 256; i++)
				{
					list.Add(i);
				}
				return list;
			}
		}

		public int SelectedPtzTourNumber
		{
			get { return _selectedPtzTourNumber; }
			set
			{
				_selectedPtzTourNumber = value;
				RaisePropertyChanged("SelectedPtzTourNumber");
			}
		}
	}
}
