/*
 * Byte-backed identifiers for the main window's navigation, video and time panels.
 */
namespace GARVOLIX.Controls.Player.MainWindowMediator
{
    public enum MainWindowControlTypes : byte
    {
        NavigationPanel = 0,

        VideoPanel = 1,

        TimePanel = 2
    }
}
