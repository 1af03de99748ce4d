/*
 * Event data bundling a surveillance view model, a clWindowProperties instance and a configuration
 * flag. All three are captured once in the constructor and exposed read-only through readonly
 * backing fields.
 */
using System;
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.Surveillance
{
    public class SurveillanceWindowEventArgs :EventArgs
    {
        /// <summary>
        /// isOpenAsConfiguration defaults to false, so a caller passing only the view model and
        /// window properties gets IsOpenAsConfiguration false. Null arguments are stored without
        /// checking.
        /// </summary>
        public SurveillanceWindowEventArgs(ISurveillanceViewModel viewModel, clWindowProperties windowProperties, bool isOpenAsConfiguration = false)
        {
            _viewModel = viewModel;
            _windowProperties = windowProperties;
            _isOpenAsConfiguration = isOpenAsConfiguration;
        }
        public ISurveillanceViewModel ViewModel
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
        private readonly ISurveillanceViewModel _viewModel;
        private readonly clWindowProperties _windowProperties;
        private readonly bool _isOpenAsConfiguration;
    }
}
