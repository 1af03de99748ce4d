/*
 * Turns a playback speed stored as a double into a display label. Speeds of 1 or more show as a
 * multiplier and slower speeds show as a fraction; as a MarkupExtension it returns itself for
 * inline XAML use.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Converter
{
	public class SpeedTextConverter : MarkupExtension, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null or zero is shown as normal speed.
			if (value == null || Math.Abs((double)value) < double.Epsilon)
			{
				return "1 x";
			}

			var speedValue = (double) value;

			// For example, 2 gives "2 x" and 0.25 gives "1/4 x".
			return speedValue >= 1
				       ? string.Format("{0} x", speedValue) 
					   : string.Format("1/{0} x", (1/speedValue));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
	}
}
