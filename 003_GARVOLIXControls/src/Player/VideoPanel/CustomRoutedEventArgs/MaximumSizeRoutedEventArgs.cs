/*
 * Event data for a video cell being expanded to fill its panel. It carries nothing beyond
 * RoutedEventArgs, and each constructor only passes the routed event and source on.
 */
using System.Windows;

namespace GARVOLIX.Controls.Player.VideoPanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Событие разворачивания видеоячейки на всю панель (VideoControl.MaximumSizeChangedEvent)
    /// </summary>
    public class MaximumSizeRoutedEventArgs : RoutedEventArgs
    {
        public MaximumSizeRoutedEventArgs()
        {
        }

        public MaximumSizeRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public MaximumSizeRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
