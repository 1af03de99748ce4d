using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Window of one group template. A window that creates or edits a template is modal; one that
    /// only shows settings read from a device is not.
    /// </summary>
    public class GroupTemplateWindowVm : ViewModelBase, IGroupTemplateWindowVm
    {
        private IGroupTemplateViewVm _templateViewVm;
        private string _title;

        public GroupTemplateWindowVm(IGroupTemplateViewVm templateViewVm, string title, bool isModal)
        {
            _templateViewVm = templateViewVm;
            _title = title;
            IsModal = isModal;
        }

        public IGroupTemplateViewVm TemplateViewVm
        {
            get { return _templateViewVm; }
            set
            {
                _templateViewVm = value;
                RaisePropertyChanged("TemplateViewVm");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public bool IsModal { get; private set; }

        /// <summary>
        /// Called by the view once the window is closed.
        /// </summary>
        public void WindowClosed()
        {
            if (OnClosed != null)
            {
                OnClosed(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnClosed;
    }
}
