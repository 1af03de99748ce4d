using System;
using System.Windows;

namespace GARVOLIX.Controls.Player.CommonControls.CustomRoutedEventArgs
{
    /// <summary>
    /// Routed form of the record search start: the date the search starts from.
    /// </summary>
    public class FindRecordStartRoutedEventArgs : RoutedEventArgs
    {
        public DateTime Date { get; private set; }

        public FindRecordStartRoutedEventArgs(RoutedEvent routedEvent, object source, DateTime date)
            : base(routedEvent, source)
        {
            Date = date;
        }
    }
}
