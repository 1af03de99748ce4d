/*
 * Carries the result of an alarm-window action: an optional window state, optional window
 * properties and an optional name of a strategy to switch to. The first constructor leaves
 * IsSetNextStrategy false, and the second sets it from whether the name is non-empty.
 */
using System;
using GARVOLIX.Client.SystemMaintenance;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    public class AlarmWindowActionEventArgs : EventArgs
    {
        public AlarmWindowState? WindowState { get; private set; }
        public clWindowProperties WindowProperties { get; set; }
        public bool IsSetNextStrategy { get; private set; }
        public string SetToStrategy { get; private set; }

        public AlarmWindowActionEventArgs(AlarmWindowState? windowState = null, clWindowProperties windowProperties = null)
        {
            WindowState = windowState;
            WindowProperties = windowProperties;
        }

        public AlarmWindowActionEventArgs(AlarmWindowState? windowState, clWindowProperties windowProperties, string setToStrategy)
            : this(windowState, windowProperties)
        {
            // An empty string counts as no switch, the same as null, but it is still stored in
            // SetToStrategy.
            IsSetNextStrategy = !String.IsNullOrEmpty(setToStrategy);
            SetToStrategy = setToStrategy;
        }
    }
}
