/*
 * Routed event arguments that report a change to a timeline's visibility. They carry the
 * timeline's MarshalRecordEventType and whether it should be shown. Both values are fixed at
 * construction and exposed read-only.
 */
using System.Windows;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Событие отображения таймлайнов
    /// </summary>
    public class CheckedTimeLineRoutedEventArgs : RoutedEventArgs
    {
        private readonly MarshalRecordEventType _eventType;
        private readonly bool _visible;

        /// <summary>
        ///     Тип таймлайна
        /// </summary>
        public MarshalRecordEventType EventType
        {
            get { return _eventType; }
        }

        /// <summary>
        ///     Видимость таймлайна
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
        }

        /// <summary>
        /// The constructors without eventType and visible leave EventType at its default value and
        /// Visible false, so a handler cannot tell those apart from a real "hide" of that type.
        /// </summary>
        public CheckedTimeLineRoutedEventArgs()
        {
        }

        public CheckedTimeLineRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public CheckedTimeLineRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public CheckedTimeLineRoutedEventArgs(RoutedEvent routedEvent, object source, MarshalRecordEventType eventType,
            bool visible) : base(routedEvent, source)
        {
            _eventType = eventType;
            _visible = visible;
        }
    }
}
