/*
 * Maps a device channel status to a new solid brush for one-way WPF bindings, with a distinct
 * colour for each known status and light gray for everything else.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Controls.Converters
{
	public class ChannelStatusToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A value that is not a boxed MarshalChannelStatuses throws here, null included.
			MarshalChannelStatuses status = (MarshalChannelStatuses)value;
			switch (status)
			{
				case MarshalChannelStatuses.Working:
					return new SolidColorBrush(Color.FromRgb(175, 253, 195));
				case MarshalChannelStatuses.Lost:
					return new SolidColorBrush(Color.FromRgb(255, 102, 102));
				case MarshalChannelStatuses.Timeout:
					return new SolidColorBrush(Color.FromRgb(254, 254, 46));
				case MarshalChannelStatuses.Connecting:
					return new SolidColorBrush(Colors.Orange);
				case MarshalChannelStatuses.Off:
				// Off and any value outside the listed members both become light gray.
				default:
					return new SolidColorBrush(Colors.LightGray);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Binding back from a brush to a status always throws.
			throw new NotSupportedException();
		}
	}
}
