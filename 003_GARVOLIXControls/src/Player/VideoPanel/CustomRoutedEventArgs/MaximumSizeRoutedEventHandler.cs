/*
 * Handler signature for routed events that report a maximum-size change.
 */
namespace GARVOLIX.Controls.Player.VideoPanel.CustomRoutedEventArgs
{
    public delegate void MaximumSizeEventHandler(object sender, MaximumSizeRoutedEventArgs e);
}
