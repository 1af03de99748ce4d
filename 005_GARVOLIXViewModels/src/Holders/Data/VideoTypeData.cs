/*
 * Describes how one record event type is shown: a display name, a search order and an optional
 * brush. When no hex string is given, Color stays null, and VideoTypeHolder.GetColor then returns
 * null. A string that BrushConverter cannot parse, such as an unknown colour name, throws from the
 * constructor.
 */
using System.Windows.Media;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.ViewModels.Holders.Data
{
    public class VideoTypeData
    {
        public MarshalRecordEventType VideoEventType { get; private set; }

        public SolidColorBrush Color { get; private set; }

        public string Name { get; private set; }

        public int OrderOfSearch { get; private set; }

        public VideoTypeData(MarshalRecordEventType videoEventType, string name, int orderOfSearch, string hexColor = null)
        {
            VideoEventType = videoEventType;
            if (hexColor != null)
            {
                Color = (SolidColorBrush)new BrushConverter().ConvertFrom(hexColor);
            }
            Name = name;
            OrderOfSearch = orderOfSearch;
        }
    }
}
