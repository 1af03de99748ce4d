/*
 * Shared base for player view models that saves and restores player state through an injected
 * caretaker holding a Memento. The constructor first restores from the caretaker's current
 * memento. If no text came back, it builds Test from a resource format, the current time and a new
 * GUID. Derived classes supply the close behavior and their own commands, and write snapshots
 * through GetMemento.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer;

namespace GARVOLIX.ViewModels.ArchivePlayer
{
    public abstract class PlayerVm : ViewModelBase, IPlayerVm, IOriginator
    {
        /// <summary>
        /// Derived classes write snapshots into this on close, minimize or maximize.
        /// </summary>
        protected readonly ICaretaker _caretaker;
        /// <summary>
        /// Тестовый вью-модель
        /// </summary>
        private string _test;
        /// <summary>
        /// Закрыть окно.
        /// </summary>
        private DelegateCommand _closeCommand;

        protected abstract void CloseInternal();

        /// <summary>
        /// Тестовый вью-модель
        /// </summary>
        public string Test
        {
            get
            {
                return _test;
            }

            set
            {
                _test = value;
                RaisePropertyChanged("Test"); 
            }
            
        }

        protected PlayerVm(ICaretaker caretaker)
        {
            _caretaker = caretaker;
            // This is a virtual call from the constructor. An override such as PlayerWindowVm's
            // runs after that class's field initializers but before its constructor body.
            SetMemento(_caretaker.Memento);
            // This is reached with no memento yet, or with an empty saved text, for example after
            // CloseInternal stored "".
            if (string.IsNullOrWhiteSpace(Test))
            {
                Test = String.Format(Resources.PlayerVm_State, DateTime.Now, Guid.NewGuid());
            }
        }

        /// <summary>
        /// Закрыть окно.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(CloseInternal));
            }
        }

        /// <summary>
        /// Получить аннотацию
        /// </summary>
        /// <returns></returns>
        public virtual Memento GetMemento()
        {
            // Reuses the caretaker's existing memento, so fields this class does not set, such as
            // a saved size, are kept. The stored object is changed in place.
            var memento = _caretaker.Memento ?? new Memento();
            memento.Test = Test;
            return memento;
        }

        /// <summary>
        /// Установить аннотацию
        /// </summary>
        /// <param name="memento"></param>
        public virtual void SetMemento(Memento memento)
        {
            // With no snapshot yet, the current values stay as they are.
            if (memento == null)
            {
                return;
            }
            Test = memento.Test;
        }
    }
}
