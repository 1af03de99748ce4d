/*
 * Drives the authorization screen as a state machine over ServerBaseState objects, exposing the
 * active one as CurrentState for binding. Each state asks for a successor through its OnNextState
 * event, and the widget unhooks the old state, installs the new one, hooks it and calls its
 * Initialization. OnLogged and OnClose from the current state are forwarded to the widget's own
 * events, keeping the state as sender. The default constructor starts from FindServerAutoState
 * without forced network search.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.UpdateArchiveToV2._4.Controls;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	public class AutorizationWidget : ViewModelBase
	{
		#region fields

		private ServerBaseState _currentState;

		#endregion //fields

		#region properties

		public ServerBaseState CurrentState
		{
			get { return _currentState; }
			set
			{
				_currentState = value;
				RaisePropertyChanged(() => CurrentState);
			}
		}

		#region events

		public event EventHandler<EventArgs> OnLogged;
		public event EventHandler<EventArgs> OnClose;

		#endregion//events

		#endregion //properties

		#region .ctor

		public AutorizationWidget()
		{
			OnNextState(new FindServerAutoState(false));
		}

		public AutorizationWidget(ServerBaseState state)
		{
			OnNextState(state);
		}

		#endregion //.ctor

		#region methods

		/// <summary>
		/// Returns early when the incoming state equals the current one, so a repeated request
		/// neither re-subscribes nor re-runs Initialization. Unsubscribing before the swap stops
		/// the old state from still steering the widget. Subscribing before Initialization lets the
		/// new state's events reach the widget from its first step.
		/// </summary>
		private void OnNextState(ServerBaseState state)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(state, "");
			if (CurrentState != null
					 && CurrentState.Equals(state))
			{
				return;
			}

			UnSubscribeEvents();
			CurrentState = state;
			SubscribeEvents();

			CurrentState.Initialization();

		}

		private void UnSubscribeEvents()
		{
			if (CurrentState == null)
			{
				return;
			}
			CurrentState.OnNextState -= CurrentState_OnNextState;
			CurrentState.OnClose -= CurrentState_OnClose;
			CurrentState.OnLogged -= loginState_OnLogged;
		}

		private void SubscribeEvents()
		{
			if (CurrentState == null)
			{
				return;
			}
			CurrentState.OnNextState += CurrentState_OnNextState;
			CurrentState.OnClose += CurrentState_OnClose;
			CurrentState.OnLogged += loginState_OnLogged;
		}

		void CurrentState_OnClose(object sender, EventArgs e)
		{
			if (OnClose != null)
			{
				OnClose(sender, e);
			}
		}

		private void loginState_OnLogged(object sender, EventArgs e)
		{
			if (OnLogged != null)
			{
				OnLogged(sender, e);
			}
		}

		/// <summary>
		/// A state requests its own successor here, which re-enters OnNextState.
		/// </summary>
		private void CurrentState_OnNextState(ServerBaseState state)
		{
			OnNextState(state);
		}

		#endregion //methods
	}
}
