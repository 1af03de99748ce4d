/*
 * The embedded player variant. Maximize hides the control, stores its state in the caretaker and
 * raises OpenWindow. Close clears Test and stores that state.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public class PlayerControlVm : PlayerVm, IPlayerControlVm
    {
        private DelegateCommand _maximizeCommand;
        public PlayerControlVm(ICaretaker caretaker) : base(caretaker)
        {
        }

        private void MaximizeInternal()
        {
            IsVisible = false;
            // The state is stored before OpenWindow is raised. A window view model built in the
            // handler with this caretaker then restores the current text in its constructor.
            _caretaker.Memento = GetMemento();
            if (OpenWindow != null)
                OpenWindow(this, EventArgs.Empty);
        }

        protected override void CloseInternal()
        {        
            // An empty Test stored here makes the next PlayerVm constructor on this caretaker
            // generate new text.
            Test = "";
            _caretaker.Memento = GetMemento();
        }

        private bool _isVisible = true;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public DelegateCommand MaximizeCommand
        {
            get
            {
                return _maximizeCommand ?? (_maximizeCommand = new DelegateCommand(MaximizeInternal));
            }
        }

        public event EventHandler OpenWindow;
    }
}
