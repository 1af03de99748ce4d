using System.Drawing;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
  internal class WinformStyleHelper
  {
    /// <summary>
    /// Background for main layout panel
    /// </summary>
    internal static Color LayoutPanelBackground
    {
      // Same light grey as OverPanelBackground and TimepanelButtonBackgroundColor; change them
      // together to keep the panels matching.
      get { return Color.FromArgb(248, 248, 248); }
    }

    internal static Color ColorEmptyCell
    {
      get { return Color.FromArgb(93, 124, 145); }
    }

    /// <summary>
    /// Border color of cell when it is selected.
    /// </summary>
    internal static Color SelectedCellBorderColor
    {
      get { return Color.SpringGreen; }
    }

    /// <summary>
    /// Border width of cell when it is selected
    /// </summary>
    internal static int SelectedCellBorderWidth
    {
      // Width in pixels, drawn in SelectedCellBorderColor.
      get { return 2; }
    }

    /// <summary>
    /// Background for Content Selection, Player
    /// </summary>
    internal static Color CellBackground
    {
      get { return Color.Black; }
    }


    /// <summary>
    /// Background of the over panel
    /// </summary>
    internal static Color OverPanelBackground
    {
      get
      {
        return Color.FromArgb(248, 248, 248);
      }
    }

    /// <summary>
    /// Color of any control in over panel
    /// </summary>
    internal static Color OverPanelControlBackground
    {
      // Follows OverPanelBackground so controls blend into the panel.
      get { return OverPanelBackground; }
    }

    /// <summary>
    /// Foreground of control over the over panel
    /// </summary>
    internal static Color OverPanelControlForeColor
    {
      get { return Color.FromArgb(51, 51, 51); }
    }

    /// <summary>
    /// Text color in status bar (for player only)
    /// </summary>
    internal static Color StatusLabelForeColor
    {
      get { return Color.White; }
    }

    /// <summary>
    /// Color of timeline bar
    /// </summary>
    internal static Color ItemBackground
    {
      get { return Color.FromArgb(181, 255, 255); }
    }

    internal static Color ItemBorderColor
    {
      // Transparent means timeline items are drawn with no visible border.
      get { return Color.Transparent; }
    }

    internal static Color MenuItemHighlightBackgroundColor
    {
      get { return Color.FromArgb(177, 234, 252); }
    }

    internal static Color TimepanelRectangleColor
    {
      get { return Color.FromArgb(54, 153, 255); }
    }

    internal static Color TimepanelButtonBackgroundColor
    {
      get { return Color.FromArgb(248, 248, 248); }
    }

    internal static Color TimepanelButtonTriangleColor
    {
      get { return Color.FromArgb(164, 174, 185); }
    }

    public static Color TimelineMarkerColor
    {
      get { return Color.FromArgb(0, 0, 0); }
    }

    internal class DarkGreyShadow
    {
      /// <summary>
      /// Opacity is the alpha channel, 0 to 255; any value outside that range makes Color.FromArgb
      /// throw.
      /// </summary>
      internal static Color DarkShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 125, 124, 125);
      }

      internal static Color MiddleShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 155, 154, 155);
      }

      internal static Color LightShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 204, 203, 204);
      }
    }

    /// <summary>
    /// Despite the name, the dark tone here is darker than in DarkGreyShadow, so the two sets give
    /// different contrast and cannot be swapped freely.
    /// </summary>
    internal class LightGreyShadow
    {
      internal static Color DarkShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 73, 73, 73);
      }

      internal static Color MiddleShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 168, 168, 169);
      }

      internal static Color LightShadowColor(int opacity = 255)
      {
        return Color.FromArgb(opacity, 227, 226, 228);
      }
    }
  }
}
