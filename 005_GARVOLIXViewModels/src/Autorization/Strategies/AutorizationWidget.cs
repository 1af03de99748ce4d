/*
 * Host view model for the login dialog. It holds the current step, installs the first one during
 * construction and replaces it whenever that step raises OnNextState. Its OnLogged and OnClose
 * re-raise the current step's events, with the step as sender.
 */
using System;

namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    /// <summary>
    /// Класс для авторизации(содержит все стратегии авторизации и логикиMVVM для них)
    /// </summary>
    public class AutorizationWidget : DevExpress.Xpf.Mvvm.ViewModelBase
    {
        private IAutorizationBaseState _currentState;
		
		/// <summary>
        ///     Текущее стостояние авторизации
        /// </summary>
        public IAutorizationBaseState CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;

                RaisePropertyChanged(() => CurrentState);
            }
        }
		
		/// <summary>
        /// Событие успешной авторизации
        /// </summary>
        public event EventHandler<EventArgs> OnLogged;

        /// <summary>
        /// Событие закрытия от лица виджета авторизации
        /// </summary>
        public event EventHandler<EventArgs> OnClose;

        /// <summary>
        /// Конструктор, начальное состояние - поиск серверов
        /// </summary>
        public AutorizationWidget()
            : this(new FindServerAutoState())
        {
        }

        /// <summary>
        /// Installs the given step through the same path as later switches, so that step's
        /// Initialization runs inside the constructor, before any handler can be attached to this
        /// widget's events.
        /// </summary>
        public AutorizationWidget(IAutorizationBaseState state)
        {
            OnNextState(state);
        }

        private void OnNextState(IAutorizationBaseState state)
        {
            GARVOLIX.Utils.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(state, "");

            // A request for a state equal to the current one is ignored, so that step is neither
            // subscribed again nor initialized again.
            if (CurrentState != null && CurrentState.Equals(state))
                return;

            // Handlers are removed from the old step before the swap, so it can no longer switch
            // steps or raise login and close through this widget.
            UnSubscribeEvents();

            CurrentState = state;

            SubscribeEvents();
            // Initialization runs after subscription, so events raised during it already reach the
            // widget.
            CurrentState.Initialization();
        }

        private void UnSubscribeEvents()
        {
            if (CurrentState == null)
                return;

            CurrentState.OnNextState -= CurrentState_OnNextState;
            CurrentState.OnClose -= CurrentState_OnClose;
            CurrentState.OnLogged -= loginState_OnLogged;
        }

        private void SubscribeEvents()
        {
            if (CurrentState == null)
                return;

            CurrentState.OnNextState += CurrentState_OnNextState;
            CurrentState.OnClose += CurrentState_OnClose;
            CurrentState.OnLogged += loginState_OnLogged;
        }

        private void CurrentState_OnClose(object sender, EventArgs e)
        {
            if (OnClose != null)
                OnClose(sender, e);
        }

        private void loginState_OnLogged(object sender, EventArgs e)
        {
            if (OnLogged != null)
                OnLogged(sender, e);
        }

        private void CurrentState_OnNextState(IAutorizationBaseState state)
        {
            OnNextState(state);
        }
    }
}
