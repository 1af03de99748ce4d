// Stand-in for the colour extension of DevExpress.Xpf.Editors.Helpers as the GARVOLIX view models
// use it (the tree's hover and selection backgrounds).
using System.Windows.Media;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class ColorExtensions
    {
        /// <summary>
        /// A solid brush of the colour.
        /// </summary>
        public static SolidColorBrush ToSolidColorBrush(this Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
