/*
 * Handler signature for routed events carrying a ScaleRoutedEventArgs payload.
 */
namespace GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs
{
    public delegate void ScaleEventHandler(object sender, ScaleRoutedEventArgs e);
}
