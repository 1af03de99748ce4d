/*
 * Converts a ScrollBar's Value and ViewportSize to and from a thumb length and thumb center, both
 * measured in Minimum..Maximum units as if the track spanned that range. Each setter inverts its
 * getter, and the center methods read the current thumb length, so set the length first.
 */
using System.Windows.Controls.Primitives;

namespace GARVOLIX.Controls.Helpers {
    public static class ScrollBarExtensions {
        public static double GetThumbCenter(this ScrollBar s)
        {
            double thumbLength = s.GetThumbLength();
            double range = s.Maximum - s.Minimum;

            if (range == 0)
            {
                return s.Minimum;
            }

            // Maps Value linearly so the center runs from Minimum + thumbLength/2 up to Maximum -
            // thumbLength/2; with range 100 and length 50, Value 0 gives 25.
            return thumbLength / 2 + s.Minimum + (s.Value - s.Minimum) * (range - thumbLength) / range;
        }

        public static void SetThumbCenter(this ScrollBar s, double thumbCenter)
        {
            double thumbLength = s.GetThumbLength();
            double range = s.Maximum - s.Minimum;

            // Centers within half a thumb of either end clamp to that end's value.
            if (thumbCenter >= s.Maximum - thumbLength / 2)
            {
                s.Value = s.Maximum;
                return;
            }

            if (thumbCenter <= s.Minimum + thumbLength / 2)
            {
                s.Value = s.Minimum;
                return;
            }

            if (thumbLength >= range)
            {
                s.Value = s.Minimum;
            }
            else
            {
                s.Value = s.Minimum + range * ((thumbCenter - s.Minimum - thumbLength / 2) / (range - thumbLength));
            }
        }

        public static double GetThumbLength(this ScrollBar s)
        {
            double range = s.Maximum - s.Minimum;
            // With range 100 and ViewportSize 100, this gives 100*100/200 = 50.
            return range * s.ViewportSize / (range + s.ViewportSize);
        }

        public static void SetThumbLength(this ScrollBar s, double thumbLength)
        {
            double range = s.Maximum - s.Minimum;

            if (thumbLength < 0)
            {
                s.ViewportSize = 0;
                return;
            }

            if (thumbLength < range)
            {
                // Inverts GetThumbLength, so length 50 on range 100 gives 5000/50 = 100.
                s.ViewportSize = range * thumbLength / (range - thumbLength);
            }
            else
            {
                s.ViewportSize = double.MaxValue;
            }
        }
    }
}
