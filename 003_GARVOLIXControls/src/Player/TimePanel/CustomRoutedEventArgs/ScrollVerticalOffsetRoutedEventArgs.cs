/*
 * Routed event arguments that carry a vertical scroll offset. The offset is fixed in the
 * constructor that takes it and is exposed read-only. The shorter constructors leave Offset at 0,
 * which cannot be told apart from a real offset of zero.
 */
using System.Windows;

namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Событие изменения вертикального ScrollOffsetValue
    /// </summary>
    public class ScrollVerticalOffsetRoutedEventArgs : RoutedEventArgs
    {
        private readonly double _offset;

        /// <summary>
        ///     ScrollOffset
        /// </summary>
        public double Offset
        {
            get { return _offset; }
        }

        public ScrollVerticalOffsetRoutedEventArgs()
        {
        }

        public ScrollVerticalOffsetRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ScrollVerticalOffsetRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public ScrollVerticalOffsetRoutedEventArgs(RoutedEvent routedEvent, object source, double offset) : base(
            routedEvent, source)
        {
            _offset = offset;
        }
    }
}
