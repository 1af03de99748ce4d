/*
 * Compares brushes by color, and supports only solid-color brushes.
 */
using System;
using System.Drawing.Design;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Animation;
namespace GARVOLIX.Controls.Helpers
{
    static public class BrushHelper
    {
        static public bool Equals(this SolidColorBrush x, SolidColorBrush y)
        {
            return x.Color.Equals(y.Color);
        }

        /// <summary>
        /// Any pair other than two SolidColorBrush values, including null on either side, throws
        /// NotImplementedException. Call this as BrushHelper.Equals(x, y), because in x.Equals(y)
        /// the instance Equals(object) takes precedence over an extension method.
        /// </summary>
        static public bool Equals(this Brush x, Brush y)
        {
            var mediaSolidBrushX = x as SolidColorBrush;
            var mediaSolidBrushY = y as SolidColorBrush;

            if (mediaSolidBrushX != null && mediaSolidBrushY != null)
            {
                return Equals(mediaSolidBrushX, mediaSolidBrushY);
            }

            throw new NotImplementedException("BrushHelper equals SolidColorBrush only!");
        }
    }
}
