using System;
using System.Windows;

namespace GARVOLIX.Controls.Player.VideoPanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Событие синхронизации ячеек (CommandsControl.SynchronizeTimeEvent): the offset all cells
    ///     seek to together
    /// </summary>
    public class SynchronizeRoutedEventArgs : RoutedEventArgs
    {
        private readonly TimeSpan _time;

        /// <summary>
        ///     время синхронизации
        /// </summary>
        public TimeSpan Time
        {
            get { return _time; }
        }

        public SynchronizeRoutedEventArgs()
        {
        }

        public SynchronizeRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public SynchronizeRoutedEventArgs(RoutedEvent routedEvent, object source, TimeSpan time) : base(routedEvent, source)
        {
            _time = time;
        }
    }
}
