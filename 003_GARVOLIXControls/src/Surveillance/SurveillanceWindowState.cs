using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.Controls.Surveillance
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
