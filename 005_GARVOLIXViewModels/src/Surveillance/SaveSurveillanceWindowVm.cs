/*
 * Backs a dialog that asks for a profile name. It starts with a default name from resources, and
 * the OK command is enabled only while Name has non-whitespace text. OK and Cancel each store
 * their outcome in DialogResult before raising OnClose, so a subscriber closing the window can
 * read the result.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Surveillance.Dialogs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// ВМ окна сохранения именованного профиля.
    /// </summary>
    public class SaveSurveillanceWindowVm : ViewModelBase, ISaveSurveillanceWindowVm
    {
        #region fields

        private string _name;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        /// <summary>
        /// Handler list behind the explicit OnClose event, invoked by Close.
        /// </summary>
        private EventHandler _onClose;

        #endregion

        #region .ctor

        public SaveSurveillanceWindowVm()
        {
            // Assigned through the property so a change notification is raised.
            Name = Resources.SaveSurveillanceWindowVm_NewName;
        }
        #endregion

        #region commands

        #region OkCommand

        private bool CanOkInternal()
        {
            // Null, empty or all-space names such as "   " make OK unavailable.
            return !string.IsNullOrWhiteSpace(Name);
        }

        private void OkInternal()
        {
            // Set before Close so OnClose handlers already see Ok.
            DialogResult = DialogResultForm.Ok;
            Close();
        }

        #endregion

        #region CancelCommand

        private void CancelInternal()
        {
            DialogResult = DialogResultForm.Cancel;
            Close();
        }

        #endregion

        #endregion

        private void Close()
        {
            // With no subscribers, only DialogResult changes and nothing closes.
            if (_onClose != null)
            {
                _onClose(this, EventArgs.Empty);
            }
        }

        #region ISaveSurveillanceWindowVm

        /// <summary>
        /// Получить или установить имя профиля.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertiesChanged("Name");
            }
        }

        /// <summary>
        /// Получить или установить результат закрытия формы.
        /// </summary>
        public DialogResultForm DialogResult { get; set; }

        /// <summary>
        /// Получить ok-команду.
        /// </summary>
        public DelegateCommand OkCommand
        {
            get
            {
                // Created once on first access and cached, so every binding gets the same command
                // instance.
                return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal, CanOkInternal));
            }
        }

        /// <summary>
        /// Получить Cancel-команду.
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                // No can-execute predicate, so Cancel is always available.
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal));
            }
        }

        /// <summary>
        /// Событие закрытия формы.
        /// </summary>
        public event EventHandler OnClose
        {
            add { _onClose += value; }
            remove { _onClose -= value; }
        }

        #endregion

    }
}
