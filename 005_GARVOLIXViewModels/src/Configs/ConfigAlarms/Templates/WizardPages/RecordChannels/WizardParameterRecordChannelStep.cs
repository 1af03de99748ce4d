using System.Linq;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.RecordChannels
{
    /// <summary>
    /// Parameter step of the record trigger: whether recording goes on after the alarm, and for
    /// how many seconds.
    /// </summary>
    public class WizardParameterRecordChannelStep : WizardParameterStepBase
    {
        private bool _isPostRecord;
        private int _postRecordSecond;

        /// <summary>
        /// Only the first trigger's values are loaded, but ApplyChanges writes them to all.
        /// </summary>
        public WizardParameterRecordChannelStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            var recordParameters = GetTriggerParameters<clTriggerRecordParameters>().FirstOrDefault();
            if (recordParameters != null)
            {
                _isPostRecord = recordParameters.IsPostRecord;
                _postRecordSecond = recordParameters.PostRecordSecond;
            }
        }

        public bool IsPostRecord
        {
            get { return _isPostRecord; }
            set
            {
                _isPostRecord = value;
                RaisePropertyChanged("IsPostRecord");
            }
        }

        public int PostRecordSecond
        {
            get { return _postRecordSecond; }
            set
            {
                _postRecordSecond = value;
                RaisePropertyChanged("PostRecordSecond");
            }
        }

        /// <summary>
        /// Post-recording needs a positive number of seconds.
        /// </summary>
        public override bool IsValid()
        {
            return !IsPostRecord || PostRecordSecond > 0;
        }

        public override void ApplyChanges()
        {
            foreach (var recordParameters in GetTriggerParameters<clTriggerRecordParameters>())
            {
                recordParameters.IsPostRecord = IsPostRecord;
                recordParameters.PostRecordSecond = IsPostRecord ? PostRecordSecond : 0;
            }
        }
    }
}
