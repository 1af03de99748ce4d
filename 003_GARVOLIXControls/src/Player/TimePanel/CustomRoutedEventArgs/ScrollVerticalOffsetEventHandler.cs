/*
 * Handler signature for routed events that carry a vertical scroll offset.
 */
namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    public delegate void ScrollVerticalOffsetEventHandler(object sender, ScrollVerticalOffsetRoutedEventArgs e);
}
