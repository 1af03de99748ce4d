/*
 * The window variant of the player, which also saves and restores its Width and Height. Minimize
 * stores the current state in the caretaker and raises CloseWindow. Close clears Test before
 * storing, so the next player built on this caretaker generates fresh text.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    /// <summary>
    /// Вью-модель плеера.
    /// </summary>
    public class PlayerWindowVm : PlayerVm, IPlayerWindowVm
    {
        private DelegateCommand _minimizeCommand;

        public PlayerWindowVm(ICaretaker caretaker) : base(caretaker)
        {
        }

        private void MinimizeInternal()
        {
            _caretaker.Memento = GetMemento();
            if (CloseWindow != null)
                CloseWindow(this, EventArgs.Empty);
        }

        protected override void CloseInternal()
        {
            Test = "";
            _caretaker.Memento = GetMemento();
        }

        public override Memento GetMemento()
        {
            // Width and Height are written into the memento built by the base class.
            var memento = base.GetMemento();
            // Because the base reuses the caretaker's memento, a size written here stays in it
            // until it is overwritten.
            memento.Width = Width;
            memento.Height = Height;
            return memento;
        }

        public override void SetMemento(Memento memento)
        {
            base.SetMemento(memento);
            // A separate check is needed because the base method's return only leaves the base
            // method.
            if (memento == null)
            {
                return;
            }
            // A memento first created by PlayerControlVm never had a size set. Restoring it gives
            // NaN, the same as these fields' defaults.
            Width = memento.Width;
            Height = memento.Height;
        }

        /// <summary>
        /// This field initializer runs before the base constructor, so it does not overwrite a size
        /// already restored by SetMemento.
        /// </summary>
        private double _width = Double.NaN;
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                RaisePropertyChanged("Width");
            }
        }

        private double _height = Double.NaN;
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                RaisePropertyChanged("Height");
            }
        }

        public DelegateCommand MinimizeCommand
        {
            get
            {
                return _minimizeCommand ?? (_minimizeCommand = new DelegateCommand(MinimizeInternal));
            }
        }

        public event EventHandler CloseWindow;
    }
}
