using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// The operator's surveillance windows: the placement (window properties) of each, keyed by
    /// its view model, kept up to date by the window and saved with the user's layout. Adding one
    /// asks the main window, through OnAddSurveillance, to open its window.
    /// </summary>
    public class SurveillanceWindowState
    {
        public static readonly SurveillanceWindowState Instance = new SurveillanceWindowState();

        private readonly Dictionary<ISurveillanceOnlineVm, clWindowProperties> _states = new Dictionary<ISurveillanceOnlineVm, clWindowProperties>();
        private readonly object _sync = new object();

        /// <summary>
        /// Raised when a surveillance window is to be opened for a view model.
        /// </summary>
        public event EventHandler<SurveillanceWindowEventArgs> OnAddSurveillance;

        private SurveillanceWindowState()
        {
        }

        /// <summary>
        /// Keeps the placement of the view model's window and has the window opened.
        /// </summary>
        public void Add(ISurveillanceOnlineVm viewModel, clWindowProperties windowProperties, bool isOpenAsConfiguration = false)
        {
            lock (_sync)
            {
                _states[viewModel] = windowProperties;
            }
            var handler = OnAddSurveillance;
            if (handler != null)
            {
                handler(this, new SurveillanceWindowEventArgs(viewModel, windowProperties, isOpenAsConfiguration));
            }
        }

        /// <summary>
        /// The placement of the view model's window (null when it has none).
        /// </summary>
        public clWindowProperties Get(ISurveillanceOnlineVm viewModel)
        {
            lock (_sync)
            {
                clWindowProperties windowProperties;
                return viewModel != null && _states.TryGetValue(viewModel, out windowProperties) ? windowProperties : null;
            }
        }

        public void RemoveByKey(ISurveillanceOnlineVm viewModel)
        {
            lock (_sync)
            {
                _states.Remove(viewModel);
            }
        }

        /// <summary>
        /// Opens again, each with a new view model, the surveillance windows among the user's saved
        /// ones.
        /// </summary>
        public void Open(IEnumerable<clWindowProperties> savedWindows, Func<ISurveillanceOnlineVm> createViewModel)
        {
            foreach (var windowProperties in savedWindows.Where(wp => wp.WindowType == WindowType.SurveillanceWindow))
            {
                Add(createViewModel(), windowProperties);
            }
        }

        /// <summary>
        /// The open surveillance windows as the user's layout saves them: a copy of each placement
        /// (saving turns the copy's bounds relative to its screen) with the state its window reports
        /// and the grid its view model shows.
        /// </summary>
        public List<clWindowProperties> GetWindowsProperties(Guid userGuid)
        {
            List<KeyValuePair<ISurveillanceOnlineVm, clWindowProperties>> states;
            lock (_sync)
            {
                states = _states.ToList();
            }
            return states.Select(state => new clWindowProperties
            {
                UserGuid = userGuid,
                WindowType = WindowType.SurveillanceWindow,
                Left = state.Value.Left,
                Top = state.Value.Top,
                Width = state.Value.Width,
                Height = state.Value.Height,
                WindowState = (int)state.Key.RaiseGetWindowStateEvent().State,
                MonitorNumber = state.Value.MonitorNumber,
                Surveillance = state.Key.SelectedSurveillance,
                SurveillanceGridGuid = state.Key.SelectedSurveillance != null ? state.Key.SelectedSurveillance.Guid : Guid.Empty
            }).ToList();
        }

        /// <summary>
        /// The placements of all open surveillance windows.
        /// </summary>
        public List<clWindowProperties> GetValues()
        {
            lock (_sync)
            {
                return _states.Values.ToList();
            }
        }
    }
}
