using GARVOLIX.Controls.TabControl.Tabs;

namespace GARVOLIX.Controls.TreeSettingsControl
{
    /// <summary>
    /// The tree settings panel a tree tab page shows under its tree (row 3).
    /// </summary>
    public interface ITreeSettingsControl : ITabCustomControl
    {
    }
}
