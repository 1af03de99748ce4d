/*
 * Holds one checkable named entry with a fixed Guid. It notifies the view when the name or the
 * check changes, and raises OnCheck so an owner can react to checks made in the list.
 */
using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Common
{
    /// <summary>
    /// A named entry of a check list (an address or a login).
    /// </summary>
    public class CheckedNameVm : ViewModelBase, ICheckedNameVm
    {
        private bool _isChecked;
        private string _name;

        public CheckedNameVm(Guid guid, string name, bool isChecked)
        {
            Guid = guid;
            // The fields are set directly, so construction raises neither PropertyChanged nor
            // OnCheck.
            _name = name;
            _isChecked = isChecked;
        }

        public Guid Guid { get; private set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// OnCheck follows every change of the check.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Assigning the current value returns here, so OnCheck fires only on a real
                // change; Name has no such check and always notifies.
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                RaisePropertyChanged("IsChecked");

                if (OnCheck != null)
                {
                    OnCheck(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler OnCheck;
    }
}
