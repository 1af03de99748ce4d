/*
 * Routed event arguments for a time change on a timeline, for example a seek from a left click.
 * They carry the time, the record event type and the cell number. All three are set together in
 * one constructor and are read-only afterwards.
 */
using System;
using System.Windows;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    /// <summary>
    ///     Собственное событие изменения времени (на вход перемотка при нажатии кнопки mouse left в таймлайне)
    /// </summary>
    public class TimeRoutedEventArgs : RoutedEventArgs
    {
        private readonly int _number;
        private readonly DateTime _time;
        private readonly MarshalRecordEventType _eventType;

        /// <summary>
        ///     номер ячейки
        /// </summary>
        public int Number
        {
            get { return _number; }
        }

        /// <summary>
        ///     время
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
        }

        /// <summary>
        ///     Тип события
        /// </summary>
        public MarshalRecordEventType EventType
        {
            get { return _eventType; }
        }

        /// <summary>
        /// The constructors without time, type and number leave Number at 0, Time at
        /// default(DateTime) and EventType at its default value.
        /// </summary>
        public TimeRoutedEventArgs()
        {
        }

        public TimeRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public TimeRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        /// <summary>
        /// The argument order is time, then event type, then cell number, which differs from the
        /// order of the fields.
        /// </summary>
        public TimeRoutedEventArgs(RoutedEvent routedEvent, object source, DateTime time,
            MarshalRecordEventType eventType, int number) : base(routedEvent, source)
        {
            _time = time;
            _eventType = eventType;
            _number = number;
        }
    }
}
