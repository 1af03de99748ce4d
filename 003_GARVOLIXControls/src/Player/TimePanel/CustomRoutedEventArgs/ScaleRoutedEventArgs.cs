/*
 * Routed event arguments that carry a scale factor. The value is set only through the
 * four-argument constructor and is read-only afterwards, so the other constructors leave Scale at
 * 0.
 */
using System.Windows;

namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Событие масштабирования
    /// </summary>
    public class ScaleRoutedEventArgs : RoutedEventArgs
    {
        private readonly double _scale;

        /// <summary>
        ///     Коэффициент
        /// </summary>
        public double Scale
        {
            get { return _scale; }
        }

        public ScaleRoutedEventArgs()
        {
        }

        public ScaleRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public ScaleRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public ScaleRoutedEventArgs(RoutedEvent routedEvent, object source, double scale) : base(routedEvent, source)
        {
            _scale = scale;
        }
    }
}
