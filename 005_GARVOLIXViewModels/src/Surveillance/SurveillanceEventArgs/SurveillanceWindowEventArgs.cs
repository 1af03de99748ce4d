/*
 * Immutable event data that pairs an online surveillance view model with its window properties and
 * a flag that asks for the window to open as configuration. All three values are fixed at
 * construction and exposed read-only.
 */
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.ViewModels.Surveillance.Online;
using System;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class SurveillanceWindowEventArgs : EventArgs
    {
        private readonly ISurveillanceOnlineVm _viewModel;
        private readonly clWindowProperties _windowProperties;
        private readonly bool _isOpenAsConfiguration;

        /// <summary>
        /// isOpenAsConfiguration defaults to false, so callers that pass only the view model and
        /// the window properties get a normal open.
        /// </summary>
        public SurveillanceWindowEventArgs(
            ISurveillanceOnlineVm viewModel, 
            clWindowProperties windowProperties,
            bool isOpenAsConfiguration = false)
        {
            _viewModel = viewModel;
            _windowProperties = windowProperties;
            _isOpenAsConfiguration = isOpenAsConfiguration;
        }

        public ISurveillanceOnlineVm ViewModel
        {
            get { return _viewModel; }
        }

        public clWindowProperties WindowProperties
        {
            get { return _windowProperties; }
        }

        public bool IsOpenAsConfiguration
        {
            get { return _isOpenAsConfiguration; }
        }
    }
}
